// Stand-in for A* Pathfinding Project (Pathfinding): AIPath walks straight to its destination, Seeker gives straight paths. Plain replacement so the game's code runs.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Pathfinding
{
    public class Path
    {
        public List<Vector3> vectorPath = new();
    }

    public delegate void OnPathDelegate(Path p);

    public class Seeker : MonoBehaviour
    {
        /// <summary>The path is the straight line start→end, handed to the callback at once.</summary>
        public Path StartPath(Vector3 start, Vector3 end, OnPathDelegate callback = null)
        {
            var path = new Path { vectorPath = { start, end } };
            callback?.Invoke(path);
            return path;
        }
    }

    /// <summary>
    /// Each frame walks on the ground plane straight toward destination at maxSpeed, facing where it
    /// goes, until within endReachedDistance; velocity is what it moved. No destination is set until
    /// one is given (positive infinity).
    /// </summary>
    public class AIPath : MonoBehaviour
    {
        public float maxSpeed = 1f;
        public float radius = 0.5f;
        public float endReachedDistance = 0.2f;
        public bool isStopped;
        public Vector3 destination = new(float.PositiveInfinity, float.PositiveInfinity, float.PositiveInfinity);

        public Vector3 velocity { get; private set; }

        /// <summary>Paths are straight lines here; a null path just halts this frame's step.</summary>
        public void SetPath(Path path, bool updateDestinationFromPath = true)
        {
            velocity = Vector3.zero;
        }

        private void OnEnable() => Engine.Ticked += Tick;

        private void OnDisable()
        {
            Engine.Ticked -= Tick;
            velocity = Vector3.zero;
        }

        private void Tick()
        {
            try
            {
                Vector3 position = transform.position;
                Vector3 offset = destination - position;
                offset.y = 0f;
                float distance = offset.magnitude;
                if (isStopped || float.IsInfinity(destination.x) || distance <= endReachedDistance || Time.deltaTime <= 0f)
                {
                    velocity = Vector3.zero;
                    return;
                }
                Vector3 step = offset / distance * Mathf.Min(maxSpeed * Time.deltaTime, distance - endReachedDistance);
                transform.position = position + step;
                transform.rotation = Quaternion.LookRotation(offset);
                velocity = step / Time.deltaTime;
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }
    }
}

namespace Pathfinding.Legacy
{
    internal static class LegacyPlaceholder
    {
    }
}
