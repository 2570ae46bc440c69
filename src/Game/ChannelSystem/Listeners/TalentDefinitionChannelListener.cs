/*
 * Specializes the library's channel listener for TalentDefinition, pairing TalentDefinitionChannel
 * with UnityTalentDefinitionEvent.
 */
using NorraVan.Game.Data;
using NorraVan.Game.ChannelSystem.Events;
using NorraVan.Game.ChannelSystem.Channels;
using Qualador.Library.ChannelSystem.Listeners;

namespace NorraVan.Game.ChannelSystem.Listeners {
    public class TalentDefinitionChannelListener : BaseChannelListener<TalentDefinition, TalentDefinitionChannel, UnityTalentDefinitionEvent> { }
}
