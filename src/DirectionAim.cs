/*
 * Handles directional aiming for the player. Aim takes a starting direction from SmartAim and
 * points a line indicator toward the locked target or the avatar's facing; while aiming is on,
 * Update lets the aim stick steer it. The latest direction is kept in _lastDirection, which
 * PrepareData hands on as the aim result. Show sizes the indicator from _range, the value stored
 * by the last Aim call (5 before any call).
 */
using UnityEngine;
using WalldoffStudios.Indicators;
using NorraVan.Game.Data;

namespace NorraVan
{
    public class DirectionAim : Aim
    {
        [SerializeField] private LineIndicator _lineIndicator;
        [SerializeField] private IndicatorSettings _lineIndicatorSettings;
        [SerializeField] private PlayerInputChannel _playerInputChannel;
        [SerializeField] private DetachedFollowingObject _detached;
        
        private float _range = 5f;
        private Vector2 _lastDirection = Vector2.zero;

        public void Aim(float range)
        {
            // It attaches only when detached, so repeated Aim calls leave the existing attachment
            // and rotation alone.
            if (!_detached.IsAttached)
            {
                _detached.AttachTo(transform.parent);
                transform.localRotation = Quaternion.Euler(0, 0, 0);
            }

            _range = range;
            var aim = SmartAim();
            _lastDirection = aim.Direction;
            // 2D directions map to the ground plane as (x, 0, y), so the indicator looks at a
            // point level with this object.
            _lineIndicator.transform.LookAt(transform.position +
                                            new Vector3(aim.Direction.x, 0, aim.Direction.y));
            IsAiming.Value = true;
        }

        private void Update()
        {
            if (!IsAiming.Value)
            {
                return;
            }

            // Stick input shorter than 0.2 counts as a dead zone. The previous direction, from
            // SmartAim or earlier input, stays in place.
            if (_playerInputChannel.Aim.magnitude < 0.2f)
            {
                return;
            }

            _lastDirection = _playerInputChannel.Aim;
            _lineIndicator.transform.LookAt(transform.position +
                                            new Vector3(_playerInputChannel.Aim.x, 0,
                                                _playerInputChannel.Aim.y));
        }

        public override AimData SmartAim()
        {
            if (_playerAvatar.TargetedUnit == null)
            {
                // With no target, uses the avatar's forward flattened to (x, z).
                return new AimData { Direction = new Vector2(_playerAvatar.transform.forward.x, _playerAvatar.transform.forward.z) };
            }

            // Normalizing before flattening drops the height part, so the 2D result shrinks when
            // the target sits higher or lower. A gap of (3, 5, 4) gives about (0.42, 0.57); LookAt
            // only depends on its direction.
            var direction = (_playerAvatar.TargetedUnit.Position - _playerAvatar.Position).normalized;
            return new AimData { Direction = new Vector2(direction.x, direction.z) };
        }

        protected override AimData PrepareData()
        {
            return new AimData { Direction = _lastDirection };
        }

        protected override void Show()
        {
            _lineIndicatorSettings.SetRange(_range);
            _lineIndicator.ToggleAim(true);
            _lineIndicator.AnimateFillAmount();
        }

        protected override void Hide()
        {
            _lineIndicator.ToggleAim(false);
        }
    }
}
