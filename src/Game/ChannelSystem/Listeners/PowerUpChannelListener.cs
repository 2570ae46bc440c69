/*
 * Specializes the library's channel listener for PowerUp, pairing PowerUpChannel with
 * UnityPowerUpEvent.
 */
using NorraVan.Game.Level.Interactable;
using NorraVan.Game.ChannelSystem.Events;
using NorraVan.Game.ChannelSystem.Channels;
using Qualador.Library.ChannelSystem.Listeners;

namespace NorraVan.Game.ChannelSystem.Listeners {
    public class PowerUpChannelListener : BaseChannelListener<PowerUp, PowerUpChannel, UnityPowerUpEvent> { }
}
