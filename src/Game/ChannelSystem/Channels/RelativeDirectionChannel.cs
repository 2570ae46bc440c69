/*
 * Channel asset, made from the Qualador Channel System Custom menu, that carries RelativeDirection
 * items.
 */
using NorraVan.Game.ChannelSystem.Types;
using UnityEngine;
using Qualador.Library.ChannelSystem.Channels;

namespace NorraVan.Game.ChannelSystem.Channels {
    [CreateAssetMenu(menuName = "Qualador/Channel System/Custom/RelativeDirection", fileName = "GameChannel_RelativeDirection")]
    public class RelativeDirectionChannel : BaseChannel<RelativeDirection> {
        public RelativeDirectionChannel() { }
    }
}
