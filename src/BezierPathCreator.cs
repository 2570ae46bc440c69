/*
 * Samples a quadratic Bézier arc between two points into a fixed number of positions. The control
 * point is raised above the start height at a chosen fraction along the straight line. Results are
 * kept in Path and drawn as gizmos.
 */
using UnityEngine;

namespace NorraVan {
    public class BezierPathCreator : MonoBehaviour {
        [SerializeField, Range(2, 25)]
        public int _numberOfPoints = 10;

        [SerializeField, Range(0f, 1f)]
        public float _controlPointDistance = 0.5f;

        [SerializeField, Range(0.5f, 3)]
        public float _controlPointHeight = 1f;

        private Vector3[] _positions;

        public Vector3[] Path => _positions;

        public void Calculate(Vector3 startPosition, Vector3 endPosition, BezierPathCreatorSettings settings) {
                    // The settings overwrite the serialized fields, so later calls without
                    // settings reuse them.
                    _numberOfPoints = settings.NumberOfPoints;
            _controlPointDistance = settings.ControlLerp;
            _controlPointHeight = settings.ControlHeight;
            
            Calculate(startPosition, endPosition);
        }
        public void Calculate(Vector3 startPosition, Vector3 endPosition) {
            var midPoint = Vector3.Lerp(startPosition, endPosition, _controlPointDistance);
            // Control height is relative to the start's y, not the midpoint's: start y 0, end y 4
            // and height 1 give control y 1.
            var controlPoint = new Vector3(midPoint.x, _controlPointHeight + startPosition.y, midPoint.z);

            _positions = new Vector3[_numberOfPoints];

            for (int i = 0; i < _numberOfPoints; i++) {
                // t runs from 0 to 1 inclusive, so the first and last samples equal the endpoints;
                // with 10 points the step is 1/9.
                float t = i / (float)(_numberOfPoints - 1);
                _positions[i] = CalculateQuadraticBezierPoint(t, startPosition, controlPoint, endPosition);
            }
        }

        private void OnDrawGizmos() {
            if (_positions == null) {
                return;
            }
            
            Gizmos.color = Color.red;
            for (int i = 0; i < _positions.Length - 1; i++) {
                Gizmos.DrawWireSphere(_positions[i], 0.1f);
                Gizmos.DrawLine(_positions[i], _positions[i + 1]);
            }
        }

        private Vector3 CalculateQuadraticBezierPoint(float t, Vector3 p0, Vector3 p1, Vector3 p2) {
            float u = 1 - t;
            float tt = t * t;
            return u * u * p0 + 2 * u * t * p1 + tt * p2;
        }
    }
}
