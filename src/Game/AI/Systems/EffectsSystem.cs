/*
 * Keeps the effects active on one target, with at most one Effect per EffectDefinition. Apply
 * creates an effect the first time, then adds a stack or refreshes it on later calls. Update
 * removes finished or cleared effects, raising OnEffectLost and calling OnEffectRemove, and then
 * ticks the ones that remain. Register must come first because Update reads _effectApplicable; the
 * overload that takes a unit also sets _unit, which stack events and GetStacks need.
 */
using System.Collections.Generic;
using FMODUnity;
using Sirenix.Utilities;
using NorraVan.Game.ChannelSystem.Types;
using NorraVan.Game.Combat.Effects;
using NorraVan.Game.Data;
using NorraVan.Game.Stats;
using UnityEngine;
using UnityEngine.Events;

namespace NorraVan.Game.AI.Systems
{
    public class EffectsSystem : UnitSystem
    {
        private IEffectApplicable _effectApplicable;
        
        private Dictionary<EffectDefinition, Effect> _effects = new();
        /// <summary>
        /// Clear only queues a definition; Update removes it before ticking, so a cleared effect is
        /// not ticked in that Update.
        /// </summary>
        private List<EffectDefinition> _toRemove = new();

        public UnityEvent<EffectDefinition> OnEffectGained = new();
        public UnityEvent<EffectDefinition> OnEffectLost = new();
        public readonly UnityEvent<Stacks> OnStacksChanged = new();
        
        /// <summary>
        /// Leaves _unit unchanged; if it is null, stack-applied events are skipped.
        /// </summary>
        public void Register(IEffectApplicable effectApplicable)
        {
            _effectApplicable = effectApplicable;
            Initialize();
        }
        
        public void Register(IEffectApplicable effectApplicable, Unit unit)
        {
            _unit = unit;
            Register(effectApplicable);
        }

        public override void Initialize()
        {
            
        }

        /// <summary>
        /// Unlike Apply, this does nothing for an absent effect and neither refreshes nor raises
        /// any event.
        /// </summary>
        public void IncreaseStacks(EffectDefinition effectDefinition)
        {
            if (_effects.TryGetValue(effectDefinition, out Effect effect))
            {
                if (!effectDefinition.Stackable) return;
                if (effect.Stacks >= effectDefinition.MaxStacks) return;
                effect.AddStack();
            }
        }
        /// <summary>
        /// Example with MaxStacks 3: an effect at 2 stacks gains a third and raises the stack event
        /// without a refresh; at 3 it is only refreshed. A non-stackable effect that exists is
        /// refreshed, and a new one is created and raises OnEffectGained.
        /// </summary>
        public void Apply(EffectDefinition effectDefinition, UnitStats owner)
        {
            if (_effects.TryGetValue(effectDefinition, out Effect effect))
            {
                if (effectDefinition.Stackable)
                {
                    if (effect.Stacks >= effectDefinition.MaxStacks)
                    {
                        effect.Refresh();
                        return;
                    }
                
                    effect.AddStack();
                    PushStackAppliedEvent(effectDefinition);
                    return;
                }

                effect.Refresh();
                return;
            }

            _effects.Add(effectDefinition, effectDefinition.CreateEffect(_effectApplicable, owner));
            OnEffectGained.Invoke(effectDefinition);
        }

        private void PushStackAppliedEvent(EffectDefinition effectDefinition)
        {
            if (_unit == null) return;
            _unit.Brain.OnStackApplied.Raise(new UnitEffect()
            {
                Unit = _unit,
                Effect = effectDefinition
            });
        }

        public bool Has(EffectDefinition effectDefinition)
        {
            return _effects.ContainsKey(effectDefinition);
        }

        /// <summary>
        /// The indexer throws KeyNotFoundException for an absent definition; NumberOfStacks checks
        /// Has first.
        /// </summary>
        public Effect Get(EffectDefinition effectDefinition)
        {
            return _effects[effectDefinition];
        }

        public int NumberOfStacks(EffectDefinition effectDefinition)
        {
            if (!Has(effectDefinition)) return 0;
            return Get(effectDefinition).Stacks;
        }

        /// <summary>
        /// Needs _unit and its brain's definitions; Poison and Freeze throw NotSupportedException.
        /// </summary>
        public Stacks GetStacks(StackableEffect effect)
        {
            EffectDefinition effectDefinition = GetEffectDefinition(effect);
            return new Stacks()
            {
                Amount = NumberOfStacks(effectDefinition),
                Effect = effect
            };
        }

        private EffectDefinition GetEffectDefinition(StackableEffect effect)
        {
            // This switch expression has no discard arm, so any other enum value throws at
            // runtime.
            return effect switch
            {
                StackableEffect.Burn => _unit.Brain.StackableEffectDefinitions.Burn,
                StackableEffect.Bleed => _unit.Brain.StackableEffectDefinitions.Bleed,
                StackableEffect.Conduit => _unit.Brain.StackableEffectDefinitions.Conduit,
                StackableEffect.Poison => throw new System.NotSupportedException(),
                StackableEffect.Freeze => throw new System.NotSupportedException()
            };
        }

        /// <summary>
        /// Same stacking rules as the other Apply, but the given Effect is stored as it is, and
        /// neither OnEffectGained nor the stack event is raised.
        /// </summary>
        public void Apply(EffectDefinition effectDefinition, Effect inject)
        {
            if (_effects.TryGetValue(effectDefinition, out Effect effect))
            {
                if (effectDefinition.Stackable)
                {
                    if (effect.Stacks >= effectDefinition.MaxStacks)
                    {
                        effect.Refresh();
                        return;
                    }
                
                    effect.AddStack();
                    return;
                }

                effect.Refresh();
                return;
            }

            _effects.Add(effectDefinition, inject);
        }
        public void Clear(EffectDefinition effectDefinition)
        {
            _toRemove.Add(effectDefinition);
        }

        private void Update()
        {
            // While the target is dead nothing is removed or ticked, and queued clears wait until
            // this check passes.
            if (_effectApplicable.IsDead) return;
            
            _effects.ForEach(kvp =>
            {
                if (kvp.Value.IsFinished) _toRemove.Add(kvp.Key);
            });

            _toRemove.ForEach(e =>
            {
                // The key check keeps a definition that was both cleared and finished, or cleared
                // twice, from being handled twice.
                if (_effects.ContainsKey(e))
                {
                    // Raised before OnEffectRemove and removal, so listeners can still call Has
                    // and Get for it.
                    OnEffectLost.Invoke(e);
                    _effects[e].OnEffectRemove();
                    _effects.Remove(e);
                }
            });

            _toRemove.Clear();
            
            // Ticking comes after removal, so an effect that finishes during this tick is removed
            // in the next Update.
            _effects.ForEach(kvp =>
            {
                kvp.Value.Tick();
            });
        }
    }
}
