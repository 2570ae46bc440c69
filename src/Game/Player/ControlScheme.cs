/*
 * Input scheme: keyboard and mouse, or gamepad.
 */
namespace NorraVan.Game.Player
{
    public enum ControlScheme
    {
        KeyboardAndMouse,
        Gamepad
    }
}
