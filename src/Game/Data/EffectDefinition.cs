/*
 * Base asset for an effect. It stores display data, a shared AbilityStats reference and stacking
 * settings, and subclasses turn it into a runtime Effect through CreateEffect. Data builds a new
 * EffectData on every read, packing the timing and stacking settings into it.
 */
using NorraVan.Core;
using NorraVan.Game.Combat.Effects;
using NorraVan.Game.Stats;
using UnityEngine;

namespace NorraVan.Game.Data
{
    [ManageableData]
    public abstract class EffectDefinition: ScriptableObject
    {
        [SerializeField] private string _displayName;
        [SerializeField] private Sprite _icon;
        [SerializeField] protected AbilityStats _abilityStats;
        [SerializeField] private bool _stackable;
        [SerializeField] private int _maxStacks;
        [SerializeField] private StackType _stackType;
        [SerializeField] private bool _isInfinite;

        public string DisplayName => _displayName;
        public Sprite Icon => _icon;
        public bool Stackable => _stackable;
        public int MaxStacks => _maxStacks;
        public StackType StackType => _stackType;
        
        /// <summary>
        /// Duration and tick time come from the linked AbilityStats; with no stats asset assigned,
        /// both read as 0.
        /// </summary>
        public float Duration => _abilityStats ? _abilityStats.Duration : 0f;
        public float TickTime => _abilityStats ? _abilityStats.Interval : 0f;

        public AbilityStats Stats => _abilityStats;

        public EffectData Data =>
            new()
            {
                TimeToLive = new EffectTtl
                {
                    Duration = Duration, 
                    TickTime = TickTime,
                    IsInfinite = _isInfinite
                },
                Stacks = new EffectStacks
                {
                    IsStackable = _stackable,
                    MaxStacks = _maxStacks,
                    Type = _stackType
                }
            };

        /// <summary>
        /// Each subclass builds its runtime Effect for the given target, passing along owner's
        /// UnitStats.
        /// </summary>
        public abstract Effect CreateEffect(IEffectApplicable effectApplicable, UnitStats owner); 
    }
}
