/*
 * Applies the conduit effect to each unit the player critically hits, with the player's stats as
 * the source. The subscription is made once, in InitPower.
 */
using NorraVan.Game.Combat.Effects.Conduit;
using UnityEngine;

namespace NorraVan.Game.Combat.Talents
{
    public class ConduitTalent : Talent
    {
        [SerializeField]
        private ConduitEffectDefinition _conduit;

        [SerializeField]
        private NorraVan.Game.Data.AbilityStats _abilityStats;

        protected override void InitPower()
        {
            _player.Stats.OnCriticalHitDealt.AddListener(ApplyStatic);
        }

        private void ApplyStatic(NorraVan.Game.Stats.UnitStats unit)
        {
            unit.EffectsSystem.Apply(_conduit, _player.Stats);
        }
    }
}
