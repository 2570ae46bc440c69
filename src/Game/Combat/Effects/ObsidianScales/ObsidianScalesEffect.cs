/*
 * Holds back damage the unit would take and pays it out later in equal shares. While hooked into
 * the unit's BeforeDamageDealt pipe, StaggerDamage zeroes each damage and adds its value to a
 * pending sum. On each effect tick that sum becomes a new bucket spread over a fixed number of
 * ticks, and all buckets' per-tick shares are dealt together as one physical hit. ClearDamage lets
 * other code take held damage away, and the cached total is exposed together with its change
 * event.
 */
using System.Linq;
using NorraVan.Game.Data;
using NorraVan.Game.Stats;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace NorraVan.Game.Combat.Effects.ObsidianScales
{
    public class ObsidianScalesEffect : Effect
    {
        /// <summary>
        /// A share of held damage with the ticks still left to pay it. DamagePerTick splits what is
        /// left evenly over those ticks, and a bucket with no ticks or no damage left counts as
        /// empty.
        /// </summary>
        public class DamageBucket
        {
            public float DamageLeft;
            public int Ticks;
            public float DamagePerTick => DamageLeft / Ticks;
            public bool IsEmpty => Ticks <= 0 || DamageLeft <= 0;
        }

        private ObsidianScalesEffectDefinition _effectDefinition;
        private Code.Utils.ObservableValue<float> _totalStaggeredDamage = new();
        private List<DamageBucket> _buckets = new();
        private float _damageTick;
        /// <summary>
        /// Damage caught since the last tick, waiting to become a bucket.
        /// </summary>
        private float _bucket;
        private readonly int _ticksPerBucket;
        protected override EffectData Data => _effectDefinition.Data;

        public float TotalStaggeredDamage => _totalStaggeredDamage.Value;
        public UnityEvent<float> OnTotalStaggeredDamageChanged => _totalStaggeredDamage.OnValueChanged;

        public ObsidianScalesEffect(ObsidianScalesEffectDefinition effectDefinition, IEffectApplicable unit,
            UnitStats owner) : base(unit, owner)
        {
            _totalStaggeredDamage.Value = 0;
            _effectDefinition = effectDefinition;
            // Needs _effectDefinition set on the line above, because TimeToLive reads Data.
            // Example: DamageBumpTime 3 and TickTime 0.5 give 6 ticks, and Floor drops any
            // fraction.
            _ticksPerBucket = (int)Mathf.Floor(_effectDefinition.DamageBumpTime / TimeToLive.TickTime);
            Initialize();
        }

        private void CacheDamage()
        {
            _totalStaggeredDamage.Value = _buckets
                .Where(b => !b.IsEmpty)
                .Sum(b => b.DamageLeft);
            _damageTick = _buckets
                .Where(b => !b.IsEmpty)
                .Sum(b => b.DamagePerTick);
        }

        public void AddDamage(float damage)
        {
            _bucket += damage;
        }

        /// <summary>
        /// Takes damage from buckets in list order, oldest first, since new buckets are appended.
        /// Example: buckets of 30 and 50 and a clear of 40 leave 0 and 40. Ticks stay as they are,
        /// so a partly cleared bucket pays smaller shares.
        /// </summary>
        public void ClearDamage(float damage)
        {
            _buckets.ForEach(b =>
            {
                if (b.DamageLeft <= 0)
                {
                    return;
                }

                if (damage >= b.DamageLeft)
                {
                    damage -= b.DamageLeft;
                    b.DamageLeft = 0;
                }
                else
                {
                    b.DamageLeft -= damage;
                    damage = 0;
                }
            });

            CacheDamage();
        }

        protected override void OnEffectCreated()
        {
            _unit.Stats.BeforeDamageDealt.AddListener(StaggerDamage);
        }

        /// <summary>
        /// Runs when the effect is cleared and after it expires, so later damage is no longer held.
        /// </summary>
        public override void OnEffectRemove()
        {
            _unit.Stats.BeforeDamageDealt.RemoveListener(StaggerDamage);
        }

        private Damage StaggerDamage(Damage damage)
        {
            AddDamage(damage.Value);
            // Only Value is set, so the rest of the replacement keeps default values.
            return new Damage
            {
                Value = 0
            };
        }

        protected override void OnEffectTick()
        {
            // Stale buckets go first, then the pending sum becomes a bucket, and the totals are
            // summed afterwards so the new bucket pays out on this same tick.
            ClearEmptyBuckets();
            CreateNewBucket();
            CacheDamage();


            if (_damageTick <= 0)
            {
                return;
            }

            // IgnorePipe is set to true, which matters because this damage must not be caught by
            // StaggerDamage again. DealDamage scales by the owner's power, so that scale is taken
            // out first and only the held damage comes back.
            _owner.DealDamage(_unit.Stats, new Damage
            {
                Origin = _effectDefinition.DisplayName,
                Value = _damageTick / _owner.CalculateScaledDamage(1f, DamageType.Physical),
                Type = DamageType.Physical,
                IgnorePipe = true
            });

            // Example: a 60 bucket over 6 ticks pays 10 and drops to 50 with 5 ticks left, so its
            // share stays 10 until it is empty.
            _buckets.ForEach(b =>
            {
                b.DamageLeft -= b.DamagePerTick;
                b.Ticks--;
            });
        }

        private void ClearEmptyBuckets()
        {
            _buckets.RemoveAll(b => b.IsEmpty);
        }

        private void CreateNewBucket()
        {
            if (_bucket > 0)
            {
                DamageBucket bucket = new DamageBucket
                {
                    DamageLeft = _bucket,
                    Ticks = _ticksPerBucket
                };
                _buckets.Add(bucket);
                _bucket = 0;
            }
        }
    }
}
