using UnityEngine;

namespace Code.Utils {
    public static class TransformExtensions {
        /// <summary>
        /// Destroys every child; as with Destroy, they are gone at the end of the frame.
        /// </summary>
        public static void Clear(this Transform transform) {
            for (int i = transform.childCount - 1; i >= 0; i--) {
                Object.Destroy(transform.GetChild(i).gameObject);
            }
        }
    }
}
