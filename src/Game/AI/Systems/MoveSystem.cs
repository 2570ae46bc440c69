/*
 * Moves the unit with an AIPath agent and computes paths with a Seeker from the A* pathfinding
 * library. The agent's max speed follows the unit's Speed stat, and the agent stops on
 * immobilization or death and resumes when immobilization ends. CalculatePath asks the seeker for
 * a path, and CalculatedPath stays null until the first result arrives. SetDestination steers the
 * agent directly and does not use that stored path.
 */
using System.Collections.Generic;
using Pathfinding;
using UnityEngine;

namespace NorraVan.Game.AI.Systems
{
    public class MoveSystem : UnitSystem
    {

        [SerializeField] private AIPath _agent;
        [SerializeField] private Seeker _seeker;
        private Path _path;
        
        public List<Vector3> CalculatedPath => _path?.vectorPath;

        public float Velocity => _agent.velocity.magnitude;
        public float Radius => _agent.radius;

        public override void Initialize()
        {
            _agent.maxSpeed = _unit.Stats.Speed.Value;
            _unit.Stats.Speed.OnValueChange.AddListener(SetNewSpeed);

            _unit.StatusSystem.OnImmobilized.AddListener(DisableAgent);
            _unit.StatusSystem.OnImmobilizedEnd.AddListener(EnableAgent);
        
            _unit.Stats.OnDeath.AddListener(DisableAgent);
        }

        private void DisableAgent()
        {
            _agent.isStopped = true;
        }
        private void EnableAgent()
        {
            // The destination is reset to the current position first, so the agent does not resume
            // toward the target it had before it was stopped.
            _agent.destination = _unit.Position;
            _agent.isStopped = false;
        }
        
        public void CalculatePath(Vector3 position)
        {
            _seeker.StartPath(_unit.Position, position, OnPathComplete);
        }

        private void OnPathComplete(Path p)
        {
            // Called by the seeker when the path is ready, so CalculatedPath may lag behind the
            // last CalculatePath call.
            _path = p;
        }

        public void SetDestination(Vector3 destination)
        {
            _agent.destination = destination;
        }

        public void ClearDestination()
        {
            _agent.destination = _unit.Position;
            // Also drops the agent's current path, not only its destination.
            _agent.SetPath(null, true);
        }

        private void SetNewSpeed(float speed)
        {
            _agent.maxSpeed = speed;
        }
    }
}
