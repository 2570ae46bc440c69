/*
 * Contract for a patrol route: current target position, a tolerance-based arrival check, and
 * advancing to the next waypoint.
 */
using UnityEngine;

namespace NorraVan.Game.Gameplay.Level.Patrol
{
    public interface IPatrolDestination
    {
        public Vector3 GetCurrentTargetPosition { get; }
        public bool IsDestinationReached(Vector3 currentPosition, float tolerance);
        public void MoveToNextWaypoint();
    }
}
