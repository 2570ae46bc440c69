// Stand-in for UnityEngine.InputSystem (Unity Input System): PlayerInput sending action messages, and InputValue. Plain replacement so the game's code runs.
using System;

namespace UnityEngine.InputSystem
{
    /// <summary>
    /// The host feeds input through it: Send("Move", new Vector2(1, 0)) calls OnMove(InputValue) on the
    /// components of this object; SetControlScheme("Gamepad") raises onControlsChanged when the scheme changes.
    /// CurrentActionMap is the map last chosen with SwitchCurrentActionMap, for the host to pick which actions apply.
    /// </summary>
    public class PlayerInput : MonoBehaviour
    {
        public string currentControlScheme { get; private set; }
        public string CurrentActionMap { get; private set; }

        public event Action<PlayerInput> onControlsChanged;

        public void SwitchCurrentActionMap(string mapNameOrId) => CurrentActionMap = mapNameOrId;

        public void Send(string action, object value) => Engine.SendMessageToAll(gameObject, "On" + action, new InputValue(value));

        public void SetControlScheme(string scheme)
        {
            if (scheme == currentControlScheme)
                return;
            currentControlScheme = scheme;
            onControlsChanged?.Invoke(this);
        }
    }

    /// <summary>An action's value: a Vector2 for sticks and pointers, a bool or float for buttons (null when released).</summary>
    public class InputValue
    {
        readonly object _value;

        internal InputValue(object value) => _value = value;

        public T Get<T>() => _value is T v ? v : default;
        public bool isPressed => _value switch { null => false, bool b => b, float f => f >= 0.5f, _ => true };
        public override string ToString() => $"{_value}";
    }
}
