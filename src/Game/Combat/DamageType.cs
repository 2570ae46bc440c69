/*
 * Damage type enum and a critical-hit flag paired with crit damage.
 */
namespace NorraVan.Game.Combat
{
    public enum DamageType
    {
        Physical,
        Storm,
        Fire,
        Earth,
        Poison
    }

    public struct Critical
    {
        public bool IsCritical;
        public float CritDamage;
    }
}
