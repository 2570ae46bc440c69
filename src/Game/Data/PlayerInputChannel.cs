/*
 * Shared asset through which input code and gameplay exchange player input. Continuous values such
 * as movement and aim are written into public fields, and discrete actions are raised through
 * UnityEvents. The current input context and control scheme are held in observable values that
 * other code can follow.
 */
using NorraVan.Game.Player;
using UnityEngine;
using UnityEngine.Events;

namespace NorraVan.Game.Data
{
    [CreateAssetMenu(menuName = "Game/Data/PlayerInput")]
    public class PlayerInputChannel : ScriptableObject
    {
        public enum InputContext
        {
            Player,
            UI
        }

        [Header("Character Input Values")] 
        public Vector2 Move;
        public Vector2 Aim;
        public bool Dodge;
        public bool IsAiming;
        public readonly Code.Utils.ObservableValue<InputContext> Context = new();
        public readonly Code.Utils.ObservableValue<ControlScheme> ControlScheme = new();
        public Vector3 LastGroundClickPosition = Vector3.zero;

        /// <summary>
        /// Until a control scheme has been set, keyboard and mouse is reported.
        /// </summary>
        public ControlScheme CurrentControlScheme =>
            !ControlScheme.IsSet ? Player.ControlScheme.KeyboardAndMouse : ControlScheme.Value;

        public void SetContext(InputContext context)
        {
            Context.Value = context;
        }
        
        [Header("Player Input Events")] 
        public UnityEvent OnPerformInteract = new();
        public UnityEvent OnPerformAttack = new();
        public UnityEvent OnPerformDodge = new();
        public UnityEvent OnMoveStarted = new();
        public UnityEvent<Vector3> OnRotate = new();
        public UnityEvent OnPerformConfirm = new();
        /// <summary>
        /// Each skill slot has its own event, and every call passes a KeyState.
        /// </summary>
        public UnityEvent <KeyState> OnUseFirstSkill = new();
        public UnityEvent <KeyState> OnUseSecondSkill = new();
        public UnityEvent <KeyState> OnUseThirdSkill = new();
        public UnityEvent <KeyState> OnUseFourthSkill = new();
        
        /// <summary>
        /// When the AnalogMovement flag is set, movement is treated as analog input.
        /// </summary>
        [Header("Movement Settings")] public bool AnalogMovement;
    }
}
