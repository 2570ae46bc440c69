/*
 * Position, rotation and owning unit used when spawning a projectile.
 */
using NorraVan.Game.AI;
using NorraVan.Game.Gameplay.VFX;
using UnityEngine;

namespace NorraVan.Game.Managers
{
    public struct ProjectileSpawnSettings
    {
        public Vector3 Position;
        public Quaternion Rotation;
        public Unit Owner;
    }
}
