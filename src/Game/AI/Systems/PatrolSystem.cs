/*
 * Holds an optional patrol route and, each frame while the unit is alive, moves the route to its
 * next waypoint once the unit is within 1 unit of the current one. PatrolDestination reads the
 * route directly, so check HasPatrollingDestination first.
 */
using NorraVan.Game.Gameplay.Level.Patrol;
using NorraVan.Game.Utils;
using UnityEngine;

namespace NorraVan.Game.AI.Systems
{
    public class PatrolSystem : UnitSystem
    {
        private IPatrolDestination _patrolDestination;
        
        public bool HasPatrollingDestination => _hasPatrollingDestination;
        private bool _hasPatrollingDestination;
        public Vector3 PatrolDestination => _patrolDestination.GetCurrentTargetPosition;
        
        public override void Initialize() { }

        /// <summary>
        /// Replaces any current route and starts advancing it from the next Update.
        /// </summary>
        public void Patrol(IPatrolDestination patrol)
        {
            _patrolDestination = patrol;
            _hasPatrollingDestination = true;
        }

        public void StopPatrol()
        {
            _patrolDestination = null;
            _hasPatrollingDestination = false;
        }

        private void Update()
        {
            if (!_hasPatrollingDestination) return;
            if (_unit.IsDead) return;
            if (_patrolDestination.IsDestinationReached(_unit.Position, 1f))
            {
                _patrolDestination.MoveToNextWaypoint();
            }
        }
    }
}
