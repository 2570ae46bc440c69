/*
 * Finds a horizontal offset around this object where nothing on the free-spawn-space layer is
 * close. It samples random candidate offsets between _minRange and _maxRange and gathers nearby
 * colliders once per selection. Candidates inside or too near any of those colliders are marked,
 * and fresh samples are drawn while all are blocked. The settings overloads overwrite the
 * serialized fields, so later parameterless calls keep the last settings passed in.
 */
using System.Collections.Generic;
using System.Linq;
using Code.Utils;
using NorraVan.Game.Utils;
using UnityEngine;

namespace NorraVan
{
    public class FreeSpaceDetection : MonoBehaviour
    {
        [SerializeField, Range(0, 10)] private float _minRange = 2f;
        [SerializeField, Range(1, 10)] private float _maxRange = 5f;
        [SerializeField, Range(0, 5)] private float _requiredFreeSpace = 1f;
        [SerializeField, Range(1, 15)] private int _numberOfPositions = 10;
        
        private List<Vector3> _offsets = new();
        private List<Vector3> _colliding = new();
        
        /// <summary>
        /// A fixed buffer for the overlap query, so at most 20 colliders are considered per
        /// selection.
        /// </summary>
        private Collider[] _hits = new Collider[20];
        
        public Vector3 SelectedPosition { get; private set; }
        public Vector3 SelectedInWorldPosition => transform.position + SelectedPosition;
        public float MaxRange => _maxRange;

        private void CreateRandomPositions()
        {
            _offsets.Clear();

            while (_offsets.Count < _numberOfPositions)
            {
                var randomInsideUnitSphere = Random.insideUnitSphere;
                // Only x and z of a point in the unit sphere are used, keeping offsets in a flat
                // disc of radius _maxRange. With range 5, (0.3, 0.9, -0.5) becomes (1.5, 0, -2.5),
                // which is 2.92 from the center and passes a _minRange of 2.
                var position = new Vector3(randomInsideUnitSphere.x * _maxRange, 0, randomInsideUnitSphere.z * _maxRange);
                // The loop ends only once enough samples land beyond _minRange, so _minRange has
                // to stay below _maxRange.
                if (Vector3.Distance(transform.position + position, transform.position) > _minRange 
                    && !_offsets.Contains(position))
                {
                    _offsets.Add(position);
                }
            }
        }

        private void CheckCollisions()
        {
            _colliding.Clear();
            _offsets.ForEach(o =>
            {
                var pos = transform.position + o;
                // Null slots are skipped; the array is cleared before each query.
                if (_hits.Any(h => h && (h.bounds.Contains(pos) || CheckIfClosestPointCollide(h, pos))))
                {
                    _colliding.Add(o);
                }
            });
        }

        private bool CheckIfClosestPointCollide(Collider hit, Vector3 pos)
        {
            // ClosestPoint gives a usable result only for box, sphere, capsule and convex mesh
            // colliders. Any other collider makes the point count as blocked, with a log unless it
            // is on layer 6.
            switch (hit)
            {
                case BoxCollider:
                case SphereCollider:
                case CapsuleCollider:
                case MeshCollider meshCol when meshCol.convex:
                    return Vector3.Distance(pos, hit.ClosestPoint(pos)) < _requiredFreeSpace;
                default:
                {
                    if (hit.gameObject.layer == 6)
                    {
                        return true;
                    }

                    Debug.Log($"{hit.gameObject.name} is not a valid collider");
                    return true;
                }
            }
        }
        
        public List<Vector3> GetPositions(FreeSpaceDetectionSettings settings)
        {
            _minRange = settings.MinRange;
            _maxRange = settings.MaxRange;
            _numberOfPositions = settings.NumberOfPositions;
            _requiredFreeSpace = settings.RequiredSpace;
            CreateRandomPositions();
            // Returns the internal list itself, which the next sampling call clears and refills.
            return _offsets;
        }

        public Vector3 SelectNotCollidingPoint(FreeSpaceDetectionSettings settings)
        {
            _minRange = settings.MinRange;
            _maxRange = settings.MaxRange;
            _numberOfPositions = settings.NumberOfPositions;
            _requiredFreeSpace = settings.RequiredSpace;
            return SelectNotCollidingPoint();
        }
        
        public Vector3 SelectNotCollidingPoint()
        {
            System.Array.Clear(_hits, 0, _hits.Length);
            Physics.OverlapSphereNonAlloc(transform.position, _maxRange, _hits, Layers.FREE_SPAWN_SPACE);
            CreateRandomPositions();
            CheckCollisions();
            var tries = 0;
            // The first pass runs, plus up to six retries (tries 0 through 5). After that the loop
            // gives up with an error.
            while (_offsets.Count == _colliding.Count)
            {
                if (tries > 5)
                {
                    Debug.LogError($"Reached max number of tries");
                    break;
                }
                CreateRandomPositions();
                CheckCollisions();
                tries++;
            }
            
            // When every sample is blocked, Find returns Vector3.zero, so the selection falls back
            // to this object's own position.
            SelectedPosition = _offsets.Find(o => !_colliding.Contains(o));
            return SelectedPosition;
        }
    }
}
