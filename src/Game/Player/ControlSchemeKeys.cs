/*
 * Converts between the ControlScheme enum and the control scheme name strings that PlayerInput
 * reports, in both directions. Any value or string outside the two known schemes throws
 * ArgumentOutOfRangeException.
 */
using System;
using NorraVan.Game.Data;
using UnityEngine.InputSystem;
using UnityEngine.Events;
using UnityEngine;

namespace NorraVan.Game.Player
{
    public static class ControlSchemeKeys
    {
        public const string KeyboardAndMouse = "KeyboardMouse";
        public const string Gamepad = "Gamepad";

        public static string GetKey(ControlScheme scheme)
        {
            switch (scheme)
            {
                case ControlScheme.KeyboardAndMouse:
                    return KeyboardAndMouse;
                case ControlScheme.Gamepad:
                    return Gamepad;
                default:
                    throw new ArgumentOutOfRangeException(nameof(scheme), scheme, null);
            }
        }
        
        /// <summary>
        /// Only exact, case-sensitive matches succeed, so a null or renamed scheme name falls to
        /// the discard arm and throws.
        /// </summary>
        public static ControlScheme GetType(string key)
        {
            return key switch
            {
                KeyboardAndMouse => ControlScheme.KeyboardAndMouse,
                Gamepad => ControlScheme.Gamepad,
                _ => throw new ArgumentOutOfRangeException()
            };
        }
    }
}
