/*
 * Each call to Heal restores the Heal stat's share of the player's maximum health, read at that
 * moment; the damage argument is not read. Example: 500 max health and 0.2 heal 100.
 */
using Qualador.Library.Statistics;
using NorraVan.Game.AI;
using NorraVan.Game.Data;
using NorraVan.Game.Stats;
using UnityEngine;

namespace NorraVan.Game.Combat.Talents
{
    public class SecondWindTalent : Talent
    {
        [SerializeField] private WorldState _worldState;
        [SerializeField] private AbilityStats _abilityStats;
        private float _healPercentage;

        private UnitStat _stat => _worldState.PlayerAvatar.Stats.MaxHealth;
        private float _healAmount => _stat.Value * _healPercentage;

        protected override void InitPower()
        {
            _healPercentage = _abilityStats.Get("Heal");
        }

        public void Heal(Damage damage)
        {
            _player.Stats.Heal(new Heal { Amount = _healAmount });
        }
    }
}
