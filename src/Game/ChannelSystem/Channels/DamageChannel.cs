/*
 * Channel asset, made from the Qualador Channel System Custom menu, that carries Damage values.
 */
using NorraVan.Game.Gameplay;
using UnityEngine;
using Qualador.Library.ChannelSystem.Channels;
using NorraVan.Game.Combat;

namespace NorraVan.Game.ChannelSystem.Channels {
    [CreateAssetMenu(menuName = "Qualador/Channel System/Custom/Damage", fileName = "GameChannel_Damage")]
    public class DamageChannel : BaseChannel<Damage> {
        public DamageChannel() { }
    }
}
