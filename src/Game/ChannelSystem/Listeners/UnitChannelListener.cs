/*
 * Specializes the library's channel listener for Unit, pairing UnitChannel with UnityUnitEvent.
 */
using NorraVan.Game.AI;
using NorraVan.Game.ChannelSystem.Events;
using NorraVan.Game.ChannelSystem.Channels;
using Qualador.Library.ChannelSystem.Listeners;

namespace NorraVan.Game.ChannelSystem.Listeners {
    public class UnitChannelListener : BaseChannelListener<Unit, UnitChannel, UnityUnitEvent> { }
}
