/*
 * Specializes the library's channel listener for Objective, pairing ObjectiveChannel with
 * UnityObjectiveEvent.
 */
using NorraVan.Game.Data.Objectives;
using NorraVan.Game.ChannelSystem.Events;
using NorraVan.Game.ChannelSystem.Channels;
using Qualador.Library.ChannelSystem.Listeners;

namespace NorraVan.Game.ChannelSystem.Listeners {
    public class ObjectiveChannelListener : BaseChannelListener<Objective, ObjectiveChannel, UnityObjectiveEvent> { }
}
