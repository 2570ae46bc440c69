/*
 * Configures a unit's basic attack: its animation clip, duration, ranged flag, projectile, damage
 * type and playback scales. The prepare and perform scales are read multiplied by the overall
 * scale. Private helpers work out the expected values from the times of the clip's AttackPrepared
 * and AttackPerformed events. They compare those values with the stored ones within a 0.01
 * tolerance, and can overwrite the stored ones rounded to three decimals.
 * UnitBaseAttackAnimationEvents holds the event function names that the clip's events are matched
 * against.
 */
using System;
using System.Linq;
using NorraVan.Game.Combat;
using NorraVan.Game.Gameplay;
using UnityEngine;

namespace NorraVan.Game.Data {
    [CreateAssetMenu(menuName = "Game/Animations/UnitBaseAttack")]
    public class UnitBaseAttack : ScriptableObject {
        [SerializeField] private AnimationClip _clip;
        [SerializeField] [Range(0, 5)] private float _duration;
        [SerializeField] private bool _isRanged;
        [SerializeField] private Projectile _projectile;
        [SerializeField] private DamageType _damageType;

        /// <summary>
        /// Not serialized, so both stay 1 and each calculated scale reduces to an event time
        /// divided by _scale.
        /// </summary>
        private float _normalizedPrepareTime = 1;
        private float _normalizedPerformTime = 1;

        [SerializeField] [Range(0, 5)] private float _scale = 1;
        [SerializeField] private float _prepareScale = 0.02f;
        [SerializeField] private float _performScale = 0.1f;
        [SerializeField] [Range(5, 30)] private float _speed = 15f;

        public AnimationClip Clip => _clip;

        /// <summary>
        /// A duration of zero falls back to the clip's own length, so a clip must then be assigned.
        /// </summary>
        public float Duration {
            get {
                if (0 != _duration) return _duration;
                return _clip.length;
            }
        }

        public bool IsRanged => _isRanged;

        public float Speed => _speed;
        public float Scale => _scale;
        /// <summary>
        /// Multiplying by _scale undoes the division in CalculateScale: with the event at 0.3s and
        /// _scale 2, the stored value is 0.15 and PrepareScale gives 0.3.
        /// </summary>
        public float PrepareScale => _scale * _prepareScale;
        public float PerformScale => _scale * _performScale;
        public DamageType DamageType => _damageType;
        public Projectile Projectile => _projectile;
        
        /// <summary>
        /// True only when the clip has at least one event for each of the three names.
        /// </summary>
        private bool HasAllRequiredEvents(AnimationClip clip) {
            return clip.events.Any(e => e.functionName == UnitBaseAttackAnimationEvents.AttackPrepared) 
                   && clip.events.Any(e => e.functionName == UnitBaseAttackAnimationEvents.AttackPerformed) 
                   && clip.events.Any(e => e.functionName == UnitBaseAttackAnimationEvents.DealDamage);
        }

        private string PrepareScaleValidationError() {
            return $"Prepare scale for this animation should be {CalculatePrepareScale(_clip)}";
        }
        
        private string PerformScaleValidationError() {
            return $"Perform scale for this animation should be {CalculatePerformScale(_clip)}";
        }

        private bool IsPrepareScaleValid(float currentScale) {
            return Math.Abs(CalculatePrepareScale(_clip) - currentScale) < 0.01f;
        }

        private bool IsPerformScaleValid(float currentScale) {
            return Math.Abs(CalculatePerformScale(_clip) - currentScale) < 0.01f;
        }

        /// <summary>
        /// Overwrites both stored scales with the calculated ones rounded to three decimals; for
        /// example, 0.3333 becomes 0.333.
        /// </summary>
        private void FixScaling() {
            _prepareScale = (float)Math.Round(CalculatePrepareScale(_clip), 3);
            _performScale = (float)Math.Round(CalculatePerformScale(_clip), 3);
        }

        private float CalculatePrepareScale(AnimationClip clip) {
            float prepareTime = FindEventTime(clip.events, UnitBaseAttackAnimationEvents.AttackPrepared);
            return CalculateScale(prepareTime, _normalizedPerformTime);
        }
        
        /// <summary>
        /// Uses the gap between the two events: prepared at 0.3s and performed at 0.5s, with _scale
        /// 1, gives 0.2.
        /// </summary>
        private float CalculatePerformScale(AnimationClip clip) {
            float prepareTime = FindEventTime(clip.events, UnitBaseAttackAnimationEvents.AttackPrepared);
            float performTime = FindEventTime(clip.events, UnitBaseAttackAnimationEvents.AttackPerformed);

            return CalculateScale(performTime - prepareTime, _normalizedPerformTime);
        }

        private float CalculateScale(float duration, float normalized) {
            return duration / _scale / normalized;
        } 

        /// <summary>
        /// A missing event counts as time 0, so the scales can still be calculated when events are
        /// absent.
        /// </summary>
        private float FindEventTime(AnimationEvent[] events, string eventName) {
            return events.FirstOrDefault(e => e.functionName == eventName)?.time ?? 0;
        }
    }

    /// <summary>
    /// Function names that the clip's animation events are matched against, by exact string.
    /// </summary>
    public class UnitBaseAttackAnimationEvents {
        public static string AttackPrepared = "AttackPrepared";
        public static string AttackPerformed = "AttackPerformed";
        public static string DealDamage = "DealDamage";
    }
}
