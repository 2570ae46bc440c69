/*
 * Channel asset, made from the Qualador Channel System Custom menu, that carries Quest items.
 */
using NorraVan.Game.Data.Objectives;
using UnityEngine;
using Qualador.Library.ChannelSystem.Channels;

namespace NorraVan.Game.ChannelSystem.Channels {
    [CreateAssetMenu(menuName = "Qualador/Channel System/Custom/Quest", fileName = "GameChannel_Quest")]
    public class QuestChannel : BaseChannel<Quest> {
        public QuestChannel() { }
    }
}
