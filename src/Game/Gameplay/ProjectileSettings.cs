/*
 * Damage amount, damage type and speed for a projectile.
 */
using UnityEngine;

namespace NorraVan.Game.Gameplay
{
    public struct ProjectileSettings {
        public float Damage;
        public Combat.DamageType Type;
        public float Speed;
    }
}
