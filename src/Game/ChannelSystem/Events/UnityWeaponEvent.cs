/*
 * Serializable UnityEvent with one Weapon argument, so handlers can be set in the inspector.
 */
using NorraVan.Game.Data;
using UnityEngine.Events;
using System;

namespace NorraVan.Game.ChannelSystem.Events {
    [Serializable] public class UnityWeaponEvent : UnityEvent<Weapon> { }
}
