/*
 * Gives one of eight points around a unit, built from its forward and right axes at length 1 each,
 * so diagonal points lie about 1.41 away rather than 1.
 */
using UnityEngine;

namespace NorraVan {
    public class CalculateOffsetPosition {
        public Vector3 CalculatePosition(Transform followedUnit, OffsetPosition offset) {
            var radius = 1;
            var forward = followedUnit.forward;
            var right = followedUnit.right;

            // An unknown offset returns the unit's own position; FrontRight for a unit at (2,0,2)
            // facing world +z gives (3,0,3).
            Vector3 offsetDirection = offset switch {
                OffsetPosition.Front => forward * radius,
                OffsetPosition.FrontRight => forward * radius + right * radius,
                OffsetPosition.Right => right * radius,
                OffsetPosition.BehindRight => -forward * radius + right * radius,
                OffsetPosition.Behind => -forward * radius,
                OffsetPosition.BehindLeft => -forward * radius - right * radius,
                OffsetPosition.Left => -right * radius,
                OffsetPosition.FrontLeft => forward * radius - right * radius,
                _ => Vector3.zero
            };

            return offsetDirection + followedUnit.position;
        }
    }
}
