/*
 * Identifies each unit stat, such as health, damage, ranges, speed, energy, crit, power and armor.
 */
using NorraVan.Game.Data;
using UnityEngine;

namespace NorraVan.Game.Stats
{
    public enum UnitStatType
    {
        MaxHealth,
        BaseDamage,
        AttackRange,
        VisionRange,
        Speed,
        MaxEnergy,
        CritChance,
        CritDamage,
        AbilityPower,
        PhysicalPower,
        Armor,
    }
}
