/*
 * Data types for stackable effects: a unit's effect definitions, the effect kinds, stacking and
 * lifetime settings, and what an effect target must expose.
 */
using System;
using UnityEngine;
using NorraVan.Game.AI.Systems;
using NorraVan.Game.Data;
using NorraVan.Game.Stats;
using NorraVan.Game.Combat.Effects.Bleed;
using NorraVan.Game.Combat.Effects.Burn;
using NorraVan.Game.Combat.Effects.Conduit;

namespace NorraVan.Game.AI
{
    /// <summary>
    /// Has fields only for Bleed, Burn and Conduit; Freeze and Poison in StackableEffect have no
    /// definition slot here.
    /// </summary>
    [Serializable]
    public struct StackableEffectDefinitions
    {
        public BleedEffectDefinition Bleed;
        public BurnEffectDefinition Burn;
        public ConduitEffectDefinition Conduit;
    }
}

namespace NorraVan.Game.Combat.Effects
{
    public enum StackableEffect
    {
        Burn,
        Bleed,
        Freeze,
        Conduit,
        Poison
    }

    public struct EffectData
    {
        public EffectStacks Stacks;
        public EffectTtl TimeToLive;
    }

    /// <summary>
    /// Type picks Refresh or IndividualTtl from NorraVan.Game.Data.StackType.
    /// </summary>
    public struct EffectStacks
    {
        public bool IsStackable;
        public int MaxStacks;
        public StackType Type;
    }

    public struct EffectTtl
    {
        public float Duration;
        public float TickTime;
        public bool IsInfinite;
    }

    public interface IEffectApplicable
    {
        bool IsDead { get; }
        EffectsSystem EffectsSystem { get; }
        UnitStats Stats { get; }
        Vector3 Position { get; }
        GameObject InstantiateAsChild(GameObject gameObject);
    }
}
