/*
 * Plays the player's animations through Animancer, switching between a 2D locomotion mixer and
 * single clips for attacks, spell casts and rolls, and records which of these the player is in.
 * Attack, CastSpell and Roll each play a clip, set the state and attach an end event that plays
 * the mixer again, returns to Locomotion and turns root motion off. Each frame, OnAnimatorMove
 * takes the animator's root-motion delta and moves the CharacterController in a way chosen by that
 * state. The other public methods raise combat channels, invoke UnityEvents or play FMOD sounds at
 * the player's position.
 */
using Animancer;
using Sirenix.Utilities;
using NorraVan.Game.Combat;
using NorraVan.Game.ChannelSystem.Channels;
using NorraVan.Game.ChannelSystem.Types;
using NorraVan.Game.Data;
using NorraVan.Game.Managers;
using NorraVan.Game.Utils;
using UnityEngine;
using UnityEngine.Events;
using Qualador.Library.ChannelSystem.Channels;
using FMODUnity;

namespace NorraVan.Game.Player
{
    public class PlayerAnimationController : MonoBehaviour
    {
        [SerializeField] 
        private AnimancerComponent _animancer;
        [SerializeField]
        private Animator _animator;
        [SerializeField]
        private MixerTransition2DAsset.UnShared _mixer;
        [SerializeField]
        private CharacterController _characterController;
        [SerializeField]
        private NorraVan.Game.Player.PlayerAvatar _playerAvatar;

        [SerializeField]
        private RelativeDirectionChannel _attackInFrontPosition;
        [SerializeField]
        private Vector3Channel _slamAttack;
        [SerializeField]
        private VoidChannel _onDodgeStarted;
        [SerializeField]
        private VoidChannel _onDodgeFinished;
        [SerializeField]
        private PlayerInputChannel _playerInputChannel;
        [SerializeField]
        private EventReference _footstepEventName;
        [SerializeField]
        private EventReference _dashEventName;

        /// <summary>
        /// Playback speed of the roll clip, from 0 to 2 in the inspector.
        /// </summary>
        [SerializeField]
        [Range(0,2)]
        private float _rollAnimationSpeed = 1;
        /// <summary>
        /// Multiplier on the roll's root-motion delta in OnAnimatorMove, separate from the clip's
        /// playback speed.
        /// </summary>
        [SerializeField] 
        [Range(0,2)]
        private float _rollRootMotionScale = 1;

        public UnityEvent OnRollEnd = new UnityEvent();
        public UnityEvent OnStartSpell = new UnityEvent();
        public UnityEvent OnSpellCastAudio = new UnityEvent();
        /// <summary>
        /// State of the attack, spell or roll clip now playing; EndAttack and EndRoll set it to
        /// null.
        /// </summary>
        private AnimancerState _currentState;
        /// <summary>
        /// Kept equal to the Animator's applyRootMotion, because ApplyRootMotion writes both
        /// together.
        /// </summary>
        public bool EnabledRootMotion;
        public bool IsFalling;

        public enum PlayerStates
        {
            Locomotion,
            Attack,
            Dodge,
            SpellCast
        }

        [SerializeField] private AnimationClip _roll;

        /// <summary>
        /// Chooses how OnAnimatorMove applies root motion, and CancelAttack reads it to protect
        /// rolls.
        /// </summary>
        private PlayerStates _state;
        public PlayerStates State => _state;
        
        /// <summary>
        /// Every enable restarts locomotion with root motion off, whatever was playing before.
        /// </summary>
        private void OnEnable()
        {
            _animancer.Play(_mixer);
            ApplyRootMotion(false);
        }

        /// <summary>
        /// Gets or sets the 2D parameter of the locomotion mixer's state, which picks the blend
        /// between its clips.
        /// </summary>
        public Vector2 Direction
        {
            get => _mixer.State.Parameter;
            set => _mixer.State.Parameter = value;
        }

        public void InFront()
        {
            // Sends the avatar's position and facing together as one RelativeDirection.
            _attackInFrontPosition.Raise(new RelativeDirection{ Position = _playerAvatar.Position, Direction = _playerAvatar.transform.forward});
        }

        public void SlamAttack()
        {
            // The raised point lies one unit ahead of the avatar, because transform.forward is a
            // unit vector.
            _slamAttack.Raise(_playerAvatar.Position + _playerAvatar.transform.forward);
        }

        public void Swing()
        {
            _playerAvatar.ComboSystem.PlaySwordSwing();
        }

        /// <summary>
        /// Sets the state to Attack, so OnAnimatorMove moves through LockToTarget, and then
        /// notifies OnStartSpell listeners.
        /// </summary>
        public void StartSpell()
        {
            _state = PlayerStates.Attack;
            OnStartSpell.Invoke();
        }
        public void StartAudio()
        {
            OnSpellCastAudio.Invoke();
        }
        
        /// <summary>
        /// Raises dodge-started, spawns the dash effect and sound, and stops the player's layer
        /// colliding with layer 10 until EndRoll turns that back on. It then plays the roll clip
        /// with root motion at the set speed and enters Dodge.
        /// </summary>
        public void Roll()
        {
            _onDodgeStarted.Raise();
            Singleton<VFXManager>.Instance.CreateDashVFX();
            RuntimeManager.PlayOneShot(_dashEventName, transform.position);
            //ignore collisions
            Physics.IgnoreLayerCollision(_characterController.gameObject.layer, 10, true);
            ApplyRootMotion(true);
            _currentState = _animancer.Play(_roll);
            _currentState.Speed = _rollAnimationSpeed;
            _state = PlayerStates.Dodge;
            // Fires at normalized time 1, the end of the clip, and runs EndRoll.
            _currentState.Events.EndEvent = new AnimancerEvent(1,EndRoll);
        }

        private void ApplyRootMotion(bool rootMotion)
        {
            EnabledRootMotion = rootMotion;
            _animator.applyRootMotion = rootMotion;
        }

        /// <summary>
        /// Root motion follows the attack's own flag; the clip cross-fades in over 0.3 seconds at
        /// the attack's speed and finishes through EndAttack.
        /// </summary>
        public void Attack(Attack attack)
        {
            ApplyRootMotion(attack.RootMotion);

            _currentState = _animancer.Play(attack.Clip, 0.3f);
            _state = PlayerStates.Attack;
            _currentState.Speed = attack.AnimationSpeed;
            _currentState.Events.EndEvent = new AnimancerEvent(1, EndAttack);
        }

        /// <summary>
        /// ApplyRootMotion is not called here, so root motion keeps whatever setting it had before
        /// the cast.
        /// </summary>
        public void CastSpell(SpellAnimation spellAnimation)
        {
            _currentState = _animancer.Play(spellAnimation.Clip, 0.3f);
            _state = PlayerStates.SpellCast;
            _currentState.Speed = spellAnimation.Scale;
            _currentState.Events.EndEvent = new AnimancerEvent(1, EndAttack);
        }

        /// <summary>
        /// Does nothing during a roll, so cancelling cannot cut a roll short and skip EndRoll's
        /// collision restore and dodge-finished event.
        /// </summary>
        public void CancelAttack() { if (_state != PlayerStates.Dodge) EndAttack(); }
        
        /// <summary>
        /// Plays the mixer with no fade time given, unlike EndRoll's 0.3-second fade.
        /// </summary>
        private void EndAttack()
        {
            _animancer.Play(_mixer);
            _state = PlayerStates.Locomotion;
            _currentState = null;
            ApplyRootMotion(false);
        }

        /// <summary>
        /// Turns collisions back on and notifies listeners before fading back to the mixer over 0.3
        /// seconds.
        /// </summary>
        private void EndRoll()
        {
            Physics.IgnoreLayerCollision(_characterController.gameObject.layer, 10, false);
            OnRollEnd.Invoke();
            _onDodgeFinished.Raise();
            _animancer.Play(_mixer, 0.3f);
            _state = PlayerStates.Locomotion;
            _currentState = null;
            ApplyRootMotion(false);
        }

        /// <summary>
        /// FootL and FootR play the same footstep event at the player's position.
        /// </summary>
        public void FootL()
        {
            RuntimeManager.PlayOneShot(_footstepEventName, transform.position);
        }

        public void FootR()
        {
            RuntimeManager.PlayOneShot(_footstepEventName, transform.position);
        }

        public void Hit()
        {
            
        }
        
        /// <summary>
        /// Unity hands root motion to this method, so it alone moves the player. Each state scales
        /// deltaPosition in its own way, and SpellCast falls through to default and moves nothing.
        /// </summary>
        private void OnAnimatorMove()
        {
            switch (_state)
            {
                case PlayerStates.Locomotion:
                    // Locomotion movement toward the target stops once within one unit of it, keeping
                    // the player from walking into it; moving away is always allowed.
                    if (_playerAvatar.TargetedUnit == null || _playerAvatar.TargetedUnit.DistanceToPlayer > 1f
                        || Vector3.Dot(_animator.deltaPosition, _playerAvatar.TargetedUnit.Position - transform.position) <= 0f)
                    {
                        // Scales the delta by the Speed stat; for example, a delta of 0.02 with
                        // Speed 5 moves 0.1 units.
                        _characterController.Move(_animator.deltaPosition * _playerAvatar.Stats.Speed.Value);
                    }
                    break;
                case PlayerStates.Dodge:
                    _characterController.Move(_animator.deltaPosition * _rollRootMotionScale);
                    break;
                case PlayerStates.Attack:
                    LockToTarget(_animator.deltaPosition);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// With no target it applies the delta as given. Otherwise it turns to face the target at
        /// the player's own height, so the player does not tilt.
        /// </summary>
        void LockToTarget(Vector3 deltaPos)
        {
            if (_playerAvatar.TargetedUnit == null)
            {
                _characterController.Move(deltaPos);
                return;
            }
            
            transform.LookAt(new Vector3(_playerAvatar.TargetedUnit.Position.x, transform.position.y, _playerAvatar.TargetedUnit.Position.z));
            // Turning still happens inside the target's Size; for example, with Size 1.5 at
            // distance 1.2 the player rotates but does not advance.
            if (_playerAvatar.TargetedUnit.DistanceToPlayer > _playerAvatar.TargetedUnit.Size)
            {
                _characterController.Move(deltaPos);
            }
        }

        private void OnDrawGizmos()
        {
            // Draws a 5-unit line along the player's facing in the scene view.
            Gizmos.DrawLine(transform.position, transform.position + transform.forward.normalized * 5);
        }
    }
}
