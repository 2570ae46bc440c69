/*
 * Strikes lightning at the player's aim point when the talent's skill is used. If enemies are
 * inside the area there, the nearest takes the main damage and every other enemy found takes
 * shockwave damage; if none are, only the visual appears. OnUse fires before the strike.
 * _targetsInArea is filled by Use and cleared after the strike. Any call to
 * CreateLightningStrike(Unit, …) or Damage made outside Use therefore finds the list empty and
 * hits only its target.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Code.Utils;
using MoreMountains.Feedbacks;
using MoreMountains.Tools;
using NorraVan.Game.AI;
using NorraVan.Game.Data;
using NorraVan.Game.Gameplay.VFX;
using NorraVan.Game.Managers;
using UnityEngine;
using UnityEngine.Events;

namespace NorraVan.Game.Combat.Talents
{
    public class CallLightningTalent : Talent
    {
        [SerializeField]
        private MMF_Player _feedbacks;

        [SerializeField]
        private Transform _effectTransform;

        [SerializeField]
        private GameObject _lightningStrikeVisual;

        [SerializeField]
        private AbilityStats _abilityStats;

        /// <summary>
        /// The default of 5 is replaced in InitPower by the ShockwaveDamage stat.
        /// </summary>
        private float _shockwaveDamage = 5f;
        /// <summary>
        /// Read from the stats on every use, so changes to the stats apply to the next strike.
        /// </summary>
        private float _initialDamage => _abilityStats.Damage;

        private float _shockwaveArea => _abilityStats.Area;

        public UnityEvent OnUse = new UnityEvent();

        private List<Unit> _targetsInArea = new List<Unit>();

        protected override void InitPower()
        {
            _talentDefinition.OnSkillUsed.AddListener(Use);
            _shockwaveDamage = _abilityStats.Get("ShockwaveDamage");
        }

        public void Use()
        {
            _targetsInArea = GetTargetsInArea(_player.AimSystem.AimData.Position);

            OnUse.Invoke();

            if (_targetsInArea.Count == 0)
            {
                CreateLightningStrike(_player.AimSystem.AimData.Position);
                return;
            }

            // GetClosestUnitInRange repeats the query at the same point. Because that list is
            // sorted by distance, its first entry is the nearest enemy, and it takes full
            // effectiveness.
            CreateLightningStrike(GetClosestUnitInRange(_player.AimSystem.AimData.Position), 1);
            _targetsInArea.Clear();
        }

        private Unit GetClosestUnitInRange(Vector3 position)
        {
            List<Unit> units = GetTargetsInArea(position);

            if (units.Count == 0)
            {
                return null;
            }

            return units[0];
        }

        /// <summary>
        /// The target must be non-null, because its position is read before any damage is dealt.
        /// </summary>
        public void CreateLightningStrike(Unit target, float effectiveness = 1f)
        {
            CreateLightningStrike(target.Position);

            Damage(target, effectiveness);
        }

        private void CreateLightningStrike(Vector3 atPosition)
        {
            VFXManager
                .Instance.CreateVFX(_lightningStrikeVisual,
                    new VFXSettings
                    {
                        Position = new Vector3(atPosition.x, atPosition.y + 5.1f, atPosition.z),
                        TimeToLive = 5f
                    }
                )
                .SetActive(true);
        }

        /// <summary>
        /// The main hit is Damage × effectiveness, and each other unit in _targetsInArea takes
        /// ShockwaveDamage × effectiveness. With Damage 20, ShockwaveDamage 5 and effectiveness
        /// 0.5, that is 10 for the target and 2.5 for each of the others.
        /// </summary>
        public void Damage(Unit target, float effectiveness = 1f)
        {
            _player.Stats.DealDamage(
                target,
                new Damage
                {
                    Value = _initialDamage * effectiveness,
                    Type = _abilityStats.DamageType,
                    Origin = _talentDefinition.DisplayName
                }
            );

            _targetsInArea.ForEach(u =>
            {
                // Skipping the primary target keeps it from taking the shockwave on top of the
                // main hit.
                if (u == target)
                {
                    return;
                }

                _player.Stats.DealDamage(
                    u,
                    new Damage
                    {
                        Value = _shockwaveDamage * effectiveness,
                        Type = _abilityStats.DamageType,
                        Origin = _talentDefinition.DisplayName + " (Shockwave)"
                    }
                );
            });
        }

        private List<Unit> GetTargetsInArea(Vector3 position)
        {
            // Queries the enemy layer with the ability's Area as the radius. Colliders without a
            // Unit, or with a dead Unit, are dropped, and the rest are sorted nearest first.
            var hits = Physics.OverlapSphere(position, _shockwaveArea, Layers.ENEMIES_MASK);

            return hits.Select(c => {
                        if (
                            c.TryGetComponent<Unit>(out var u)
                        )
                        {
                            return u.IsDead ? null : u;
                        }

                        return null;
                    }).Where(u => u != null)
                    .OrderBy(u => Vector3.Distance(u.Position, position))
                    .ToList();
        }
    }
}
