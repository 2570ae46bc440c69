/*
 * Tracks one status at a time for a unit, such as channeling, knockback, rooted or stunned.
 * Channels and stuns run on a single countdown, and its finish or interrupt resets the status to
 * None; a knockback runs on a DOTween tween instead. SetStatus raises the matching status event
 * and raises OnImmobilized or OnImmobilizedEnd when the unit moves between mobile and immobile.
 * Stun and Knockback interrupt whatever is running, while StartChannel refuses to start while the
 * countdown runs.
 */
using DG.Tweening;
using NorraVan.Game.Helpers;
using NorraVan.Game.Managers;
using NorraVan.Game.Utils;
using UnityEngine;
using UnityEngine.Events;

namespace NorraVan.Game.AI.Systems
{
    public class StatusSystem : UnitSystem
    {
        public readonly UnityEvent OnKnockedBack = new();
        public readonly UnityEvent OnRooted = new();
        public readonly UnityEvent OnStunned = new();
        
        public readonly UnityEvent OnImmobilized = new();
        public readonly UnityEvent OnImmobilizedEnd = new();
        
        /// <summary>
        /// A knockback lasts 0.5 seconds, and hitting an obstacle during one stuns for 2 seconds.
        /// </summary>
        private float _knockBackDuration = 0.5f;
        private float _stunnedDuration = 2f;

        private Countdown _statusCountdown;
        private UnitStatus _currentStatus;
        private Tween _knockbackTween;

        public float ProgressLeft => _statusCountdown.Progress;
        
        public bool IsStatusActive => _statusCountdown.IsRunning;
        public bool IsImmobilized => IsStunned || IsKnockedBack || IsRooted;
        public bool IsKnockedBack => _currentStatus == UnitStatus.Knockback;
        public bool IsRooted => _currentStatus == UnitStatus.Rooted;
        public bool IsStunned => _currentStatus == UnitStatus.Stunned;
        
        public UnityEvent OnInterrupt => _statusCountdown.OnInterrupt;

        public override void Initialize()
        {
            // The length of 1 is only a placeholder; SetDuration sets the real length before each
            // Start.
            _statusCountdown = new Countdown(1);
            _statusCountdown.OnInterrupt.AddListener(ResetStatus);
            _statusCountdown.OnFinish.AddListener(ResetStatus);
        }

        private void ResetStatus() => SetStatus(UnitStatus.None);

        private void SetStatus(UnitStatus status)
        {
            // Setting the status the unit already has raises no events.
            if (_currentStatus == status) return;

            // Mobility is read before and after the change. Example: None to Stunned raises
            // OnImmobilized and then OnStunned, and Stunned to None raises only OnImmobilizedEnd.
            // Channeling does not immobilize, so Channeling to None raises nothing.
            bool wasImmobile = IsImmobilized;
            UnityEvent statusEvent = status switch
            {
                UnitStatus.Knockback => OnKnockedBack,
                UnitStatus.Rooted => OnRooted,
                UnitStatus.Stunned => OnStunned,
                _ => null
            };
            _currentStatus = status;

            if (wasImmobile && !IsImmobilized) OnImmobilizedEnd.Invoke();
            if (!wasImmobile && IsImmobilized) OnImmobilized.Invoke();
            // The status event comes after the immobilization events; None and Channeling have no
            // event.
            statusEvent?.Invoke();
        }

        /// <summary>
        /// Only the countdown is checked, so a running channel or stun blocks it, but a knockback
        /// in progress on its tween does not.
        /// </summary>
        public bool StartChannel(float seconds)
        {
            if (_statusCountdown.IsRunning) return false;
            
            SetStatus(UnitStatus.Channeling);
            _statusCountdown.SetDuration(seconds);
            _statusCountdown.Start();
            
            return true;
        }

        
        public void Knockback(float force)
        {
            // Interrupt invokes ResetStatus, so the state passes through None before Knockback is
            // set. A knockback still running is dropped, so it neither moves nor frees the unit.
            _statusCountdown.Interrupt();
            _knockbackTween?.Kill();
            SetStatus(UnitStatus.Knockback);
            _unit.AnimationSystem.PlayHit();
            
            // A unit that cannot be moved stays in place, and the empty tween only holds the
            // Knockback status for the knockback duration before resetting it.
            if (!_unit.Stats.CanBeMoved)
            {
                _knockbackTween = DOVirtual.Float(0f, 1f, _knockBackDuration, x =>
                {
                }).OnComplete(ResetStatus);
                
                return;
            }
            
            InternalKnockback();
        }

        public void Stun(float seconds)
        {
            _statusCountdown.Interrupt();
            _knockbackTween?.Kill();
            SetStatus(UnitStatus.Stunned);
            // The stun effect lives for the stun length and follows the unit's stats object.
            Singleton<VFXManager>.Instance.CreateVFX(StatusIndicatorVFX.Stun, new VFXSettings()
            {
                TimeToLive = seconds,
                Position = _unit.Position,
            }).AttachTo(_unit.Stats);
            _statusCountdown.SetDuration(seconds);
            _statusCountdown.Start();
            _unit.AnimationSystem.PlayStun();
        }
        
        private void InternalKnockback()
        {
            // Pushes the unit up to 3 units straight away from the player.
            KnockbackDestination destination = CalculateKnockbackPosition(_unit.Brain.PlayerAvatar.Position, _unit.Position, 3);

            _knockbackTween = DOVirtual.Vector3(_unit.Position, destination.Position, _knockBackDuration, pos =>
            {
                _unit.transform.position = pos;
            }).SetEase(Ease.OutExpo).OnComplete(() =>
            {
                // A push that ended at an obstacle stuns a stunnable unit for 2 seconds; otherwise
                // the status returns to None.
                if (_unit.Stats.CanBeStunned && destination.HitObstacle)
                {
                    Stun(_stunnedDuration);
                    return;
                }
                ResetStatus();
            });
        }

        private void Update()
        {
            // The countdown is only ticked while it runs.
            if (!_statusCountdown.IsRunning) return;
            _statusCountdown.Tick();
        }

        private KnockbackDestination CalculateKnockbackPosition(Vector3 player, Vector3 unit, float maxDistance)
        {
            Vector3 direction = (unit - player).normalized;

            // Example: an obstacle 2 units away with an agent radius of 0.5 moves the unit 1.5
            // units; with no hit within 3 units it moves the full 3.
            if (Physics.Raycast(unit, direction, out RaycastHit hit, maxDistance))
            {
                float distance = Vector3.Distance(hit.point, unit);
                // Stops short by the agent radius so the unit ends against the obstacle rather
                // than inside it; a hit closer than the radius leaves the unit where it is.
                distance = Mathf.Max(0, distance - _unit.MoveSystem.Radius);
                
                return new KnockbackDestination()
                {
                    Position = unit + direction * distance,
                    HitObstacle = true
                };
            }
            
            return new KnockbackDestination()
            {
                Position = unit + direction * maxDistance,
                HitObstacle = false
            };
        }
    }
}
