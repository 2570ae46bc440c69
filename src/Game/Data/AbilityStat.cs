/*
 * Named, typed numeric ability stats; Unity saves AbilityStat.Type by integer value, so add
 * AbilityStatType members only at the end.
 */
using System;
using NorraVan.Game.Combat;

namespace NorraVan.Game.Data
{
    public enum AbilityStatType
    {
        Damage,
        DamageType,
        Interval,
        Duration,
        Area,
        Range,
        StatBuff,
        Effectiveness,
        Healing,
        PercentHealing,
        PercentDamage,
        Misc
    }

    [Serializable]
    public struct AbilityStat
    {
        public string Name;
        public AbilityStatType Type;
        public float Value;
    }
}
