/*
 * Enums for a unit's control status, basic attack and special ability phases, plus where a
 * knockback ends and whether it hit an obstacle.
 */
using UnityEngine;

namespace NorraVan.Game.AI.Systems
{
    public enum UnitStatus
    {
        None,
        Channeling,
        Knockback,
        Rooted,
        Stunned
    }

    public enum BasicAttackState
    { 
        None,
        Started,
        Prepared,
        Performed
    }

    public enum SpecialAbilityState
    {
        Ready,
        OnCooldown,
        Preparing,
        Channeling,
        Performing
    }

    public struct KnockbackDestination
    {
        public Vector3 Position;
        public bool HitObstacle;
    }
}
