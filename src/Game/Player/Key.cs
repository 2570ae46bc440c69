/*
 * Turns a pressed or released boolean into tap and hold events. A press starts a listening phase
 * that Update times: a release within 0.3 s raises Tap, while a longer press raises Hold at 0.3 s
 * and then Released when let go. Events are raised on the UnityEvent passed to the constructor.
 */
using Code.Utils;
using UnityEngine;
using UnityEngine.Events;

namespace NorraVan.Game.Player
{
    public class Key
    {
        private float _timePressed;
        public bool IsPressed { get; private set; }
        public KeyState State { get; private set; } = KeyState.Released;
        public readonly UnityEvent<KeyState> OnStateChanged;


        public Key(ObservableValue<bool> isPressed, UnityEvent<KeyState> bindEvent)
        {
            isPressed.OnValueChanged.AddListener(Change);
            OnStateChanged = bindEvent;
        }

        /// <summary>
        /// Acts only on real edges, so a repeated true or false does nothing.
        /// </summary>
        private void Change(bool isPressed)
        {
            if (isPressed != IsPressed)
            {
                var newState = isPressed ? KeyState.PressListen : KeyState.Released;
                SetState(newState);
                IsPressed = isPressed;
            }
        }

        private void SetState(KeyState newState)
        {
            if (State == newState)
                return;

            if (newState == KeyState.PressListen)
            {
                State = newState;
                _timePressed = 0;
                return;
            }

            // A release straight from listening is reported as Tap, but State stores Released, so
            // State never holds Tap.
            if (State == KeyState.PressListen && newState == KeyState.Released)
            {
                State = newState;
                OnStateChanged.Invoke(KeyState.Tap);
                return;
            }

            State = newState;
            OnStateChanged.Invoke(State);
        }

        /// <summary>
        /// Must be called every frame; without it a press never reaches Hold.
        /// </summary>
        public void Update()
        {
            if (State != KeyState.PressListen)
                return;

            _timePressed += Time.deltaTime;

            if (_timePressed >= 0.3f)
            {
                SetState(KeyState.Hold);
            }
        }
    }
}
