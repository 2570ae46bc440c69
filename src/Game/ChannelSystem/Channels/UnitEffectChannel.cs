/*
 * Channel asset, made from the Qualador Channel System Custom menu, that carries UnitEffect items.
 */
using NorraVan.Game.ChannelSystem.Types;
using UnityEngine;
using Qualador.Library.ChannelSystem.Channels;

namespace NorraVan.Game.ChannelSystem.Channels {
    [CreateAssetMenu(menuName = "Qualador/Channel System/Custom/Unit Effect", fileName = "GameChannel_UnitEffect")]
    public class UnitEffectChannel : BaseChannel<UnitEffect> {
        public UnitEffectChannel() { }
    }
}
