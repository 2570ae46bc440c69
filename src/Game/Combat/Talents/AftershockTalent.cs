/*
 * Raises the aftershock-time channel with the ability's Duration when the player avatar lands a
 * critical hit and when SlamAttack is called. The slam position is not used. The critical-hit
 * listener is added once, in InitPower.
 */
using NorraVan.Game.AI;
using NorraVan.Game.Helpers;
using UnityEngine;

namespace NorraVan.Game.Combat.Talents
{
    public class AftershockTalent : Talent
    {
        [SerializeField]
        private WorldState _worldState;

        [SerializeField]
        private Qualador.Library.ChannelSystem.Channels.FloatChannel _onAddAftershockTime;

        [SerializeField]
        private NorraVan.Game.Data.AbilityStats _abilityStats;

        protected override void InitPower()
        {
            _worldState.PlayerAvatar.Stats.OnCriticalHitDealt.AddListener(CriticalHit);
        }

        public void SlamAttack(Vector3 position)
        {
            _onAddAftershockTime.Raise(_abilityStats.Duration);
        }

        private void CriticalHit(NorraVan.Game.Stats.UnitStats unit)
        {
            _onAddAftershockTime.Raise(_abilityStats.Duration);
        }
    }
}
