/*
 * Detonates the bleed on the player's aimed target when the skill is used. Empower hooks Use to
 * the skill. Use deals damage based on the target's bleed stacks and maximum health, then clears
 * its bleed. When enough stacks were present, it also hits nearby enemies with the same amount.
 * Blood detonation visuals and sound always play, and an explosion set plays with the splash.
 */
using System.Collections.Generic;
using System.Linq;
using FMODUnity;
using Sirenix.OdinInspector;
using NorraVan.Game.AI;
using NorraVan.Game.Combat.Effects.Bleed;
using NorraVan.Game.Data;
using NorraVan.Game.Managers;
using NorraVan.Game.Utils;
using UnityEngine;

namespace NorraVan.Game.Combat.Talents
{
    public class SanguineBurstTalent : Talent
    {
        [SerializeField] private WorldState _worldState;
        [SerializeField] private AbilityStats _abilityStats;
        [SerializeField] private BleedEffectDefinition _bleedEffect;
        [SerializeField] private GameObject _bloodDetonationEffect;
        [SerializeField] private GameObject _explosionEffect;
        [SerializeField] private EventReference _burstSfx;
        [SerializeField] private EventReference _explosionSfx;
        private int _stacksRequired;
        private float _healthPercentPerStack;

        protected override void InitPower()
        {
            // The cast truncates the stat to a whole count, so 3.9 means 3 stacks.
            _stacksRequired = (int)_abilityStats.Get("StacksToExplode");
            _healthPercentPerStack = _bleedEffect.Stats.Get("HealthPercentPerStack");
            _talentDefinition.OnSkillUsed.AddListener(Use);
        }

        public void Use()
        {
            // Stacks are read before the Clear below; swapping that order would make both the
            // damage and the explosion check see zero.
            int stacks = _player.AimSystem.AimData.Target.EffectsSystem.NumberOfStacks(_bleedEffect);
            // Example: 4 stacks, 0.05 per stack and 1000 max health deal 200.
            float damage = stacks * _healthPercentPerStack * _player.AimSystem.AimData.Target.Stats.MaxHealth.Value;

            _player.Stats.DealDamage(_player.AimSystem.AimData.Target, new Damage
            {
                Value = damage,
                Type = _abilityStats.DamageType,
                Origin = _talentDefinition.DisplayName
            });

            _player.AimSystem.AimData.Target.EffectsSystem.Clear(_bleedEffect);

            if (stacks >= _stacksRequired)
            {
                // Each enemy in range takes the same damage value as the main target, not a share
                // of it.
                GetUnitsInExplosionRange().ForEach(unit =>
                {
                    _player.Stats.DealDamage(unit, new Damage
                    {
                        Value = damage,
                        Type = _abilityStats.DamageType,
                        Origin = _talentDefinition.DisplayName + " (Explosion)"
                    });
                });
            }

            CreateDetonationEffect(stacks >= _stacksRequired);
        }

        private List<Unit> GetUnitsInExplosionRange()
        {
            Vector3 targetPosition = _player.AimSystem.AimData.Target.Position;
            // Searches the enemy layer in a sphere of radius Area around the target. It keeps
            // colliders with a Unit component that is alive and is not the target, and orders them
            // nearest first.
            return Physics.OverlapSphere(targetPosition
                    , _abilityStats.Area
                    , Code.Utils.Layers.ENEMIES_MASK)
                .Select(c =>
                {
                    if (c.TryGetComponent(out Unit unit))
                    {
                        if (unit == _player.AimSystem.AimData.Target)
                        {
                            return null;
                        }

                        return unit.IsDead ? null : unit;
                    }

                    return null;
                })
                .Where(u => u != null)
                .OrderBy(u => Vector3.Distance(u.Position, targetPosition))
                .ToList();
        }

        private void CreateDetonationEffect(bool withExplosion = false)
        {
            // Both visuals are placed at the target and given a time to live of 5.
            GameObject ve = Singleton<VFXManager>.Instance.CreateVFX(_bloodDetonationEffect,
                new VFXSettings
                {
                    Position = _player.AimSystem.AimData.Target.Position,
                    TimeToLive = 5
                });
            ve.SetActive(true);
            RuntimeManager.PlayOneShot(_burstSfx, _player.AimSystem.AimData.Target.Position);

            if (withExplosion)
            {
                ve = Singleton<VFXManager>.Instance.CreateVFX(_explosionEffect,
                    new VFXSettings
                    {
                        Position = _player.AimSystem.AimData.Target.Position,
                        TimeToLive = 5
                    });
                ve.SetActive(true);
                RuntimeManager.PlayOneShot(_explosionSfx, _player.AimSystem.AimData.Target.Position);
            }
        }
    }
}
