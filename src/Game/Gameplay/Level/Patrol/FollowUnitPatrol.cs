/*
 * Patrol target that tracks another unit. Each read of the target position recomputes an offset
 * point from the unit's transform, and it yields Vector3.zero once no unit is set.
 */
using NorraVan.Game.AI;
using NorraVan.Game.Data.Level;
using UnityEngine;

namespace NorraVan.Game.Gameplay.Level.Patrol
{
    public class FollowUnitPatrol : PatrolDestination
    {
        [SerializeField] private Unit _unit;

        private OffsetPosition _offset;

        private CalculateOffsetPosition _offsetPositionCalculator;
        public override Vector3 GetCurrentTargetPosition => _unit != null ? CalculateCurrentDestination : Vector3.zero;

        public FollowUnitPatrol(Unit unit, OffsetPosition offset)
        {
            _unit = unit;
            _offset = offset;
            _offsetPositionCalculator = new CalculateOffsetPosition();
        }

        private Vector3 CalculateCurrentDestination => _offsetPositionCalculator.CalculatePosition(_unit.transform, _offset);


        /// <summary>
        /// There are no waypoints to advance; the target moves with the followed unit instead.
        /// </summary>
        public override void MoveToNextWaypoint()
        {
        }
    }
}
