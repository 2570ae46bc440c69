/*
 * Channel asset, made from the Qualador Channel System Custom menu, carrying Unit items.
 */
using NorraVan.Game.AI;
using UnityEngine;
using Qualador.Library.ChannelSystem.Channels;

namespace NorraVan.Game.ChannelSystem.Channels {
    [CreateAssetMenu(menuName = "Qualador/Channel System/Custom/Unit", fileName = "GameChannel_Unit")]
    public class UnitChannel : BaseChannel<Unit> {
        public UnitChannel() { }
    }
}
