/*
 * Serializable UnityEvent with one Objective argument, so handlers can be set in the inspector.
 */
using NorraVan.Game.Data.Objectives;
using UnityEngine.Events;
using System;

namespace NorraVan.Game.ChannelSystem.Events {
    [Serializable] public class UnityObjectiveEvent : UnityEvent<Objective> { }
}
