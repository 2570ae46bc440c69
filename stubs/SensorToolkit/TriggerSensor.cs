// Stand-in for SensorToolkit: FOVCollider, and TriggerSensor listing the objects whose colliders overlap its trigger collider. Plain replacement so the game's code runs.
using System.Collections.Generic;
using UnityEngine;

namespace SensorToolkit
{
    /// <summary>The sensor's field-of-view collider shape; nothing in the game reads it.</summary>
    public class FOVCollider : MonoBehaviour
    {
    }

    public class TriggerSensor : MonoBehaviour
    {
        private readonly List<Collider> _colliders = new();
        private readonly List<GameObject> _detected = new();

        /// <summary>The objects of the overlapping colliders still alive, in order of detection.</summary>
        public List<GameObject> DetectedObjects
        {
            get
            {
                _colliders.RemoveAll(c => c == null);
                _detected.Clear();
                foreach (Collider collider in _colliders)
                    if (!_detected.Contains(collider.gameObject))
                        _detected.Add(collider.gameObject);
                return _detected;
            }
        }

        private void OnTriggerEnter(Collider other) => _colliders.Add(other);

        private void OnTriggerExit(Collider other) => _colliders.Remove(other);
    }
}
