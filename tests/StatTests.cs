using NorraVan.Game.Stats;
using Qualador.Library.Statistics;
using Xunit;

namespace NorraVan.Tests
{
    public class StatTests
    {
        [Fact]
        public void ModifiersAddAndMultiplyAsTalentsAndEffectsApplyThem()
        {
            // PlayerTalents: power starts at 0 and its Add modifier is replaced by the running total.
            var power = new UnitStat(UnitStatType.PhysicalPower);
            var scaling = new StatModifier(StatModifierType.Add, 0.5f);
            power.AddModifier(scaling);
            power.RemoveModifier(scaling);
            power.AddModifier(new StatModifier(StatModifierType.Add, scaling.Value + 0.3f));
            Assert.Equal(0.8f, power.Value, 5);

            // RelentlessTalent: a Flat modifier changed in place reaches listeners on Touch.
            var crit = new UnitStat(UnitStatType.CritChance, 0.1f);
            var buff = new StatModifier(StatModifierType.Flat, 0f);
            crit.AddModifier(buff);
            var raised = -1f;
            crit.OnValueChange.AddListener(v => raised = v);
            buff.UpdateValue(0.05f);
            crit.Touch();
            Assert.Equal(0.15f, raised, 5);

            // ProtectedEffect: ArmorBuff 0.1 x 3 stacks is a 0.3 PercentMultiply, so 40 armor gives 52.
            var armor = new UnitStat(UnitStatType.Armor, 40f);
            var protection = new StatModifier(StatModifierType.PercentMultiply, 0.1f * 3);
            armor.AddModifier(protection);
            Assert.Equal(52f, armor.Value, 3);
            armor.RemoveModifier(protection);
            Assert.Equal(40f, armor.Value, 3);
        }
    }
}
