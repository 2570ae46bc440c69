/*
 * Serializable UnityEvent with one TalentDefinition argument, so handlers can be set in the
 * inspector.
 */
using NorraVan.Game.Data;
using UnityEngine.Events;
using System;

namespace NorraVan.Game.ChannelSystem.Events {
    [Serializable] public class UnityTalentDefinitionEvent : UnityEvent<TalentDefinition> { }
}
