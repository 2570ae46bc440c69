/*
 * Walks a patrol path one waypoint at a time, starting at index 0. The target is the position of
 * the waypoint at the current index, read live from its transform, so moving a waypoint moves the
 * target.
 */
using UnityEngine;

namespace NorraVan.Game.Gameplay.Level.Patrol
{
    public class FollowPathPatrol : PatrolDestination
    {
        private int _currentWaypointIndex;
        private PatrolPath _path;

        public FollowPathPatrol(PatrolPath patrolPath)
        {
            _path = patrolPath;
            _currentWaypointIndex = 0;
        }
        
        public override Vector3 GetCurrentTargetPosition => _path.Waypoints[_currentWaypointIndex].position;

        public override void MoveToNextWaypoint()
        {
            // On an open path the last waypoint is final and the index stays there; on a looped
            // path of 3 waypoints the index runs 0, 1, 2, 0.
            if (!_path.IsLooped && _currentWaypointIndex == _path.Waypoints.Count -1)
            {
                return;
            }
            
            if (_currentWaypointIndex < _path.Waypoints.Count-1)
            {
                _currentWaypointIndex++;
            }
            else
            {
                _currentWaypointIndex = 0;
            }
        }
    }
}
