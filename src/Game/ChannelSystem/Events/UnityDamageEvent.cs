/*
 * Serializable UnityEvent with one Damage argument, so handlers can be set in the inspector.
 */
using NorraVan.Game.Combat;
using UnityEngine.Events;
using System;

namespace NorraVan.Game.ChannelSystem.Events {
    [Serializable] public class UnityDamageEvent : UnityEvent<Damage> { }
}
