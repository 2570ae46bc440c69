/*
 * Specializes the library's channel listener for Weapon, pairing WeaponChannel with
 * UnityWeaponEvent.
 */
using NorraVan.Game.Data;
using NorraVan.Game.ChannelSystem.Events;
using NorraVan.Game.ChannelSystem.Channels;
using Qualador.Library.ChannelSystem.Listeners;

namespace NorraVan.Game.ChannelSystem.Listeners {
    public class WeaponChannelListener : BaseChannelListener<Weapon, WeaponChannel, UnityWeaponEvent> { }
}
