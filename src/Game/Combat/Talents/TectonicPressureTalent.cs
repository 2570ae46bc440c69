/*
 * Spends damage held by the player's Obsidian Scales effect as an area blast. InitPower reads the
 * usage fraction, looks up the player's effect for that definition, keeps it if it is exactly an
 * ObsidianScalesEffect, and hooks Use to the skill. Use hits every living unit within Area of the
 * player and then clears the spent amount from the effect.
 */
using System;
using System.Linq;
using MoreMountains.Feedbacks;
using Sirenix.OdinInspector;
using Sirenix.Utilities;
using NorraVan.Game.AI;
using NorraVan.Game.Combat.Effects;
using NorraVan.Game.Combat.Effects.ObsidianScales;
using NorraVan.Game.Data;
using NorraVan.Game.Managers;
using UnityEngine;

namespace NorraVan.Game.Combat.Talents
{
    public class TectonicPressureTalent : Talent
    {
        private ObsidianScalesEffect _obsidianScalesEffect;

        [SerializeField] private WorldState _worldState;
        [SerializeField] private MMFeedbacks _feedbacks;
        [SerializeField] private ObsidianScalesEffectDefinition _obsidianScales;
        [SerializeField] private PlayerInputChannel _playerInputChannel;
        [SerializeField] private AbilityStats _abilityStats;
        /// <summary>
        /// Overwritten from StoredDamageUsage in InitPower.
        /// </summary>
        private float _damageToPickFromBucket = 0.5f;

        protected override void InitPower()
        {
            _damageToPickFromBucket = _abilityStats.Get("StoredDamageUsage");
            Effect effect = _player.EffectsSystem.Get(_obsidianScales);
            if (effect.GetType() == typeof(ObsidianScalesEffect))
            {
                _obsidianScalesEffect = effect as ObsidianScalesEffect;
            }

            _talentDefinition.OnSkillUsed.AddListener(Use);
        }

        public void Use()
        {
            // Example: 200 held damage at usage 0.5 deals 100 to each unit hit. Afterwards 100 is
            // cleared once, however many units were hit.
            float damageToDeal = _obsidianScalesEffect.TotalStaggeredDamage * _damageToPickFromBucket;

            _feedbacks.PlayFeedbacks();

            _worldState.Units
                .Where(u => !u.IsDead && u.DistanceToPlayer < _abilityStats.Area)
                .ForEach(u =>
                {
                    _player.Stats.DealDamage(u,
                        new Damage
                        {
                            Value = damageToDeal,
                            Type = _abilityStats.DamageType,
                            Origin = "Tectonic Pressure"
                        });
                });

            _obsidianScalesEffect.ClearDamage(damageToDeal);
        }
    }
}
