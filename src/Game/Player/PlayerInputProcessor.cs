/*
 * Receives PlayerInput action messages and turns them into state and events on the player and UI
 * input channels. With keyboard and mouse, movement is click-to-move: a click or a held button
 * raycasts from the mouse onto ground and stores a destination. Update then writes a steering
 * direction into the channel's Move until the player is within one unit of it. The four ability
 * buttons feed ObservableValue flags, and Key objects ticked from Update turn these into tap, hold
 * and release events. The active action map follows the channel's context value.
 */
using Code.Utils;
using System.Linq;
using NorraVan.Game.Data;
using NorraVan.Game.Utils;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.InputSystem;

namespace NorraVan.Game.Player
{
    public class PlayerInputProcessor : MonoBehaviour
    {
        [SerializeField] private PlayerInput _playerInput;
        [SerializeField] private PlayerInputChannel _playerInputChannel;
        [SerializeField] private UIInputChannel _uiInputChannel;

        [Header("Mouse Cursor Settings")]
        public bool cursorLocked = true;

        /// <summary>
        /// Last pointer position in screen coordinates, used by every mouse raycast.
        /// </summary>
        private Vector2 _mousePosition = Vector2.zero;
        /// <summary>
        /// Vector3.zero means no destination, so a ground hit exactly at the world origin counts as
        /// none.
        /// </summary>
        private Vector3 _destinationPosition;
        private float _destinationReachedRange = 1;
        private bool _isMouseMovementActive;

        public bool IsMovementActive => IsMouseMovementActive || IsGamepadMovementActive;
        
        private ObservableValue<bool> _ability1Button = new();
        private ObservableValue<bool> _ability2Button = new();
        private ObservableValue<bool> _ability3Button = new();
        private ObservableValue<bool> _ability4Button = new();

        public Key Ability1;
        public Key Ability2;
        public Key Ability3;
        public Key Ability4;
        
        private RaycastHit[] _hits = new RaycastHit[10];

        [SerializeField]
        private Qualador.Library.ChannelSystem.Channels.VoidChannel _openAbilityManagementPopup;

        private void OnControlsChanged(PlayerInput input)
        {
            // Runs when PlayerInput switches control scheme. A scheme name other than the two
            // known ones throws in GetType.
            _playerInputChannel.ControlScheme.Value =
                ControlSchemeKeys.GetType(_playerInput.currentControlScheme);
        }
        
        private bool IsMouseMovementActive => _playerInputChannel.CurrentControlScheme == ControlScheme.KeyboardAndMouse &&
                                              _isMouseMovementActive;

        private bool IsGamepadMovementActive => _playerInputChannel.CurrentControlScheme == ControlScheme.Gamepad &&
                                                _playerInputChannel.Move != Vector2.zero;

        public void OnMousePosition(InputValue value)
        {
            _mousePosition = value.Get<Vector2>();
        }

        public void OnMove(InputValue value)
        {
            var moveValue = value.Get<Vector2>();

            // OnMoveStarted fires only on the change from no input to some input, not on every
            // change of direction.
            if (_playerInputChannel.Move == Vector2.zero && moveValue != Vector2.zero)
            {
                _playerInputChannel.OnMoveStarted.Invoke();
            }

            MoveInput(moveValue);
        }

        public void OnAim(InputValue value)
        {
            _playerInputChannel.Aim = value.Get<Vector2>();
        }

        public void OnOpenAbilityPanel(InputValue value)
        {
            _openAbilityManagementPopup.Raise();
        }

        public void OnUiControl(InputValue value)
        {
            _uiInputChannel.OnMove.Invoke(value.Get<Vector2>());
        }

        public void OnUiSelect(InputValue value)
        {
            _uiInputChannel.OnSelect.Invoke();
        }

        public void OnUiCancel(InputValue value)
        {
            _uiInputChannel.OnCancel.Invoke();
        }

        private void OnConfirm(KeyState state)
        {
            // Key reports short presses as Tap, so Released arrives only after a Hold. Confirm
            // therefore fires when a held ability button is let go.
            if (state == KeyState.Released)
                _playerInputChannel.OnPerformConfirm.Invoke();
        }

        public void OnDodge(InputValue value)
        {
            DodgeInput(value.isPressed);
        }

        public void OnBasicAttack(InputValue value)
        {
            if (_playerInputChannel.CurrentControlScheme == ControlScheme.KeyboardAndMouse)
            {
                // The rotate event runs before the attack event, so the player first faces the
                // clicked ground point. If the mouse is over no ground, facing is left to the
                // attack logic.
                GetRaycastHits(_mousePosition);

                if (TryFindTerrain(out var hit))
                {
                    _playerInputChannel.LastGroundClickPosition = hit.point;
                    _playerInputChannel.OnRotate.Invoke(transform.position.Direction(hit.point));
                }
            }
            
            _playerInputChannel.OnPerformAttack.Invoke();
        }

        private void Awake()
        {
            _destinationPosition = Vector3.zero;
            _playerInputChannel.LastGroundClickPosition = Vector3.zero;
            _playerInput.onControlsChanged += OnControlsChanged;
            _playerInputChannel.Context.OnValueChanged.AddListener(SetContext);
            // Each Key raises its matching skill event on the channel directly, and all four also
            // share the OnConfirm listener.
            Ability1 = new Key(_ability1Button, _playerInputChannel.OnUseFirstSkill);
            Ability2 = new Key(_ability2Button, _playerInputChannel.OnUseSecondSkill);
            Ability3 = new Key(_ability3Button, _playerInputChannel.OnUseThirdSkill);
            Ability4 = new Key(_ability4Button, _playerInputChannel.OnUseFourthSkill);
            Ability1.OnStateChanged.AddListener(OnConfirm);
            Ability2.OnStateChanged.AddListener(OnConfirm);
            Ability3.OnStateChanged.AddListener(OnConfirm);
            Ability4.OnStateChanged.AddListener(OnConfirm);
        }

        private void SetContext(PlayerInputChannel.InputContext context)
        {
            // Only these two contexts switch the action map; any other value leaves the current
            // map active.
            switch (context)
            {
                case PlayerInputChannel.InputContext.Player:
                    _playerInput.SwitchCurrentActionMap("Player");
                    break;
                case PlayerInputChannel.InputContext.UI:
                    _playerInput.SwitchCurrentActionMap("UI");
                    break;
            }
        }

        private void Update()
        {
            // Keys are ticked first so that holds are timed every frame. Mouse movement then
            // refreshes the destination before the code steers toward it.
            UpdateKeyStates();
            UpdateMouseMovement();

            // The else below pairs with the distance check. The destination is cleared and Move
            // zeroed only when a destination exists and the scheme is keyboard and mouse.
            if (_playerInputChannel.CurrentControlScheme == ControlScheme.KeyboardAndMouse &&
                _destinationPosition != Vector3.zero)
                if (Vector3.Distance(_destinationPosition, transform.position) > _destinationReachedRange)
                {
                    // For example, with the player at the origin and the destination at (3, 0, 4),
                    // the distance is 5, beyond the 1-unit range, so Move becomes (0.6, 0.8).
                    // Because the vector is normalized in 3D, any height difference shortens the
                    // x–z part.
                    var direction = (_destinationPosition - transform.position).normalized;
                    MoveInput(new(direction.x, direction.z));
                    return;
                }
                else
                {
                    _destinationPosition = Vector3.zero;
                    MoveInput(Vector2.zero);
                }
        }

        private void UpdateKeyStates()
        {
            Ability1.Update();
            Ability2.Update();
            Ability3.Update();
            Ability4.Update();
        }

        private void UpdateMouseMovement()
        {
            // Runs only while the interact button is held on keyboard and mouse, and moves the
            // destination to the ground point under the cursor every frame.
            if (!IsMouseMovementActive) return;
            
            GetRaycastHits(_mousePosition);

            if (!TryFindTerrain(out var hit)) return;

            _playerInputChannel.LastGroundClickPosition = hit.point;
            _destinationPosition = hit.point;
        }

        public void OnAttack1(InputValue value)
        {
            // Key compares this value against its own pressed state, so repeating the same value
            // changes nothing.
            _ability1Button.Value = value.isPressed;
        }

        public void OnAttack2(InputValue value)
        {
            _ability2Button.Value = value.isPressed;
        }

        public void OnAttack3(InputValue value)
        {
            _ability3Button.Value = value.isPressed;
        }

        public void OnAttack4(InputValue value)
        {
            _ability4Button.Value = value.isPressed;
        }

        public void OnInteractActive(InputValue value)
        {
            // Only stores the held state; UpdateMouseMovement acts on it each frame.
            _isMouseMovementActive = value.isPressed;
        }

        public void OnInteract(InputValue value)
        {
            // On keyboard and mouse, interact means click-to-move. On a gamepad it raises
            // OnPerformInteract instead.
            if (_playerInputChannel.CurrentControlScheme == ControlScheme.KeyboardAndMouse)
            {
                GetRaycastHits(_mousePosition);

                if (_playerInputChannel.IsAiming)
                {
                    TryFindTerrain(out _);
                    return;
                }

                if (TryFindTerrain(out var hit))
                {
                    // Raising OnMoveStarted here cancels any running attack in PlayerController,
                    // the same as starting keyboard or stick movement does.
                    _playerInputChannel.OnMoveStarted.Invoke();
                    _destinationPosition = hit.point;
                    _playerInputChannel.LastGroundClickPosition = hit.point;
                }
            }
            else
            {
                _playerInputChannel.OnPerformInteract.Invoke();
            }
        }

        private bool TryFindTerrain(out RaycastHit hit)
        {
            // The numbers passed to TryFindCollider are layer indices, compared against the layer
            // of each hit object.
            return TryFindCollider(out hit, 3);
        }

        private bool TryFindEnemy(out RaycastHit hit)
        {
            return TryFindCollider(out hit, 10);
        }

        private bool TryFindInteractable(out RaycastHit hit)
        {
            return TryFindCollider(out hit, 15);
        }

        /// <summary>
        /// Returns the first matching slot in buffer order, which need not be the nearest hit.
        /// </summary>
        private bool TryFindCollider(out RaycastHit hit, int layer)
        {
            try
            {
                // First throws InvalidOperationException when nothing matches, and that exception
                // becomes the false result. Empty slots, cleared before each query, are skipped.
                hit = _hits.First(h => h.collider != null &&
                                  h.collider.gameObject.layer == layer);
                return true;
            }
            catch (System.InvalidOperationException)
            {
                hit = default;
                return false;
            }
            
        }

        private void GetRaycastHits(Vector2 mousePosition)
        {
            System.Array.Clear(_hits, 0, _hits.Length);
            // Fills at most ten slots from a ray cast through the main camera at the cursor; any
            // further hits are dropped.
            Physics.RaycastNonAlloc(Camera.main.ScreenPointToRay(mousePosition), _hits);
        }

        public void MoveInput(Vector2 newMoveDirection)
        {
            // Mouse steering and keyboard or stick input all write this one value, so whichever
            // writes last in a frame wins.
            _playerInputChannel.Move = newMoveDirection;
        }

        public void DodgeInput(bool newDodgeState)
        {
            _playerInputChannel.Dodge = newDodgeState;

            // Only a press raises OnPerformDodge; a release just stores false.
            if (!_playerInputChannel.Dodge)
                return;

            _playerInputChannel.OnPerformDodge.Invoke();
        }

        private void OnApplicationFocus(bool hasFocus)
        {
        }

        private void SetCursorState(bool newState)
        {
            Cursor.lockState = newState ? CursorLockMode.Locked : CursorLockMode.None;
        }
    }
}
