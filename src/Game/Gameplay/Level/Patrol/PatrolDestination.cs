/*
 * Shared base for patrol targets; subclasses supply either a fixed destination or their own target
 * position.
 */
using UnityEngine;

namespace NorraVan.Game.Gameplay.Level.Patrol
{
    public abstract class PatrolDestination : IPatrolDestination
    {
        protected Vector3 _destination;

        public abstract void MoveToNextWaypoint();

        public virtual Vector3 GetCurrentTargetPosition => _destination;

        public bool IsDestinationReached(Vector3 currentPosition, float tolerance)
        {
            // With tolerance 0.5, a target 0.4 units away counts as reached, and one exactly 0.5
            // away also counts.
            return Vector3.Distance(GetCurrentTargetPosition, currentPosition) <= tolerance;
        }
    }
}
