/*
 * Drives one unit's basic attack and its special abilities. Initialize builds a SpecialAttack for
 * each configured ability, keyed by name, creates the basic-attack countdown and subscribes to the
 * unit's animation and attack-phase events. Attack plays the animation, starts the countdown and
 * sets the state to Started. The unit's own events then move the state to Prepared and Performed
 * and restyle the outline, and the animation's deal-damage event fires a projectile or runs a
 * melee hit check. Update ticks every cooldown and the basic countdown, and turns the unit toward
 * the player while an attack is Started or Prepared. Special abilities go through CanUse, Use and
 * then AbilityFinished, which restarts their cooldown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FMODUnity;
using Sirenix.Utilities;
using NorraVan.Game.Combat;
using NorraVan.Game.Data;
using NorraVan.Game.Gameplay;
using NorraVan.Game.Helpers;
using NorraVan.Game.Managers;
using NorraVan.Game.Utils;
using UnityEngine;
using UnityEngine.Events;

namespace NorraVan.Game.AI.Systems
{
    public class CombatSystem : UnitSystem
    {
        public List<SpecialAbility> SpecialAbilities => _specialAbilities;

        [SerializeField] private List<SpecialAbility> _specialAbilities = new();
        
        [SerializeField] private UnitBaseAttack _basicAttack;
        
        [SerializeField] private AI.Senses.HitDetection _hitDetector;

        [SerializeField] private EPOOutline.Outlinable _outlinable;
        [Range(0, 1)] [SerializeField] private float _readyThickness = 0.1f;
        [ColorUsage(true, true), SerializeField] private Color32 _readyAttack;
        [Range(0, 1)] [SerializeField] private float _preparedThickness = 0.5f;
        [ColorUsage(true, true), SerializeField] private Color32 _preparedAttack;

        private BasicAttackState _state;
        /// <summary>
        /// Keyed by SpecialAbility.Name. Dictionary.Add in Initialize throws on two abilities with
        /// the same name, and every indexer lookup below throws KeyNotFoundException for a name
        /// that was not in _specialAbilities.
        /// </summary>
        private Dictionary<string, SpecialAttack> _sa = new();

        public UnityEvent<SpecialAbility> OnSpecialAttackUsed = new();
        public UnityEvent<SpecialAbility> OnSpecialAttackEvent = new();
        public UnityEvent OnDangerIndicatorFinished = new();
        
        /// <summary>
        /// While any one ability is Preparing, CanUse returns false for every ability.
        /// </summary>
        private bool _isPreparingSpecialAttack => _sa.Values.Any(s => s.State == SpecialAbilityState.Preparing);
        
        #region Basic Attack

        /*****************************************
         * Basic Attack
         ******************************************/
        private Countdown _basicAttackCountdown;
        public bool IsReadyForAttack => !_basicAttackCountdown.IsRunning;

        public float BasicAttackScale => _basicAttack.Scale;
        public float PrepareAttackScale => _basicAttack.PrepareScale;
        public float PerformAttackScale => _basicAttack.PerformScale;

        [SerializeField] private Transform _firePoint;

        #endregion
        

        /// <summary>
        /// Meant to run once through Register; a second run would throw on the duplicate keys added
        /// to _sa.
        /// </summary>
        public override void Initialize()
        {
            _specialAbilities.ForEach(a =>
            {
                _sa.Add(a.Name, new SpecialAttack(a));
            });
            
            _basicAttackCountdown = new Countdown(_basicAttack.Duration);
            
            // Damage is applied at the animation's deal-damage moment, not when Attack is called.
            _unit.AnimationSystem.OnDealDamage.AddListener(PerformBasicAttack);

            _unit.OnAttackStarted.AddListener(AttackStarted);
            _unit.OnAttackPrepared.AddListener(AttackPrepared);
            _unit.OnAttackPerformed.AddListener(AttackPerformed);

            _unit.Stats.OnDeath.AddListener(HideOutline);
            
            // Resetting to None when the countdown ends stops LookAtTargetBasedOnState from
            // turning the unit.
            _basicAttackCountdown.OnFinish.AddListener(() => _state = BasicAttackState.None);
            
            // The outline stays hidden until the unit's attack-started event shows it.
            HideOutline();
        }

        private void AttackStarted()
        {
            _outlinable.OutlineParameters.Color = _readyAttack;
            _outlinable.OutlineParameters.DilateShift = _readyThickness;
            ShowOutline();
        }

        /// <summary>
        /// Prepared still tracks the player; only the outline's color and thickness change.
        /// </summary>
        private void AttackPrepared()
        {
            _state = BasicAttackState.Prepared;
            _outlinable.OutlineParameters.Color = _preparedAttack;
            _outlinable.OutlineParameters.DilateShift = _preparedThickness;
        }

        /// <summary>
        /// In Performed the target position is no longer recomputed, so the unit keeps facing the
        /// last position taken while Started or Prepared.
        /// </summary>
        private void AttackPerformed()
        {
            _state = BasicAttackState.Performed;
        }

        private void HideOutline()
        {
            _outlinable.OutlineParameters.Enabled = false;
        }

        private void ShowOutline()
        {
            _outlinable.OutlineParameters.Enabled = true;
        }

        /// <summary>
        /// Ranged attacks spawn a projectile at the fire point with the unit's rotation and its
        /// current Damage value; melee attacks only deal damage to the player avatar when the hit
        /// detector finds the player.
        /// </summary>
        private void PerformBasicAttack()
        {
            HideOutline();
            
            if (_basicAttack.IsRanged)
            {
                Projectile projectile = Singleton<SpawnerManager>.Instance.CreateProjectile(_basicAttack.Projectile, new ProjectileSpawnSettings()
                {
                    Position = _firePoint.position,
                    Rotation = transform.rotation,
                    Owner = _unit
                });
                projectile.Configure(new ProjectileSettings()
                {
                    Damage = _unit.Stats.Damage.Value,
                    Type = _basicAttack.DamageType,
                    Speed = _basicAttack.Speed
                });
            }
            else
            {
                if (_hitDetector.DetectPlayer())
                {
                    _unit.Stats.DealDamage(_unit.Brain.PlayerAvatar, 0, DamageType.Physical);
                }
            }
        }

        /// <summary>
        /// Does not check IsReadyForAttack; each call restarts the countdown and sets the state
        /// back to Started.
        /// </summary>
        public void Attack()
        {
            _unit.AnimationSystem.Play(_basicAttack);
            _basicAttackCountdown.Start();
            _state = BasicAttackState.Started;
        }

        /// <summary>
        /// Sets the state to Preparing rather than toggling it; it stays so until Use sets
        /// Performing or AbilityFinished starts the cooldown.
        /// </summary>
        public void TogglePreparation(SpecialAbility ability)
        {
            _sa[ability.Name].State = SpecialAbilityState.Preparing;
        }

        /// <summary>
        /// Conditions that need to be checked when Enemy is trying to do an Special Attack.
        /// </summary>
        private bool IsOffCooldown(string attackName) => _sa[attackName].Cooldown.ReadyToStart;
        private bool NoSpecialAttacksInPreparation() => !_isPreparingSpecialAttack;

        /// <summary>
        /// Based on attack data. Enemy will check when trying to queue SA.
        /// </summary>
        private bool AdditionalConditionsPassed(string attackName) => _sa[attackName].ConditionsPassed();

        /// <summary>
        /// Calls Unity Event based on given Special Attack Data, so that enemies can subscribe to it.
        /// </summary>
        public void Use(SpecialAbility ability)
        {
            
            // Listeners are notified before the clip plays. The cooldown is paused and the state
            // becomes Performing; CanUse is not checked here.
            OnSpecialAttackUsed.Invoke(ability);
            _unit.AnimationSystem.Play(ability.Clip);
            _sa[ability.Name].Cooldown.Pause();
            _sa[ability.Name].State = SpecialAbilityState.Performing;
        }

        public void AbilityFinished(SpecialAbility ability)
        {

            // Only a Preparing or Performing ability restarts its cooldown, and it leaves that state
            // here, so a second AbilityFinished call does not rerun it unless the state was set
            // again.
            if (_sa[ability.Name].CanStartCooldown)
            {
                _sa[ability.Name].Cooldown.Start();
                _sa[ability.Name].State = SpecialAbilityState.OnCooldown;
            }
        }
        
        /// <summary>
        /// Public API for what were Static Conditions for enemies
        /// </summary>
        public bool CanUse(SpecialAbility attackData) => NoSpecialAttacksInPreparation() && IsOffCooldown(attackData.Name) && AdditionalConditionsPassed(attackData.Name);

        /// <summary>
        /// Scriptable Object when needed.
        /// </summary>
        public SpecialAbility GetSpecialAbility(string attackName) => _specialAbilities.Find(a => a.Name.Equals(attackName));


        /// <summary>
        /// Checks if this unit has given SpecialAttack
        /// </summary>
        public bool HasSpecialAbility(SpecialAbility specialAbility) => _specialAbilities.Contains(specialAbility);

        /// <summary>
        /// Allows for additional conditions that need to be checked during SA usage
        /// </summary>
        public void AddSpecialAttackCondition(string attackName, Func<bool> condition)
        {
            // Conditions only accumulate and are checked together by ConditionsPassed; the name
            // must already be a key in _sa.
            _sa[attackName].AddCondition(condition);
        }

        /// <summary>
        /// Order matters: the basic countdown's OnFinish may reset the state to None during this
        /// frame's Tick, and the rotation step then sees None and skips turning.
        /// </summary>
        private void Update()
        {
            _sa.ForEach(c => c.Value.Cooldown.Tick());
            _basicAttackCountdown.Tick();
            LookAtTargetBasedOnState();
        }

        /// <summary>
        /// Last aim point, kept between frames so Performed can keep facing it, and drawn as a
        /// gizmo.
        /// </summary>
        private Vector3 _calculatedPos;
        
        /// <summary>
        /// None returns without rotating; Started and Prepared recompute the aim point; Performed
        /// falls through the switch and rotates to the stored point.
        /// </summary>
        private void LookAtTargetBasedOnState()
        {
            switch (_state)
            {
                case BasicAttackState.None:
                    return;
                case BasicAttackState.Started:
                case BasicAttackState.Prepared:
                    // This unit's own height is passed so the aim point matches the unit's height.
                    _calculatedPos = _unit.Brain.PlayerAvatar.HeightRelativePosition(transform.position.y);
                    break;
            }

            RotateToTarget(_calculatedPos);
        }

        public void RotateToTarget(Vector3 target)
        {
            // Rotates the unit's transform, which may be a different object from this component's
            // transform.
            _unit.transform.LookAt(target);
        }

        private void OnDrawGizmos()
        {
            Gizmos.DrawSphere(_calculatedPos, 0.3f);
        }
    }

    /// <summary>
    /// Runtime state for one special ability: its data, its cooldown countdown, its current state
    /// and any extra usage conditions.
    /// </summary>
    public class SpecialAttack
    {
        public SpecialAbility Data;
        public Countdown Cooldown;
        public SpecialAbilityState State;

        public bool CanStartCooldown =>
            State switch
            {
                SpecialAbilityState.Performing => true,
                SpecialAbilityState.Preparing => true,
                _ => false
            };
        
        private List<System.Func<bool>> _conditions = new();
        
        public SpecialAttack(SpecialAbility data)
        {
            Data = data;
            // Example: InitialCooldown 5 and Cooldown 12 start a 5-second countdown now, and
            // ChangeCooldown switches it to 12 for later runs. With InitialCooldown 0 the
            // countdown has the regular length, is not started, and State keeps its default value.
            Cooldown = new Countdown(Data.InitialCooldown > 0 ? Data.InitialCooldown : Data.Cooldown);

            if (Data.InitialCooldown > 0)
            {
                State = SpecialAbilityState.OnCooldown;
                Cooldown.OnFinish.AddListener(ChangeCooldown);
                Cooldown.Start();
            }
        }

        /// <summary>
        /// A one-shot listener that removes itself after the first finish, so later cooldowns keep
        /// the regular length.
        /// </summary>
        private void ChangeCooldown()
        {
            Cooldown.SetDuration(Data.Cooldown);
            Cooldown.OnFinish.RemoveListener(ChangeCooldown);
        }
        
        public void AddCondition(System.Func<bool> func) => _conditions.Add(func);

        public bool ConditionsPassed()
        {
            // An empty list passes; Enumerable.All would also return true here, so the early
            // return does not change the result.
            if (_conditions.Count == 0) return true;
            return _conditions.All(c => c.Invoke());
        }
    }
}
