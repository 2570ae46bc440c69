/*
 * Channel asset, made from the Qualador Channel System Custom menu, that carries UnitPosition
 * items.
 */
using NorraVan.Game.ChannelSystem.Types;
using UnityEngine;
using Qualador.Library.ChannelSystem.Channels;

namespace NorraVan.Game.ChannelSystem.Channels {
    [CreateAssetMenu(menuName = "Qualador/Channel System/Custom/Unit Position", fileName = "GameChannel_UnitPosition")]
    public class UnitPositionChannel : BaseChannel<UnitPosition> {
        public UnitPositionChannel() { }
    }
}
