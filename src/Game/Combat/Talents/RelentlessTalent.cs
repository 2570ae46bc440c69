/*
 * Each non-critical hit passed to IncreaseBuff adds the CritBuff stat to a flat modifier on the
 * player's critical chance, until ResetBuff sets it back to zero. Example: CritBuff 0.02 after
 * three such hits gives 0.06. Touch is called on the stat after each change.
 */
using Qualador.Library.Statistics;
using NorraVan.Game.AI;
using NorraVan.Game.Data;
using NorraVan.Game.Stats;
using UnityEngine;

namespace NorraVan.Game.Combat.Talents
{
    public class RelentlessTalent : Talent
    {
        [SerializeField] private WorldState _worldState;
        [SerializeField] private AbilityStats _abilityStats;
        private float _buff;
        private StatModifier _modifier;

        private UnitStat _stat => _worldState.PlayerAvatar.Stats.CritChance;

        protected override void InitPower()
        {
            _buff = _abilityStats.Get("CritBuff");
            _modifier = new StatModifier(StatModifierType.Flat, 0);
            _worldState.PlayerAvatar.Stats.CritChance.AddModifier(_modifier);
        }

        public void IncreaseBuff(Damage damage)
        {
            if (damage.Critical.IsCritical)
            {
                return;
            }

            _modifier.UpdateValue(_modifier.Value + _buff);
            _stat.Touch();
        }

        public void ResetBuff()
        {
            _modifier.UpdateValue(0);
            _stat.Touch();
        }
    }
}
