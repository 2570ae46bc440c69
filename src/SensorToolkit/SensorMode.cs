/*
 * Whether a sensor detects individual colliders or rigid bodies.
 */
using UnityEngine;

namespace SensorToolkit
{
    public enum SensorMode { Colliders, RigidBodies }
}
