/*
 * Specializes the library's channel listener for Quest, pairing QuestChannel with UnityQuestEvent.
 */
using NorraVan.Game.Data.Objectives;
using NorraVan.Game.ChannelSystem.Events;
using NorraVan.Game.ChannelSystem.Channels;
using Qualador.Library.ChannelSystem.Listeners;

namespace NorraVan.Game.ChannelSystem.Listeners {
    public class QuestChannelListener : BaseChannelListener<Quest, QuestChannel, UnityQuestEvent> { }
}
