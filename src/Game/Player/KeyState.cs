/*
 * Key input states: listening for a press, tap, hold and release.
 */
using NorraVan.Game.Data;
using NorraVan.Game.Gameplay.Level;
using NorraVan.Game.Indicator;
using UnityEngine;

namespace NorraVan.Game.Player
{
    public enum KeyState
    {
        PressListen,
        Tap,
        Hold,
        Released
    }
}
