/*
 * Status indicator effect kinds, and VFX placement, lifetime, scale and whether it plays when
 * instantiated.
 */
using UnityEngine;

namespace NorraVan.Game.Managers
{
    public enum StatusIndicatorVFX
    {
        Burn,
        Conduit,
        Heal,
        Bleed,
        Stun
    }

    public struct VFXSettings
    {
        public Vector3 Position;
        public float TimeToLive;
        public Vector3 Scale;
        public bool PlayOnInstantiate;
    }
}
