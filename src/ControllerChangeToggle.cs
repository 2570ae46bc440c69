/*
 * Shows the keybind icon sprite that matches the active control scheme. It syncs once at Start and
 * then follows each change raised by the input channel's control scheme value.
 */
using UnityEngine;
using NorraVan.Game.Data;
using NorraVan.Game.Player;
using UnityEngine.UI;

namespace NorraVan
{
    public class ControllerChangeToggle : MonoBehaviour
    {
        [SerializeField] private PlayerInputChannel _playerInputChannel;
        [SerializeField] private Image _keybindIcon;
       
        [SerializeField] private Sprite _keyboard;
        [SerializeField] private Sprite _ps4Gamepad;
        [SerializeField] private Sprite _ps5Gamepad;

        private void Start()
        {
            // Subscribing first means later scheme changes still update the icon. The direct call
            // that follows covers the scheme already active.
            _playerInputChannel.ControlScheme.OnValueChanged.AddListener(ToggleElements);
            ToggleElements(_playerInputChannel.CurrentControlScheme);
        }

        private void ToggleElements(ControlScheme controlScheme)
        {
            _keybindIcon.sprite = controlScheme switch
            {
                ControlScheme.KeyboardAndMouse => _keyboard,
                ControlScheme.Gamepad => _ps4Gamepad
            };
        }
    }
}
