/*
 * Describes one hit. A critical hit multiplies Value by CritDamage, and DamagePrevented is
 * subtracted afterwards. For example, Value 10 with CritDamage 1.5 and 3 prevented gives an Amount
 * of 12.
 */
using NorraVan.Game.Stats;
using UnityEngine;

namespace NorraVan.Game.Combat
{
    public struct Damage
    {
        public float Value;
        public float AdditionalDamage;
        public float DamagePrevented;
        public DamageType Type;
        public bool IgnoreArmor;
        public bool IgnorePipe;
        public Critical Critical;
        public string Origin;
        public UnitStats TargetUnit;
        public float TotalDamageWithoutPrevented => Critical.IsCritical ? Value * Critical.CritDamage : Value;
        public float Amount => TotalDamageWithoutPrevented - DamagePrevented;
        /// <summary>
        /// Reads TargetUnit, so TargetUnit has to be set before Target is used.
        /// </summary>
        public string Target => TargetUnit.DisplayName;
    }
}
