/*
 * Drives the player character each frame from state shared on the input channel. It applies
 * gravity and a ground check through the CharacterController, and it turns movement and aim into a
 * facing angle and a direction for the animator. It also reacts to attack, dodge, move-start and
 * rotate events raised on the channel. Update runs gravity before the ground check, so gravity
 * uses the Grounded value from the previous frame. Attacks and dodges are gated by the animator
 * state and a dodge cooldown, and animation events play footstep and landing sounds.
 */
using System;
using NorraVan.Game.Data;
using NorraVan.Game.Helpers;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.InputSystem;

namespace NorraVan.Game.Player
{
    [RequireComponent(typeof(CharacterController))]
    [RequireComponent(typeof(PlayerInput))]
    public class PlayerController : MonoBehaviour
    {
        [Header("Player")]
        [Tooltip("Move speed of the character in m/s")]
        public float MoveSpeed = 2f;
        [Tooltip("Sprint speed of the character in m/s")]
        public float SprintSpeed = 5.335f;
        [Tooltip("How fast the character turns to face movement direction")]
        [Range(0.0f, 0.3f)]
        public float RotationSmoothTime = 0.12f;
        [Tooltip("Acceleration and deceleration")]
        public float SpeedChangeRate = 10.0f;
        public AudioClip LandingAudioClip;
        public AudioClip[] FootstepAudioClips;
        [Range(0, 1)] public float FootstepAudioVolume = 0.5f;
        [Space(10)]
        [Tooltip("The character uses its own gravity value. The engine default is -9.81f")]
        public float Gravity = -15.0f;
        /// <summary>
        /// This is a positive magnitude: gravity stops being added once vertical velocity is at or
        /// below -53.
        /// </summary>
        private float _terminalVelocity = 53.0f;
        [Tooltip("Time required to pass before entering the fall state. Useful for walking down stairs")]
        public float FallTimeout = 0.15f;

        [Header("Player Grounded")]
        [Tooltip("If the character is grounded or not. Not part of the CharacterController built in grounded check")]
        public bool Grounded = true;
        [Tooltip("Useful for rough ground")]
        public float GroundedOffset = -0.14f;
        [Tooltip("The radius of the grounded check. Should match the radius of the CharacterController")]
        public float GroundedRadius = 0.28f;
        [Tooltip("What layers the character uses as ground")]
        public LayerMask GroundLayers;

        public UnityEvent OnNewAttackStarted = new UnityEvent();

        // player
        private float _speed;
        private float _animationBlend;
        private float _targetRotation;
        private float _rotationVelocity;
        private float _verticalVelocity;
        private float _fallTimeoutDelta;
        // animation IDs
        private int _animIDSpeed;
        private int _animIDGrounded;
        private int _animIDFreeFall;
        private int _animIDMotionSpeed;
        [SerializeField] private CharacterController _controller;
        private GameObject _mainCamera;
        [SerializeField] private ComboSystem _comboSystem;
        [SerializeField] private PlayerAnimationController _animator;
        [SerializeField] private PlayerInputChannel _playerInputChannel;

        public ComboSystem ComboSystem => _comboSystem;
        /// <summary>
        /// True for every animator state except the enum's default value. While it is true, Move
        /// skips its work and only attacks may start.
        /// </summary>
        private bool IsPerformingAction => _animator.State != default;
        public PlayerAnimationController.PlayerStates PlayerState => _animator.State;
        public Countdown DodgeCooldown => _dodgeCooldown;
        [SerializeField] private float _dodgeTime = 2f;
        private const float _threshold = 0.01f;
        private bool _hasAnimator;
        private Countdown _dodgeCooldown;


        private void Awake()
        {
            _dodgeCooldown = new Countdown(_dodgeTime);
            _hasAnimator = _animator != null;
            if (_mainCamera == null)
            {
                _mainCamera = GameObject.FindGameObjectWithTag("MainCamera");
            }
        }

        private void Start()
        {
            _fallTimeoutDelta = FallTimeout;
            _playerInputChannel.OnPerformAttack.AddListener(Attack);
            _playerInputChannel.OnPerformDodge.AddListener(CheckRoll);
            _playerInputChannel.OnMoveStarted.AddListener(CancelAttack);
            _playerInputChannel.OnRotate.AddListener(RotateAvatar);
            _playerInputChannel.SetContext(PlayerInputChannel.InputContext.Player);
        }

        /// <summary>
        /// The input channel outlives the player, so the listeners go with it.
        /// </summary>
        private void OnDestroy()
        {
            _playerInputChannel.OnPerformAttack.RemoveListener(Attack);
            _playerInputChannel.OnPerformDodge.RemoveListener(CheckRoll);
            _playerInputChannel.OnMoveStarted.RemoveListener(CancelAttack);
            _playerInputChannel.OnRotate.RemoveListener(RotateAvatar);
        }

        private void Attack()
        {
            // Attacks can chain while an attack is already playing, but any other non-default
            // state, such as a dodge, blocks a new one.
            if (IsPerformingAction && _animator.State != PlayerAnimationController.PlayerStates.Attack)
                return;

            if (_comboSystem.TryPerformAttack())
            {
                // A successful attack snaps the facing to the move input at once, with no
                // smoothing. With no input the current facing is kept.
                if (_playerInputChannel.Move != Vector2.zero)
                {
                    Vector3 inputDirection = new Vector3(_playerInputChannel.Move.x, 0.0f, _playerInputChannel.Move.y).normalized;
                    // Atan2(x, z) gives a yaw in which 0° faces +Z and 90° faces +X. For example,
                    // input (1, 0) becomes direction (1, 0, 0) and a yaw of 90°.
                    _targetRotation = Mathf.Atan2(inputDirection.x, inputDirection.z) * Mathf.Rad2Deg;
                    transform.rotation = Quaternion.Euler(0f, _targetRotation, 0f);
                }

                OnNewAttackStarted.Invoke();
            }
        }

        private void CancelAttack()
        {
            _animator.CancelAttack();
        }

        private void RotateAvatar(Vector3 direction)
        {
            _targetRotation = Mathf.Atan2(direction.x, direction.z) * Mathf.Rad2Deg;
            transform.rotation = Quaternion.Euler(0, _targetRotation, 0);
        }

        private void Update()
        {
            _dodgeCooldown.Tick();
            JumpAndGravity();
            GroundedCheck();
            Move();
        }

        private void GroundedCheck()
        {
            // set sphere position, with offset
            Vector3 spherePosition = new Vector3(transform.position.x, transform.position.y - GroundedOffset,
                transform.position.z);
            // With GroundedOffset -0.14 the sphere centre sits 0.14 above the transform position,
            // and the 0.28 radius reaches 0.14 below it, so small gaps under the feet still count
            // as ground.
            Grounded = Physics.CheckSphere(spherePosition, GroundedRadius, GroundLayers,
                QueryTriggerInteraction.Ignore);

            // Landing ends the fall state at once; entering it waits for FallTimeout.
            _animator.IsFalling &= !Grounded;
        }

        private void CheckRoll()
        {
            // A roll is refused while one is playing or while the cooldown from the last roll is
            // still running.
            if (_animator.State == PlayerAnimationController.PlayerStates.Dodge)
                return;
            if (_dodgeCooldown.IsRunning)
                return;
            StartRoll();
        }

        private void StartRoll()
        {
            if (_playerInputChannel.Move != Vector2.zero)
            {
                Vector3 inputDirection = new Vector3(_playerInputChannel.Move.x, 0.0f, _playerInputChannel.Move.y).normalized;
                _targetRotation = Mathf.Atan2(inputDirection.x, inputDirection.z) * Mathf.Rad2Deg;
                transform.rotation = Quaternion.Euler(0f, _targetRotation, 0f);
            }

            _animator.Roll();
            // The cooldown starts here, so its window (2 s by default) counts from the start of
            // the roll.
            _dodgeCooldown.Start();
        }

        private void Move()
        {
            // During an attack, a dodge or any other non-default animator state, speed, blend and
            // direction keep their last values.
            if (IsPerformingAction)
                return;

            float targetSpeed = MoveSpeed;

            // Only zero input means stop. Any nonzero input targets MoveSpeed, which is scaled
            // below by the input magnitude when movement is analog.
            if (_playerInputChannel.Move == Vector2.zero) targetSpeed = 0.0f;

            float currentHorizontalSpeed = new Vector3(_controller.velocity.x, 0.0f, _controller.velocity.z).magnitude;

            float speedOffset = 0.1f;
            float inputMagnitude = _playerInputChannel.AnalogMovement ? _playerInputChannel.Move.magnitude : 1f;

            // Outside a ±0.1 band around the target, speed eases toward it and is rounded to three
            // decimals. For example, going from 0 toward 2 at 60 fps uses a lerp factor of about
            // 0.167, which gives 0.333. Inside the band the speed snaps to the target.
            if (currentHorizontalSpeed < targetSpeed - speedOffset ||
                currentHorizontalSpeed > targetSpeed + speedOffset)
            {
                _speed = Mathf.Lerp(currentHorizontalSpeed, targetSpeed * inputMagnitude,
                    Time.deltaTime * SpeedChangeRate);
                _speed = Mathf.Round(_speed * 1000f) / 1000f;
            }
            else
            {
                _speed = targetSpeed;
            }

            // The blend eases toward the unscaled target speed and is zeroed below 0.01, so it
            // settles at exactly zero instead of only approaching it.
            _animationBlend = Mathf.Lerp(_animationBlend, targetSpeed, Time.deltaTime * SpeedChangeRate);
            if (_animationBlend < _threshold) _animationBlend = 0f;

            Vector2 movementValue = CalculateRotation();
            // The animator receives the move input relative to the facing, not the world-space
            // input.
            _animator.Direction = movementValue;
        }

        private Vector2 CalculateRotation()
        {
            // With no aim and no move input, the rotation is left alone and the animator gets
            // zero. Otherwise aim takes priority over move for facing, so the character can strafe
            // or back up while aiming.
            if (_playerInputChannel.Aim == Vector2.zero && _playerInputChannel.Move == Vector2.zero)
                return Vector2.zero;

            Vector2 directionVec2 = _playerInputChannel.Aim != Vector2.zero ? _playerInputChannel.Aim : _playerInputChannel.Move;
            Vector3 direction = new Vector3(directionVec2.x, default, directionVec2.y).normalized;
            _targetRotation = Mathf.Atan2(direction.x, direction.z) * Mathf.Rad2Deg;
            // SmoothDampAngle eases the yaw over roughly RotationSmoothTime and takes the shortest
            // way round, so going from 350° to 10° turns 20°, not 340°. _rotationVelocity carries
            // the turning speed between frames.
            float rotation = Mathf.SmoothDampAngle(transform.eulerAngles.y, _targetRotation, ref _rotationVelocity, RotationSmoothTime);
            transform.rotation = Quaternion.Euler(0f, rotation, 0f);

            // Aiming while standing still turns the body but sends no movement to the animator.
            if (_playerInputChannel.Move == Vector2.zero)
                return new Vector2(0f, 0f);

            // Measures the angle of the move input from the target yaw, which is written as the
            // vector (sin, cos); the smoothed yaw is not used. For example, facing +Z with move
            // (1, 0) gives -90° and returns (1, 0), a strafe right. Move (0, -1) gives 180° and
            // returns (0, -1), moving backwards.
            float playerRotation = Vector2.SignedAngle(
                new Vector2(Mathf.Sin(Mathf.Deg2Rad * _targetRotation), Mathf.Cos(Mathf.Deg2Rad * _targetRotation)),
                _playerInputChannel.Move);

            float rotatedY = Mathf.Cos(Mathf.Deg2Rad * playerRotation);
            return new Vector2(Mathf.Sin(Mathf.Deg2Rad * playerRotation) * -1f, rotatedY);
        }

        private void JumpAndGravity()
        {
            // On the ground the fall timer is refilled, so each time the character leaves the
            // ground it waits the full FallTimeout again.
            if (Grounded)
            {
                // reset the fall timeout timer
                _fallTimeoutDelta = FallTimeout;

                // update animator if using character
                if (_hasAnimator)
                {
                    _animator.IsFalling = false;
                }

                // stop our velocity dropping infinitely when grounded
                if (_verticalVelocity < 0.0f)
                {
                    // Only downward velocity is replaced here; an upward velocity is kept.
                    _verticalVelocity = -2f;
                }
            }
            else
            {
                // fall timeout
                if (_fallTimeoutDelta >= 0.0f)
                {
                    // If the character is airborne for less than FallTimeout, for example 0.15 s
                    // when stepping off a stair, the fall state is never entered.
                    _fallTimeoutDelta -= Time.deltaTime;
                }
                else
                {
                    _animator.IsFalling = true;
                }
            }

            // apply gravity over time if under terminal (multiply by delta time twice to linearly speed up over time)
            if (_verticalVelocity > -_terminalVelocity)
            {
                // Starting from the grounded -2, a Gravity of -15 reaches the -53 limit after (53
                // - 2) / 15 = 3.4 s of falling. The last step may go slightly below -53.
                _verticalVelocity += Gravity * Time.deltaTime;
            }

            _controller.Move(new Vector3(0.0f, _verticalVelocity, 0.0f) * Time.deltaTime);
        }

        private void OnDrawGizmosSelected()
        {
            Color transparentGreen = new Color(0.0f, 1.0f, 0.0f, 0.35f);
            Color transparentRed = new Color(1.0f, 0.0f, 0.0f, 0.35f);

            if (Grounded) Gizmos.color = transparentGreen;
            else Gizmos.color = transparentRed;

            // when selected, draw a gizmo in the position of, and matching radius of, the grounded collider
            Gizmos.DrawSphere(
                new Vector3(transform.position.x, transform.position.y - GroundedOffset, transform.position.z),
                GroundedRadius);
        }

        private void OnFootstep(AnimationEvent animationEvent)
        {
            // Only the dominant clip in an animation blend, with weight above 0.5, plays a sound,
            // so overlapping clips do not each trigger a step.
            if (animationEvent.animatorClipInfo.weight > 0.5f)
            {
                if (FootstepAudioClips.Length > 0)
                {
                    // The integer overload of Random.Range excludes its upper bound, so the index
                    // is always valid. An empty array plays nothing.
                    var index = UnityEngine.Random.Range(0, FootstepAudioClips.Length);
                    AudioSource.PlayClipAtPoint(FootstepAudioClips[index], transform.TransformPoint(_controller.center), FootstepAudioVolume);
                }
            }
        }

        private void OnLand(AnimationEvent animationEvent)
        {
            if (animationEvent.animatorClipInfo.weight > 0.5f)
            {
                AudioSource.PlayClipAtPoint(LandingAudioClip, transform.TransformPoint(_controller.center), FootstepAudioVolume);
            }
        }
    }
}
