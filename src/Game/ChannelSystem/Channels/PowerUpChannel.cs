/*
 * Channel asset, made from the Qualador Channel System Custom menu, that carries PowerUp items.
 */
using NorraVan.Game.Level.Interactable;
using UnityEngine;
using Qualador.Library.ChannelSystem.Channels;

namespace NorraVan.Game.ChannelSystem.Channels {
    [CreateAssetMenu(menuName = "Qualador/Channel System/Custom/PowerUp", fileName = "GameChannel_PowerUp")]
    public class PowerUpChannel : BaseChannel<PowerUp> {
        public PowerUpChannel() { }
    }
}
