/*
 * Each time a bleed stack of the configured definition is applied, there is a DuplicateBleedChance
 * chance of adding one more stack to the same unit.
 */
using NorraVan.Game.AI;
using NorraVan.Game.Combat.Effects.Bleed;
using NorraVan.Game.Data;
using UnityEngine;

namespace NorraVan.Game.Combat.Talents
{
    public class RelentlessButcherTalent : Talent
    {
        [SerializeField]
        private WorldState _worldState;

        [SerializeField]
        private NorraVan.Game.Data.AbilityStats _abilityStats;

        [SerializeField]
        private BleedEffectDefinition _bleedEffect;

        private float _triggerChance;

        protected override void InitPower()
        {
            _triggerChance = _abilityStats.Get("DuplicateBleedChance");
        }

        public void StackApplied(NorraVan.Game.ChannelSystem.Types.UnitEffect unitEffect)
        {
            if (unitEffect.Effect != _bleedEffect)
            {
                return;
            }

            var r = UnityEngine.Random.value;

            // With a chance of 0.4, the extra stack is added when the roll falls below 0.4, which
            // is about two bleed applications in five.
            if (_triggerChance > r)
            {
                unitEffect.Unit.EffectsSystem.IncreaseStacks(_bleedEffect);
            }
        }
    }
}
