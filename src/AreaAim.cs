/*
 * Area aim mode: shows a range circle and an area circle, and places the area circle toward the
 * targeted unit or along the stick direction. Aim stores range and area, pre-places the circle
 * with SmartAim and then sets the aiming flag, which triggers Show to size both indicators.
 * Confirming reads the area circle's world position.
 */
using WalldoffStudios.Indicators;
using NorraVan.Game.Data;
using NorraVan.Game.Player;
using NorraVan.Game.Utils;
using UnityEngine;

namespace NorraVan {
    public class AreaAim : Aim {
        [SerializeField]
        private TargetIndicator _rangeIndicator;

        [SerializeField]
        private IndicatorSettings _rangeIndicatorSettings;

        [SerializeField]
        private TargetIndicator _areaIndicator;

        [SerializeField]
        private IndicatorSettings _areaIndicatorSettings;

        [SerializeField]
        private PlayerInputChannel _playerInputChannel;

        [SerializeField]
        private DetachedFollowingObject _detached;

        private float _skillArea;
        private float _areaTargetingRange = 5;

        public void Aim(float range, float area) {
            // On first use the object is detached to follow only the parent's position, with
            // rotation reset, so the stick offsets below do not turn with the player.
            if (!_detached.IsAttached) {
                _detached.AttachTo(transform.parent);
                transform.localRotation = Quaternion.Euler(0, 0, 0);
            }

            _areaTargetingRange = range;
            _skillArea = area;

            var nearestTarget = SmartAim();

            _areaIndicator.transform.position = new Vector3(nearestTarget.Position.x, _areaIndicator.transform.position.y,
                    nearestTarget.Position.z);

            IsAiming.Value = true;
        }

        private void Update() {
            if (!IsAiming.Value) {
                return;
            }

            // Stick input below half deflection leaves the circle where it is.
            if (_playerInputChannel.Aim.magnitude < 0.5f) {
                return;
            }

            // The centre can move out to range minus area, keeping the whole circle inside range:
            // range 5, area 1.5, full right stick gives local (3.5, 0, 0).
            _areaIndicator.transform.localPosition = (_areaTargetingRange - _skillArea) *
                    new Vector3(_playerInputChannel.Aim.x, 0, _playerInputChannel.Aim.y);
        }

        public override AimData SmartAim() {
            if (_playerAvatar.TargetedUnit == null) {
                return new AimData { Position = _playerAvatar.Position };
            }

            var direction = (_playerAvatar.TargetedUnit.Position - _playerAvatar.Position).normalized;
            // The point is clamped to range: a unit 8 away with range 5 gives a point 5 along the
            // direction. With no target, SmartAim returns the player's own position.
            var distance = Mathf.Min(_playerAvatar.TargetedUnit.DistanceToPlayer, _areaTargetingRange);

            return new AimData { Position = _playerAvatar.Position + direction * distance };
        }

        protected override AimData PrepareData() {
            return new AimData {
                Position = _areaIndicator.transform.position,
            };
        }

        protected override void Show() {
            _rangeIndicatorSettings.SetRadialSize(_areaTargetingRange);
            _areaIndicatorSettings.SetRadialSize(_skillArea);

            _rangeIndicator.ToggleAim(true);
            _areaIndicator.ToggleAim(true);

            _areaIndicator.AnimateFillAmount();
        }

        protected override void Hide() {
            _rangeIndicator.ToggleAim(false);
            _areaIndicator.ToggleAim(false);
        }
    }
}
