/*
 * Specializes the library's channel listener for RelativeDirection, pairing
 * RelativeDirectionChannel with UnityRelativeDirectionEvent.
 */
using NorraVan.Game.ChannelSystem.Types;
using NorraVan.Game.ChannelSystem.Events;
using NorraVan.Game.ChannelSystem.Channels;
using Qualador.Library.ChannelSystem.Listeners;

namespace NorraVan.Game.ChannelSystem.Listeners {
    public class RelativeDirectionChannelListener : BaseChannelListener<RelativeDirection, RelativeDirectionChannel, UnityRelativeDirectionEvent> { }
}
