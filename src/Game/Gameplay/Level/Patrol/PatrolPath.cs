/*
 * Scene component holding an ordered list of waypoint transforms and a flag for whether patrols
 * wrap around at the end.
 */
using System.Collections.Generic;
using UnityEngine;

namespace NorraVan.Game.Gameplay.Level.Patrol
{
    public class PatrolPath : MonoBehaviour
    {
        [SerializeField] private List<Transform> _waypoints = new List<Transform>();
        [SerializeField] private bool _isLooped;

        /// <summary>
        /// Needs at least one waypoint; with an empty list, indexing here throws.
        /// </summary>
        public Vector3 FirstWaypoint => _waypoints[0].position;
        public List<Transform> Waypoints => _waypoints;
        public bool IsLooped => _isLooped;
    }
}
