using UnityEngine;

namespace Code.Utils {
    public static class VectorExtensions {
        /// <summary>
        /// Unit vector pointing from this position to the target; zero when they coincide.
        /// </summary>
        public static Vector3 Direction(this Vector3 from, Vector3 to) => (to - from).normalized;
    }
}
