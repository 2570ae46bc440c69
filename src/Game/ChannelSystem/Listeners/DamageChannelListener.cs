/*
 * Specializes the library's channel listener for Damage, pairing DamageChannel with
 * UnityDamageEvent.
 */
using NorraVan.Game.Combat;
using NorraVan.Game.ChannelSystem.Events;
using NorraVan.Game.ChannelSystem.Channels;
using Qualador.Library.ChannelSystem.Listeners;

namespace NorraVan.Game.ChannelSystem.Listeners {
    public class DamageChannelListener : BaseChannelListener<Damage, DamageChannel, UnityDamageEvent> { }
}
