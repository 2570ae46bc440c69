/*
 * Serializable UnityEvent with one PowerUp argument, so handlers can be set in the inspector.
 */
using NorraVan.Game.Level.Interactable;
using UnityEngine.Events;
using System;

namespace NorraVan.Game.ChannelSystem.Events {
    [Serializable] public class UnityPowerUpEvent : UnityEvent<PowerUp> { }
}
