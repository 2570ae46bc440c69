/*
 * Raises the unit's armor with a percent modifier of ArmorBuff per stack. The modifier is applied
 * on creation, replaced on a tick when Stacks differs from the count it was built for, and removed
 * by OnEffectRemove. A new stack therefore takes hold at the next tick, not when it is added.
 */
using Qualador.Library.Statistics;
using NorraVan.Game.Data;
using NorraVan.Game.Stats;
using UnityEngine;

namespace NorraVan.Game.Combat.Effects.Protected
{
    public class ProtectedEffect : Effect
    {
        private ProtectedEffectDefinition _effectDefinition;
        private StatModifier _statModifier;
        private int _stacksCount = 0;

        protected override EffectData Data => _effectDefinition.Data;

        public ProtectedEffect(ProtectedEffectDefinition effectDefinition, IEffectApplicable unit, UnitStats owner) : base(unit,
            owner)
        {
            _effectDefinition = effectDefinition;
            Initialize();
        }

        protected override void OnEffectTick()
        {
            if (_stacksCount != Stacks)
            {
                _unit.Stats.Armor.RemoveModifier(_statModifier);
                ApplyNewProtectionBuff();
            }
        }

        protected override void OnEffectCreated()
        {
            ApplyNewProtectionBuff();
        }

        private void ApplyNewProtectionBuff()
        {
            _stacksCount = Stacks;
            // Example: ArmorBuff 0.1 with 3 stacks gives a 0.3 PercentMultiply modifier. With
            // IndividualTtl the first one is built for 0 stacks, since no stack timer exists yet
            // during creation.
            _statModifier = new StatModifier(StatModifierType.PercentMultiply, _effectDefinition.ArmorBuff * Stacks);
            _unit.Stats.Armor.AddModifier(_statModifier);
        }

        public override void OnEffectRemove()
        {
            _unit.Stats.Armor.RemoveModifier(_statModifier);
        }
    }
}
