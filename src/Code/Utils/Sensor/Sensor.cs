using UnityEngine;

namespace Code.Utils.Sensor {
    /// <summary>
    /// A range around an origin transform.
    /// </summary>
    public class Sensor {
        private readonly Transform _origin;
        private readonly float _range;

        public Sensor(Transform origin, float range) {
            _origin = origin;
            _range = range;
        }
    }
}
