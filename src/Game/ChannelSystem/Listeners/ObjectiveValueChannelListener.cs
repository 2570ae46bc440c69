/*
 * Specializes the library's channel listener for ObjectiveValue, pairing ObjectiveValueChannel
 * with UnityObjectiveValueEvent.
 */
using NorraVan.Game.ChannelSystem.Types;
using NorraVan.Game.ChannelSystem.Events;
using NorraVan.Game.ChannelSystem.Channels;
using Qualador.Library.ChannelSystem.Listeners;

namespace NorraVan.Game.ChannelSystem.Listeners {
    public class ObjectiveValueChannelListener : BaseChannelListener<ObjectiveValue, ObjectiveValueChannel, UnityObjectiveValueEvent> { }
}
