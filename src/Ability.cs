/*
 * Declares ability choice states and AimData, bundling an aim direction, world position and target
 * unit.
 */
using UnityEngine;
using UnityEngine.Events;

namespace NorraVan
{
    public enum AbilityChoiceState
    { 
        None,
        FreeToPick,
        Selected, 
        Disabled
    }

    public struct AimData
    {
        public Vector2 Direction;
        public Vector3 Position;
        public Game.AI.Unit Target;
    }
}
