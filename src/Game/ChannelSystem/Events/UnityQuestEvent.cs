/*
 * Serializable UnityEvent with one Quest argument, so handlers can be set in the inspector.
 */
using NorraVan.Game.Data.Objectives;
using UnityEngine.Events;
using System;

namespace NorraVan.Game.ChannelSystem.Events {
    [Serializable] public class UnityQuestEvent : UnityEvent<Quest> { }
}
