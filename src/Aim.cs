/*
 * Base for aiming modes. A shared observable flag drives visibility: setting it true shows the
 * subclass's indicators, and setting it false hides them. Every change raises OnAim with this aim
 * before Show or Hide runs. GetAimData reads the subclass's data before clearing the flag, so the
 * aim ends as soon as it is consumed.
 */
using NorraVan.Game.Player;
using Code.Utils;
using UnityEngine;
using UnityEngine.Events;

namespace NorraVan {
    public abstract class Aim : MonoBehaviour {
        [SerializeField]
        protected PlayerAvatar _playerAvatar;

        public readonly UnityEvent<Aim> OnAim = new UnityEvent<Aim>();

        public bool Active => IsAiming.Value;
        protected readonly ObservableValue<bool> IsAiming = new ();

        private void Awake() {
            // Set before the listener is attached, so this initial false calls neither ToggleAim
            // nor Hide.
            IsAiming.Value = false;
            IsAiming.OnValueChanged.AddListener(ToggleAim);
        }

        private void ToggleAim(bool state) {
            OnAim.Invoke(this);
            if (state) {
                Show();
            }
            else {
                Hide();
            }
        }

        public void Cancel() {
            IsAiming.Value = false;
        }

        public AimData GetAimData() {
            var data = PrepareData();
            IsAiming.Value = false;
            return data;
        }

        public abstract AimData SmartAim();
        protected abstract AimData PrepareData();
        protected abstract void Show();
        protected abstract void Hide();
    }
}
