/*
 * Specializes the generic stat base for unit stat types and adds nothing else.
 */
using Qualador.Library.Statistics;

namespace NorraVan.Game.Stats
{
    [System.Serializable]
    public class UnitStat : Stat<UnitStatType>
    {
        public UnitStat(UnitStatType type, float initialValue = 0f) : base(type, initialValue) { }
    }
}
