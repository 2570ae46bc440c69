/*
 * Serializable UnityEvent with one ObjectiveValue argument, so handlers can be set in the
 * inspector.
 */
using NorraVan.Game.ChannelSystem.Types;
using UnityEngine.Events;
using System;

namespace NorraVan.Game.ChannelSystem.Events {
    [Serializable] public class UnityObjectiveValueEvent : UnityEvent<ObjectiveValue> { }
}
