/*
 * Heals the player for part of the damage dealt to any other unit, more for each bleed stack on
 * that unit. The rate is BaseHeal plus HealPerStack per stack, times the damage Amount.
 */
using NorraVan.Game.AI;
using NorraVan.Game.Combat.Effects.Bleed;
using NorraVan.Game.Data;
using UnityEngine;

namespace NorraVan.Game.Combat.Talents
{
    public class ThirstForBloodTalent : Talent
    {
        [SerializeField] private WorldState _worldState;
        [SerializeField] private AbilityStats _abilityStats;
        [SerializeField] private BleedEffectDefinition _bleedEffect;
        private float _healPerStack;
        private float _baseHeal;

        protected override void InitPower()
        {
            _baseHeal = _abilityStats.Get("BaseHeal");
            _healPerStack = _abilityStats.Get("HealPerStack");
        }

        public void OnDamageDealt(Damage damage)
        {
            if (damage.TargetUnit == _worldState.PlayerAvatar.Stats)
            {
                return;
            }

            int stacks = damage.TargetUnit.EffectsSystem.NumberOfStacks(_bleedEffect);
            // Example: BaseHeal 0.05, HealPerStack 0.02, 3 stacks and 100 damage heal 11.
            float healAmount = (_baseHeal + _healPerStack * stacks) * damage.Amount;

            _worldState.PlayerAvatar.Stats.Heal(new Heal
            {
                Amount = healAmount
            });
        }
    }
}
