/*
 * Tracks the running attack of a weapon combo and its elapsed time. Delta is elapsed time as a
 * fraction of the attack's clip length adjusted for animation speed. The attack decides from Delta
 * when it can damage, when the next attack may be chained and when the combo resets.
 * TryPerformAttack starts the weapon's first attack, chains to the next one or restarts.
 */
using NorraVan.Game.Player;
using UnityEngine;
using FMODUnity;

namespace NorraVan {
    public class ComboSystem : MonoBehaviour {
        [SerializeField]
        private PlayerAnimationController _animator;

        [SerializeField]
        private PlayerAvatar _playerAvatar;

        private Attack StartingAttack => _playerAvatar.Weapon.StartingAttack;
        private Attack _currentSequence;

        private float _attackTime;
        private float _effectiveDuration;

        public bool InCombat => _currentSequence != null;
        public float Delta => _attackTime / _effectiveDuration;
        public Attack CurrentAttack => _currentSequence;
        public bool CanDamage => _currentSequence != null && _currentSequence.CanDamage(Delta);
        public bool InComboWindow => _currentSequence != null && _currentSequence.CanMoveToNextSequence(Delta);
        public float KnockBackForce => _currentSequence == null ? 0 : _currentSequence.KnockBackForce;

        private void Update() {
            if (!_currentSequence) {
                return;
            }

            _attackTime += Time.deltaTime;

            // Reset is checked as time advances; after it, the next attack starts again from the
            // first.
            if (_currentSequence.ShouldResetSequence(Delta)) {
                _currentSequence = null;
                _attackTime = 0;
            }
        }

        public bool TryPerformAttack() {
            if (null == _currentSequence) {
                if (null == StartingAttack) {
                    return false;
                }

                StartSequence(StartingAttack);
                return true;
            }

            // Chaining is checked before reset. If NextAttack is null, StartSequence does nothing,
            // and true is still returned with the current attack left running.
            if (_currentSequence.CanMoveToNextSequence(Delta)) {
                StartSequence(_currentSequence.NextAttack);
                return true;
            }

            if (_currentSequence.ShouldResetSequence(Delta)) {
                StartSequence(StartingAttack);
                return true;
            }

            return false;
        }

        private void StartSequence(Attack attack) {
            if (null == attack) {
                return;
            }

            _animator.Attack(attack);
            _currentSequence = attack;
            _attackTime = 0;

            // A 1.2 s clip at speed 1.5 gives 0.8 s, so 0.4 s into the attack Delta is 0.5.
            _effectiveDuration = attack.Clip.averageDuration / attack.AnimationSpeed;
        }

        public void PlaySwordSwing() {
            if (null == _currentSequence) {
                return;
            }

            RuntimeManager.PlayOneShot(_currentSequence.SwordSwing, transform.position);
        }

        private bool CanPerformNextSequence() {
            if (null == _currentSequence) {
                return true;
            }

            return _currentSequence.CanMoveToNextSequence(Delta);
        }
    }
}
