/*
 * Pairs a spawn point with an optional patrol path; spawned leaders are sent along the path when
 * one is set.
 */
using NorraVan.Game.Gameplay.Level.Patrol;
using NorraVan.Game.Level;
using UnityEngine;

namespace NorraVan.Game.Data {
    public class WavePackSpawn : MonoBehaviour {
        [SerializeField] private SpawnPoint _spawnPoint;
        [SerializeField] private PatrolPath _patrolPath;

        public SpawnPoint SpawnPoint => _spawnPoint;
        public PatrolPath PatrolPath => _patrolPath;
        public bool HasPatrolPath => _patrolPath != null;
        
        /// <summary>
        /// Moves the spawn point onto the path's first waypoint; both references must be assigned.
        /// </summary>
        private void SetSpawnPointAtFirstWaypoint() {
            _spawnPoint.transform.position = _patrolPath.FirstWaypoint;
        }
    }
}
