/*
 * Serializable UnityEvent with one Unit argument, so handlers can be set in the inspector.
 */
using NorraVan.Game.AI;
using UnityEngine.Events;
using System;

namespace NorraVan.Game.ChannelSystem.Events {
    [Serializable] public class UnityUnitEvent : UnityEvent<Unit> { }
}
