/*
 * Handles aiming at a unit. Aim stores the unit and turns aiming on, and PrepareData reports that
 * stored unit. SmartAim suggests the avatar's current target, or empty aim data when there is
 * none. Show and Hide do nothing, so this aim draws no indicator.
 */
using UnityEngine;
using UnityEngine.Serialization;
using NorraVan.Game.AI;
using NorraVan.Game.Data;

namespace NorraVan
{
    public class TargetAim : Aim
    {
        [SerializeField] private PlayerInputChannel _playerInputChannel;
        [SerializeField] private DetachedFollowingObject _detached;
        
        private Unit _unit;

        public void Aim(Unit unit)
        {
            _unit = unit;
            IsAiming.Value = true;
        }

        public override AimData SmartAim()
        {
            if (_playerAvatar.TargetedUnit == null)
            {
                return new AimData();
            }
            return new AimData { Target = _playerAvatar.TargetedUnit };
        }

        protected override AimData PrepareData()
        {
            return new AimData { Target = _unit };
        }
        
        protected override void Show()
        {

        }
        
        protected override void Hide()
        {

        }
    }
}
