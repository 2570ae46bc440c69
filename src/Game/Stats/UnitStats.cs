/*
 * Holds a unit's stats, health and combat flags, and resolves the damage and healing between
 * units. Heal and DealDamage do not change health at once; they queue commands, and LateUpdate
 * runs them in order. DealDamage runs on the attacker's stats: it scales the damage by the
 * attacker's physical or ability power, records the share the target's armor prevents, and queues
 * the hit. In LateUpdate, Hurt checks whether the target is invulnerable, reports crits and
 * combat-log entries, and calls the target's ReduceHealth, which runs its damage pipe and fires
 * OnReceivedHit or OnDeath. Armor above 100 makes a unit invulnerable, with events when that
 * changes.
 */
using System;
using System.Collections.Generic;
using Code.Utils;
using NorraVan.Game.AI;
using NorraVan.Game.AI.Systems;
using NorraVan.Game.ChannelSystem.Channels;
using NorraVan.Game.Combat;
using NorraVan.Game.Data;
using NorraVan.Game.Helpers;
using NorraVan.Game.Helpers.PipedEvents;
using NorraVan.Game.Managers;
using NorraVan.Game.Player;
using NorraVan.Game.Utils;
using UnityEngine;
using UnityEngine.Events;
using Qualador.Library.ChannelSystem.Channels;

namespace NorraVan.Game.Stats
{
    public class UnitStats : MonoBehaviour
    {
        [PropertyOnly]
        private ObservableValue<float> _health = new ObservableValue<float>();
        public UnitStat MaxHealth = new UnitStat(UnitStatType.MaxHealth, 0);
        [PropertyOnly]
        public UnitStat Speed = new UnitStat(UnitStatType.Speed, 0);
        [PropertyOnly]
        public UnitStat Armor = new UnitStat(UnitStatType.Armor, 0);
        [PropertyOnly]
        public UnitStat Damage = new UnitStat(UnitStatType.BaseDamage, 0);
        [PropertyOnly]
        public UnitStat AttackRange = new UnitStat(UnitStatType.AttackRange, 0);
        [PropertyOnly]
        public UnitStat VisionRange = new UnitStat(UnitStatType.VisionRange, 0);
        [PropertyOnly]
        public UnitStat CritChance = new UnitStat(UnitStatType.CritChance, 0);
        [PropertyOnly]
        public UnitStat CritDamage = new UnitStat(UnitStatType.CritDamage, 0);
        [PropertyOnly]
        public UnitStat AbilityPower = new UnitStat(UnitStatType.AbilityPower, 0);
        [PropertyOnly]
        public UnitStat PhysicalPower = new UnitStat(UnitStatType.PhysicalPower, 0);
        
        [SerializeField]
        private bool _canBeRooted = true;
        [SerializeField]
        private bool _canBeMoved = true;
        [SerializeField]
        private bool _canBeStunned = true;
        [SerializeField]
        private bool _canBeTargeted = true;
        public UnityEvent OnDeath = new UnityEvent();
        public UnityEvent OnReceivedHit = new UnityEvent();
        public UnityEvent<UnitStats> OnCriticalHitDealt = new UnityEvent<UnitStats>();
        public UnityEvent<UnitStats> OnInvulnerableGained = new UnityEvent<UnitStats>();
        public UnityEvent<UnitStats> OnInvulnerableLost = new UnityEvent<UnitStats>();
        [SerializeField]
        private string _name;
        /// <summary>
        /// Pipeline that ReduceHealth runs on the target to change incoming damage, unless the
        /// damage has IgnorePipe set.
        /// </summary>
        public readonly PipedEvent<Damage> BeforeDamageDealt = new PipedEvent<Damage>();

        /// <summary>
        /// Last invulnerability InvulnerableCheck saw, so the gained and lost events fire once per
        /// change, not on every armor update.
        /// </summary>
        private bool _wasInvulnerable = false;
        
        [SerializeField]
        public VoidChannel _onPlayerDealtCriticalDamage;
        [SerializeField]
        public DamageChannel _onPlayerDealtDamage;
        [SerializeField]
        private DamageChannel _onKillingBlow;
        [SerializeField]
        private EffectsSystem _effects;
        [SerializeField]
        private LevelScaling _levelScaling;
        
        private CombatLogManager _combatLog;
        /// <summary>
        /// When set, this unit's hits go to the combat log and raise the player damage and critical
        /// channels.
        /// </summary>
        [SerializeField]
        private bool _combatLogIssuer;

        public ObservableValue<float> ObservableHealth { get { return _health; } }
        public float Health { get { return _health.Value; } }

        /// <summary>
        /// For example, 30 health out of 120 gives 0.25. A MaxHealth of 0 gives infinity or NaN
        /// rather than an exception, since this is float division.
        /// </summary>
        public float HealthPercentage => Health / MaxHealth.Value;

        public float HealthPercentageFrom(float value) => value / MaxHealth.Value;

        /// <summary>
        /// this is a cap of 100% reduction 
        /// </summary>
        public float DamageReductionScale => Mathf.Min(1,Armor.Value * 0.01f);
        
        public bool CanBeRooted => _canBeRooted;
        public bool CanBeMoved => _canBeMoved;
        public bool CanBeStunned => _canBeStunned;
        public bool CanBeTargeted => _canBeTargeted;
        /// <summary>
        /// Stricter than the damage reduction cap: Armor 100 already gives a DamageReductionScale
        /// of 1 but is not invulnerable; only values above 100 are.
        /// </summary>
        public bool IsInvulnerable => Armor.Value > 100;

        public string DisplayName => _name;
        public LevelScaling LevelScaling => _levelScaling;
        public EffectsSystem EffectsSystem => _effects;

        /// <summary>
        /// Health starts from MaxHealth's value at this point, so any stat changes made later must
        /// refill it themselves, as ApplyLevelScaling does.
        /// </summary>
        private void Awake()
        {
            _health.Value = MaxHealth.Value;
            _combatLog = Singleton<CombatLogManager>.Instance;
            Armor.OnValueChange.AddListener(InvulnerableCheck);
        }

        /// <summary>
        /// Ignores the armor value it is passed and reads IsInvulnerable, comparing it with the
        /// last state seen.
        /// </summary>
        private void InvulnerableCheck(float armor)
        {
            if (_wasInvulnerable && !IsInvulnerable)
            {
                OnInvulnerableLost.Invoke(this);
                _wasInvulnerable = false;
            }
            else if (!_wasInvulnerable && IsInvulnerable)
            {
                OnInvulnerableGained.Invoke(this);
                _wasInvulnerable = true;
            }
        }

        /// <summary>
        /// Adds the level table's increments to the current base values, so each call adds them
        /// again. Health is then refilled to the new maximum.
        /// </summary>
        public void ApplyLevelScaling(int level)
        {
            var stats = _levelScaling.Get(level);

            MaxHealth.UpdateBaseValue(MaxHealth.BaseValue + stats.MaxHealth);
            _health.Value = MaxHealth.Value;
            Damage.UpdateBaseValue(Damage.BaseValue + stats.BaseDamage);
            PhysicalPower.UpdateBaseValue(PhysicalPower.BaseValue + stats.PhysicalPower);
            AbilityPower.UpdateBaseValue(AbilityPower.BaseValue + stats.AbilityPower);
        }
        

        /// <summary>
        /// One queued heal or hit; Target is filled only for damage, because heals apply to this
        /// unit.
        /// </summary>
        private struct HealthCommand
        {
            public HealthCommandType Type;
            public Damage Damage;
            public Heal Heal;
            public UnitStats Target;
        }

        private enum HealthCommandType
        {
            Heal,
            Damage
        }
        private Queue<HealthCommand> _healthCommands = new Queue<HealthCommand>();
        
        /// <summary>
        /// The heal is applied in LateUpdate, capped at MaxHealth.
        /// </summary>
        public void Heal(Heal heal)
        {
            _healthCommands.Enqueue(new HealthCommand
            {
                Type = HealthCommandType.Heal,
                Heal = heal
            });
        }

        private void RestoreHealth(Heal heal)
        {
            // For example, health 80 with a 30 heal and a maximum of 100 gives 100.
            _health.Value = Mathf.Min(_health.Value + heal.Amount , MaxHealth.Value);
        }
        
        /// <summary>
        /// returns if the unit is dead after health reduction 
        /// </summary>
        private bool ReduceHealth(Damage damage)
        {
            // A unit already at zero takes no further damage or events and returns false, so a
            // killing blow is never reported twice. The exact compare works because health is
            // clamped to 0.
            if (_health.Value == 0) return false;
            
            // Takes damage.Amount, passed through this unit's pipe unless IgnorePipe is set; if
            // the result is 0, no hit event fires.
            float damageValue = damage.IgnorePipe 
                ? damage.Amount
                : BeforeDamageDealt.Invoke(damage).Amount;
            
            if (damageValue == 0) return false;

            // For example, health 50 with 70 damage becomes 0, fires OnDeath and returns true.
            _health.Value = Mathf.Max(_health.Value - damageValue, 0);
            
            if (_health.Value > 0f)
            {
                OnReceivedHit.Invoke();
                return false;
            }
            else
            {
                OnDeath.Invoke();
                return true;
            }
        }
        
        /// <summary>
        /// reduce the health of target and checks if the target is dead
        /// </summary>
        private void Hurt(Damage damage, UnitStats target)
        {
            // An invulnerable target has the whole hit recorded as prevented and logged; no crit
            // events fire and its health does not change.
            if (target.IsInvulnerable)
            {
                damage.DamagePrevented = damage.TotalDamageWithoutPrevented;
                if (_combatLogIssuer)
                {
                    _combatLog.Push(damage);
                }
                return;
            }
            // Crit notifications fire before the target's health is reduced.
            if (damage.Critical.IsCritical)
            {
                if (_combatLogIssuer)
                {
                    _onPlayerDealtCriticalDamage.Raise();
                }
                OnCriticalHitDealt.Invoke(target);
            }

            if (_combatLogIssuer)
            {
                _combatLog.Push(damage);
                _onPlayerDealtDamage.Raise(damage);
            }

            // The attacker raises the killing-blow channel only when this hit took the target's
            // health to zero.
            if (target.ReduceHealth(damage))
            {
                _onKillingBlow.Raise(damage);
            }
        }
        
        /// <summary>
        /// An overwriteDamage of 0 means the attacker's own Damage stat is used.
        /// </summary>
        public void DealDamage(PlayerAvatar player, float overwriteDamage = 0f, DamageType type = DamageType.Physical)
             => DealDamage(player.Stats, CreateDamage(overwriteDamage, type));
        
        public void DealDamage(Unit unit, Damage damage)
        {
            DealDamage(unit.Stats, damage);
        }
        public void DealDamage(Unit unit, float overwriteDamage = 0f)
        {
            DealDamage(unit.Stats, CreateDamage(overwriteDamage));
        }
        /// <summary>
        /// Scaling and armor happen now, while health changes in LateUpdate, where invulnerability
        /// is checked. For example, Value 20 with PhysicalPower 0.5 becomes 30, and target Armor 40
        /// gives a scale of 0.4, so 12 is recorded as prevented.
        /// </summary>
        public void DealDamage(UnitStats target, Damage damage)
        {
            damage.Value = CalculateScaledDamage(damage.Value, damage.Type);
            damage.TargetUnit = target;

            if (!damage.IgnoreArmor && target.Armor.Value > 0)
            {
                damage.DamagePrevented = Mathf.Max(0, damage.Value * target.DamageReductionScale);
            }

            _healthCommands.Enqueue(new HealthCommand
            {
                Type = HealthCommandType.Damage,
                Damage = damage,
                Target = target
            });
        }

        /// <summary>
        /// The crit chance is compared with Random.value, which lies between 0 and 1, so 0.25 crits
        /// about a quarter of the time; CritDamage 0.5 gives a multiplier of 1.5. Passing 0 means
        /// the Damage stat is used, so a zero override cannot be passed.
        /// </summary>
        private Damage CreateDamage(float overwriteDamage = 0f,DamageType type = DamageType.Physical, bool ignorePipe = false)
        {
            return new Damage
            {
                Value = overwriteDamage == 0 ? Damage.Value : overwriteDamage,
                Type = type,
                IgnorePipe = ignorePipe,
                Critical = new Critical
                {
                    IsCritical = CritChance.Value > 0 && CritChance.Value > UnityEngine.Random.value,
                    CritDamage = 1 + CritDamage.Value
                },
                Origin = DisplayName
            };
        }

        /// <summary>
        /// Runs commands first in, first out; Count is checked again on each pass, so commands
        /// queued by listeners during the loop also run this frame.
        /// </summary>
        private void LateUpdate()
        {
            while (_healthCommands.Count > 0)
            {
                var command = _healthCommands.Dequeue();
                switch (command.Type)
                {
                    case HealthCommandType.Heal:
                        RestoreHealth(command.Heal);
                        break;
                    case HealthCommandType.Damage:
                        Hurt(command.Damage, command.Target);
                        break;
                }
            }
        }

        /// <summary>
        /// Every type other than Physical uses AbilityPower; for example, 10 with AbilityPower 0.3
        /// gives 13.
        /// </summary>
        public float CalculateScaledDamage(float value, DamageType type) 
            => value * (1 + (type == DamageType.Physical ? PhysicalPower.Value : AbilityPower.Value));
    }
}
