/*
 * Channel asset, made from the Qualador Channel System Custom menu, carrying Weapon items.
 */
using NorraVan.Game.Data;
using UnityEngine;
using Qualador.Library.ChannelSystem.Channels;

namespace NorraVan.Game.ChannelSystem.Channels {
    [CreateAssetMenu(menuName = "Qualador/Channel System/Custom/Weapon", fileName = "GameChannel_Weapon")]
    public class WeaponChannel : BaseChannel<Weapon> {
        public WeaponChannel() { }
    }
}
