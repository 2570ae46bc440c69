/*
 * Drives status effects directly through an EffectsSystem on a hand-built target, without loading
 * a scene, and checks the health, stack counts and indicators they leave. Each test resets the
 * Engine first, and all but the scales test also call Vfx before applying an effect. Definition
 * builds a stackable effect asset with its timing, damage and one named custom stat. Target builds
 * the unit the effect lands on, so a test only picks numbers and then lets time run.
 */
using System.Collections.Generic;
using NorraVan.Game.AI;
using NorraVan.Game.AI.Systems;
using NorraVan.Game.Combat;
using NorraVan.Game.Combat.Effects.Bleed;
using NorraVan.Game.Combat.Effects.Burn;
using NorraVan.Game.Combat.Effects.Conduit;
using NorraVan.Game.Combat.Effects.ObsidianScales;
using NorraVan.Game.Data;
using NorraVan.Game.Gameplay.VFX;
using NorraVan.Host.Content;
using UnityEngine;
using Xunit;
using static NorraVan.Tests.TestKit;

namespace NorraVan.Tests
{
    /// <summary>The status effects.</summary>
    public class EffectTests
    {
        /// <summary>
        /// Fills the serialized fields directly: _stackable true and _maxStacks 5 on the asset,
        /// plus an AbilityStats asset with duration, interval, damage and a custom stats list of
        /// exactly one AbilityStat, even when no stat name is passed.
        /// </summary>
        static T Definition<T>(float duration, float interval, float damage = 0f, string stat = "", float value = 0f)
            where T : EffectDefinition =>
            Kit.Asset<T>(typeof(T).Name).Set("_stackable", true).Set("_maxStacks", 5).Set("_abilityStats",
                Kit.Asset<AbilityStats>("stats").Set("_duration", duration).Set("_interval", interval).Set("_damage", damage)
                    .Set("_customStats", Kit.List(new AbilityStat { Name = stat, Value = value })));

        // A sleeping unit with live stats and a live EffectsSystem, as effects see their target.
        static Unit Target(out EffectsSystem effects, float power = 0f, float armor = 0f)
        {
            // Stats(100f, power) gives the 100 health the assertions count down from, e.g. 90
            // after 10 damage.
            var stats = Stats(100f, power);
            // Armor goes in as a base value so the Conduit test can see 50 armor take its share of
            // a hit.
            stats.Armor.UpdateBaseValue(armor);
            // The EffectsSystem sits on the stats' own GameObject and is handed back through out
            // so a test can apply and clear effects on it.
            effects = stats.gameObject.Add<EffectsSystem>();
            // The unit receives _stats and _effectsSystem by field, so it holds both before the
            // system registers it.
            var unit = Off("gnoll").Add<Unit>().Set("_stats", stats).Set("_effectsSystem", effects);
            effects.Register(unit);
            return unit;
        }

        [Fact]
        public void BurnIsScaledByTheOwnersPowerOnce()
        {
            Engine.Reset();
            Vfx();
            var target = Target(out var effects);
            // The owner passed here is a separate Stats with power 1, while the target's own power
            // stays 0, so only the owner's power can scale the tick.
            effects.Apply(Definition<BurnEffectDefinition>(10f, 1f, damage: 5f), Stats(100f, power: 1f));
            Run(1.1f);
            // With interval 1, a run of 1.1 covers the tick; ending at 90 of 100 means 10 was
            // taken, twice the definition's 5, which is what a single application of the owner's
            // power 1 is expected to give.
            Assert.Equal(90f, target.CurrentHealth, 3);
        }

        [Fact]
        public void AnExpiredBleedStackLeavesTheCountItReports()
        {
            Engine.Reset();
            Vfx();
            // IndividualTtl gives each stack its own lifetime, here a duration of 1 with ticks
            // every 0.25.
            var bleed = Definition<BleedEffectDefinition>(1f, 0.25f, stat: "HealthPercentPerStack", value: 0.1f)
                .Set("_stackType", StackType.IndividualTtl);
            Target(out var effects);
            var reported = new List<int>();
            // Every stack change is recorded in order, so the list shows both rises and falls.
            effects.OnStacksChanged.AddListener(s => reported.Add(s.Amount));
            var owner = Stats(100f);
            effects.Apply(bleed, owner);
            Run(0.5f);
            // This second stack starts at 0.5 and so lives until 1.5.
            effects.Apply(bleed, owner);
            Run(0.6f);
            // Trace: the apply at 0 reports 1, the apply at 0.5 reports 2, and by 1.1 the first
            // stack has passed its end at 1.0 and the count drops to 1, while the second stack
            // still has 0.4 left.
            Assert.Equal(new[] { 1, 2, 1 }, reported);

            // A stack added to an effect without a lifetime.
            var burn = Definition<BurnEffectDefinition>(1f, 0.25f).Set("_isInfinite", true);
            // With _isInfinite set the stacks have no end, so the count is read straight after the
            // two applies, with no run in between.
            effects.Apply(burn, owner);
            effects.Apply(burn, owner);
            Assert.Equal(2, effects.NumberOfStacks(burn));
        }

        [Fact]
        public void ConduitKeepsTheArmorPreventedPartOfStormDamage()
        {
            Engine.Reset();
            Vfx();
            var target = Target(out var effects, armor: 50f);
            var dealer = Stats(100f);
            // The dealer is both the owner of the effect and the one that then strikes with a
            // Storm-typed 10.
            effects.Apply(Definition<ConduitEffectDefinition>(10f, 1f, stat: "StormDamage", value: 0.5f), dealer);
            dealer.DealDamage(target, new Damage { Value = 10f, Type = DamageType.Storm });
            Run(0.1f);
            // 10 x 1.5 = 15, less the 5 that 50 armor prevented.
            Assert.Equal(90f, target.CurrentHealth, 3);
        }

        [Fact]
        public void ObsidianScalesGivesBackWhatItHeld()
        {
            Engine.Reset();
            var player = Target(out var effects, power: 1f);
            // The scales last 10 with an interval of 0.5 and a DamageBumpTime of 1; the target has
            // power 1, and this test sets up no Vfx.
            var scales = Definition<ObsidianScalesEffectDefinition>(10f, 0.5f, stat: "DamageBumpTime", value: 1f);
            effects.Apply(scales, player.Stats);
            Stats(100f).DealDamage(player, new Damage { Value = 10f });
            // A run of 3, well inside the scales' 10, is enough for the full 10 of the hit to
            // reach the health.
            Run(3f);
            Assert.Equal(90f, player.CurrentHealth, 3);
            // Once the scales are gone, damage lands at once.
            effects.Clear(scales);
            Run(0.1f);
            Stats(100f).DealDamage(player, new Damage { Value = 10f });
            Run(0.1f);
            Assert.Equal(80f, player.CurrentHealth, 3);
        }

        [Fact]
        public void ClearedBleedAndBurnTakeTheirIndicatorsAway()
        {
            Engine.Reset();
            Vfx();
            Target(out var effects);
            var bleed = Definition<BleedEffectDefinition>(10f, 1f, stat: "HealthPercentPerStack", value: 0.1f);
            var burn = Definition<BurnEffectDefinition>(10f, 1f);
            effects.Apply(bleed, Stats(100f));
            effects.Apply(burn, Stats(100f));
            // Each applied effect puts up one StatusIndicator, searched for across the whole
            // scene.
            Assert.Equal(2, Object.FindObjectsOfType<StatusIndicator>().Length);
            // As SanguineBurst clears the bleed it consumes.
            effects.Clear(bleed);
            effects.Clear(burn);
            Run(0.1f);
            Assert.Empty(Object.FindObjectsOfType<StatusIndicator>());
        }
    }
}
