/*
 * Strengthens damage that passes through the BeforeDamageDealt hook of any unit holding at least a
 * configured number of bleed stacks. It also draws a trail from the player avatar to that unit.
 * StackApplied admits a unit when its stack count reaches the threshold. A stacks listener,
 * registered once per unit, removes the hook and the trail when bleed stacks fall below it.
 * _affectedUnits holds units that are currently buffed, while _listenedUnits keeps every unit that
 * has ever received a listener.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NorraVan.Game.AI;
using NorraVan.Game.Combat.Effects;
using NorraVan.Game.Combat.Effects.Bleed;
using NorraVan.Game.Data;
using NorraVan.Game.Gameplay.VFX;
using NorraVan.Game.Helpers;
using NorraVan.Game.Managers;
using NorraVan.Game.Stats;
using NorraVan.Game.Utils;
using UnityEngine;

namespace NorraVan.Game.Combat.Talents
{
    public class BloodInTheWaterTalent : Talent
    {
        [SerializeField]
        private NorraVan.Game.AI.WorldState _worldState;

        [SerializeField]
        private NorraVan.Game.Data.AbilityStats _abilityStats;

        [SerializeField]
        private BleedEffectDefinition _bleedEffect;

        [SerializeField]
        private BloodInTheWaterVFX _bloodInTheWaterTrailVFX;

        private List<Unit> _affectedUnits = new List<Unit>();
        private HashSet<Unit> _listenedUnits = new HashSet<Unit>();
        private Dictionary<Unit, BloodInTheWaterVFX> _trails = new Dictionary<Unit, BloodInTheWaterVFX>();

        private float _damageBuff;
        private int _numberOfStacks;

        protected override void InitPower()
        {
            // Read once at initialisation. The threshold is truncated to an integer.
            _numberOfStacks = (int)_abilityStats.Get("NumberOfStacks");
            _damageBuff = _abilityStats.Get("DamageBuff");
        }

        public void StackApplied(NorraVan.Game.ChannelSystem.Types.UnitEffect unitEffect)
        {
            // Stacks from effects other than the configured bleed definition are ignored.
            if (unitEffect.Effect != _bleedEffect)
            {
                return;
            }

            // With a threshold of 3, the third stack admits the unit. Later stacks change nothing,
            // because the unit is already in _affectedUnits.
            if (unitEffect.Unit.EffectsSystem.NumberOfStacks(unitEffect.Effect) >= _numberOfStacks)
            {
                if (!_affectedUnits.Contains(unitEffect.Unit))
                {
                    unitEffect.Unit.Stats.BeforeDamageDealt.AddListener(BuffDamage);

                    // Parents the trail under the shared VFX container, and keeps it in _trails so
                    // it can be disposed when the stacks drop.
                    var vfx = Instantiate(_bloodInTheWaterTrailVFX, VFXManager.Instance.Container);

                    vfx.Setup(_worldState.PlayerAvatar, unitEffect.Unit);
                    _trails.Add(unitEffect.Unit, vfx);

                    _affectedUnits.Add(unitEffect.Unit);

                    // The stacks listener is added once per unit, even when it crosses the
                    // threshold repeatedly.
                    if (_listenedUnits.Add(unitEffect.Unit))
                    {
                        CreateUnitListener(unitEffect.Unit);
                    }
                }

                return;
            }
        }

        private void CreateUnitListener(Unit unit)
        {
            unit.EffectsSystem.OnStacksChanged.AddListener((NorraVan.Game.ChannelSystem.Types.Stacks stacks) =>
            {
                // Only bleed stack changes can end the buff.
                if (stacks.Effect == NorraVan.Game.Combat.Effects.StackableEffect.Bleed)
                {
                    CheckForBleedStacksExpire(unit, stacks);
                }
            });
        }

        private void CheckForBleedStacksExpire(Unit unit, NorraVan.Game.ChannelSystem.Types.Stacks stacks)
        {
            // With a threshold of 3, an amount of 3 or more keeps the buff, and 2 or fewer removes
            // it.
            if (stacks.Amount >= _numberOfStacks)
            {
                return;
            }

            if (_affectedUnits.Contains(unit))
            {
                unit.Stats.BeforeDamageDealt.RemoveListener(BuffDamage);

                if (_trails.TryGetValue(unit, out var vfx))
                {
                    vfx.Dispose();
                    _trails.Remove(unit);
                }

                _trails.Remove(unit);

                _affectedUnits.Remove(unit);
            }
        }

        private Damage BuffDamage(Damage damage)
        {
            // Scales Value before the critical multiplier is applied in Amount, so critical hits
            // multiply the buffed value. With Value 10 and a buff of 0.25, the result is 12.5.
            damage.Value += (damage.Value * _damageBuff);

            return damage;
        }
    }
}
