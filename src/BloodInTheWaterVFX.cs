/*
 * Draws a line along a unit's path toward the player. Each frame the unit's move system computes a
 * path to the player's position, and the result is smoothed with Catmull-Rom and fed to the line
 * renderer. Setup links the two and destroys this object when the unit dies.
 */
using System.Collections.Generic;
using NorraVan.Game.AI;
using NorraVan.Game.Player;
using UnityEngine;

namespace NorraVan {
    public class BloodInTheWaterVFX : MonoBehaviour {
        private Transform _from;
        private Unit _to;

        [SerializeField]
        private LineRenderer _line;

        public void Setup(PlayerAvatar from, Unit to) {
            _from = from.transform;
            _to = to;

            to.Stats.OnDeath.AddListener(Dispose);
        }

        public void Dispose() {
            Destroy(gameObject);
        }

        private void Calculate() {
            _to.MoveSystem.CalculatePath(_from.position);
        }

        private void RenderLine() {
            if (_to.MoveSystem.CalculatedPath == null) {
                return;
            }

            Vector3[] smoothedPath = GenerateSmoothPath(_to.MoveSystem.CalculatedPath, 4);
            _line.positionCount = smoothedPath.Length;
            _line.SetPositions(smoothedPath);
        }

        private Vector3[] GenerateSmoothPath(List<Vector3> controlPoints, int pointsPerSegment) {
            var points = new List<Vector3>();
            for (var i = 0; i < controlPoints.Count - 1; i++) {
                // End segments repeat their own endpoint as the missing neighbour, so the curve
                // still passes through the first and last path points.
                var p0 = i == 0 ? controlPoints[i] : controlPoints[i - 1];
                var p1 = controlPoints[i];
                var p2 = controlPoints[i + 1];
                var p3 = i + 2 < controlPoints.Count ? controlPoints[i + 2] : controlPoints[i + 1];
                // j runs to pointsPerSegment inclusive, so each segment's end is repeated as the
                // next segment's start: 3 path points with 4 per segment give 10 positions.
                for (var j = 0; j <= pointsPerSegment; j++) {
                    var t = j / (float)pointsPerSegment;
                    var point = CatmullRom(p0, p1, p2, p3, t);
                    // Every point is lifted one unit above the path.
                    points.Add(new Vector3(point.x, point.y + 1, point.z));
                }
            }

            return points.ToArray();
        }

        private Vector3 CatmullRom(Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3, float t) {
            return 0.5f * ((2f * p1) + (-p0 + p2) * t + (2f * p0 - 5f * p1 + 4f * p2 - p3) * t * t +
                    (-p0 + 3f * p1 - 3f * p2 + p3) * t * t * t);
        }

        private void Update() {
            if (_to == null || _from == null) {
                return;
            }

            Calculate();
            RenderLine();
        }
    }
}
