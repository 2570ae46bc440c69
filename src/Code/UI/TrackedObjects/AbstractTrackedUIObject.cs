/*
 * Base for a UI marker that follows a world object on a canvas. SetTracked stores the item and
 * lets the subclass prepare, then Show picks the transform to follow and makes the marker visible.
 * Each LateUpdate projects that transform into the parent rect and moves the marker there,
 * snapping on the first frame and easing afterwards. Losing the followed transform or the tracked
 * item hides the marker and clears it for reuse.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Code.UI.TrackedObjects {
    public abstract class AbstractTrackedUIObject<T> : MonoBehaviour {
        public T Tracked { get; private set; }
        /// <summary>
        /// The pool treats a marker as free when this is false, so Hide resetting Tracked is what
        /// returns the marker to the pool.
        /// </summary>
        public bool IsAssigned => Tracked != null;
        public bool autoFaceCameraWorldSpace { get; set; }
        public float smoothSpeed = 0.5f;
        public Canvas Canvas { get; set; }
        public float Offset { get; set; }
        public Camera Cam { get; set; }
        public Transform currentTransformFollow { get; set; }
    
        protected Transform toFollow;
        public CanvasGroup canvasGroup;
        protected RectTransform rectTransform;

        private bool firstTime = false;

        private Vector3 initialPosition;
        private Quaternion initialRotation;

        protected abstract void UpdateTrackedObject();
        protected abstract void BeforeObjectShow(T track);

        protected abstract void BeforeObjectHide();
        protected abstract Transform GetTransformToTrack();

        private void Start() {
            rectTransform = transform as RectTransform;
        }

        private void Update() {
            if (!gameObject.activeSelf) {
                return;
            }

            // An active marker whose tracked item has been cleared is hidden here.
            if (!IsAssigned) {
                Hide();
                return;
            }
        }

        private void LateUpdate() {
            if (!IsAssigned) {
                return;
            }

            UpdatePosition();
            UpdateTrackedObject();
        }

        private void UpdatePosition() {
            Vector3 trackedObjectPos = TrackedObjectPosition();

            // On the first frame after Show, the start pose is stored and the marker jumps to the
            // target instead of lerping. A lost transform has no pose to store.
            if (firstTime && toFollow != null) {
                initialPosition = trackedObjectPos;
                initialRotation = toFollow.rotation;
            }
            
            if (Cam != null) {
                Vector2 canvasScreenPosition = Cam.WorldToScreenPoint(trackedObjectPos);
                // Offset shifts the point up in screen pixels before conversion; overlay canvases
                // need a null camera, and other canvases use their world camera.
                RectTransformUtility.ScreenPointToLocalPointInRectangle(transform.parent as RectTransform,
                    canvasScreenPosition + Vector2.up * Offset,
                    Canvas.renderMode == RenderMode.ScreenSpaceOverlay ? null : Canvas.worldCamera,
                    out var result);

                if (firstTime) {
                    rectTransform.anchoredPosition3D = result;
                }
                else {
                    // Lerps by smoothSpeed each frame: with 0.5 the marker closes half the
                    // remaining gap per frame, regardless of frame time.
                    rectTransform.anchoredPosition3D = SmoothPosition(rectTransform.anchoredPosition3D, result);
                }
            }
            else {
                //does not support smoothing
                rectTransform.anchoredPosition3D = (Canvas.transform as RectTransform).InverseTransformPoint(trackedObjectPos) + Vector3.up * Offset;
            }

            // Moving to the last sibling draws this marker above its siblings.
            transform.SetAsLastSibling();

            firstTime = false;
        }

        Vector3 SmoothPosition(Vector3 cur, Vector3 des) {
            return Vector3.Lerp(cur, des, smoothSpeed);
        }

        public void SetTracked(T track) {
            Tracked = track;
            BeforeObjectShow(track);
            Show();
        }

        public Vector3 TrackedObjectPosition() {
            if (toFollow == null) {
                // Hide clears Tracked and deactivates the marker, and the caller still uses the
                // zero vector for this frame.
                Hide();
                return Vector3.zero;
            }

            return toFollow.position;
        }

        public void Show() {
            // Show resets Offset to 120 each time, replacing any value set before.
            Offset = 120;
            toFollow = GetTransformToTrack();
            firstTime = true;
            gameObject.SetActive(true);
            canvasGroup.alpha = 1;
        }

        public void Hide() {
            BeforeObjectHide();
            gameObject.SetActive(false);
            Tracked = default;
            canvasGroup.alpha = 0;
        }
    }
}
