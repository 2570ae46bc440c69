/*
 * xUnit tests that drive combat code on the stub engine: ability cooldowns and preparation in
 * CombatSystem, the ProtectionTask and CastedAbilityTask AI tasks, the wave manager's combat loop
 * sound event, and how long the earthquake area effect deals damage. Units and assets are put
 * together by hand, with their private fields filled by name through Set. Time moves forward with
 * Run, or with Frames, which also has Run call the combat system's Update. Each test first calls
 * Engine.Reset.
 */
using System.Collections.Generic;
using Animancer;
using FMODUnity;
using NodeCanvas.Framework;
using NorraVan.Game.AI;
using NorraVan.Game.AI.Systems;
using NorraVan.Game.AI.Tasks.Enemy;
using NorraVan.Game.AI.Tasks.Enemy.Tank;
using NorraVan.Game.Data;
using NorraVan.Game.Gameplay.Environment;
using NorraVan.Game.Gameplay.VFX;
using NorraVan.Game.Level;
using NorraVan.Game.Managers;
using NorraVan.Game.Stats;
using NorraVan.Host.Content;
using UnityEngine;
using Xunit;
using static NorraVan.Tests.TestKit;

namespace NorraVan.Tests
{
    /// <summary>The AI and abilities.</summary>
    public class CombatTests
    {
        /// <summary>
        /// Builds a SpecialAbility asset with the given name by filling its fields by name; initial
        /// and cooldown default to 0 s, and the clip is 0.5 s long.
        /// </summary>
        static SpecialAbility Ability(string name, float initial = 0f, float cooldown = 0f) =>
            Kit.Asset<SpecialAbility>(name).Set("_name", name).Set("_initialCooldown", initial)
                .Set("_cooldown", cooldown).Set("_clip", new AnimationClip(name, 0.5f));

        // A sleeping unit whose combat and animation systems are registered by hand; the rest of a
        // unit is not needed here. CombatSystem.Update is called by the test.
        static CombatSystem Enemy(params SpecialAbility[] abilities)
        {
            var go = Off("enemy");
            var unit = go.Add<Unit>().Set("_stats", go.Add<UnitStats>());
            var combat = go.Add<CombatSystem>().Set("_specialAbilities", Kit.List(abilities))
                .Set("_basicAttack", Kit.Asset<UnitBaseAttack>("hit").Set("_duration", 1f))
                .Set("_outlinable", go.Add<EPOOutline.Outlinable>());
            var animation = go.Add<AnimationSystem>().Set("_animancer", go.Add<AnimancerComponent>())
                .Set("_mixer", new LinearMixerTransitionAsset.UnShared());
            // Both systems get their references on the unit before Register runs on either of
            // them.
            unit.Set("_combatSystem", combat).Set("_animationSystem", animation);
            animation.Register(unit);
            combat.Register(unit);
            go.Add<AIAgent>().Set("_unit", unit);
            return combat;
        }

        // The running copy of a task on the enemy, as an FSM state would start it.
        static T Start<T>(T task, Component enemy) where T : ActionTask
        {
            // CloneFor is called by name with the enemy's GameObject and null. The clone, not the
            // task passed in, is returned, so EndAction on the result ends the running copy.
            var run = (T)task.Call("CloneFor", enemy.gameObject, null);
            run.Call("Execute");
            return run;
        }

        /// <summary>
        /// Advances the clock by the given seconds with Run, passing a callback that calls
        /// CombatSystem.Update by name.
        /// </summary>
        static void Frames(CombatSystem combat, float seconds) => Run(seconds, () => combat.Call("Update"));

        [Fact]
        public void AbilityCooldownUsesTheRegularCooldownAfterTheInitialOne()
        {
            // The stub engine keeps its clock, physics and scenes in static state, so every test
            // resets it first.
            Engine.Reset();
            var slam = Ability("Slam", initial: 1f, cooldown: 3f);
            var combat = Enemy(slam);
            Frames(combat, 1.1f);
            // 1.1 s has already cleared the 1 s initial cooldown. In each of the two rounds, 2 s
            // after a use is short of the 3 s cooldown, and 2 + 1.2 = 3.2 s passes it. If the 1 s
            // initial cooldown were reused, the ability would already be usable after 2 s.
            for (int use = 0; use < 2; use++)
            {
                Assert.True(combat.CanUse(slam));
                combat.Use(slam);
                combat.AbilityFinished(slam);
                Frames(combat, 2f);
                Assert.False(combat.CanUse(slam));
                Frames(combat, 1.2f);
            }
        }

        [Fact]
        public void AFinishedAbilityNoLongerCountsAsInPreparation()
        {
            Engine.Reset();
            var bolt = Ability("Bolt", cooldown: 1f);
            var slam = Ability("Slam");
            var combat = Enemy(bolt, slam);
            // A casted ability interrupted while its indicator was filling.
            combat.TogglePreparation(bolt);
            combat.AbilityFinished(bolt);
            // Slam has no cooldown and no time has run, so this expects finishing bolt to clear
            // its preparation instead of leaving it to block slam.
            Assert.True(combat.CanUse(slam));
        }

        [Fact]
        public void ProtectCanBeUsedAgainAfterItsCooldown()
        {
            Engine.Reset();
            var protect = Ability("Protect", cooldown: 2f);
            var combat = Enemy(protect);
            // The task runs on the enemy and is ended at once; 2.2 s of frames then passes the 2 s
            // cooldown with 0.2 s to spare.
            Start(new ProtectionTask(), combat).EndAction(true);
            Frames(combat, 2.2f);
            Assert.True(combat.CanUse(protect));
        }

        [Fact]
        public void AnotherDangerIndicatorOfTheUnitDoesNotFireACastedAbilityAgain()
        {
            Engine.Reset();
            var bolt = Ability("Bolt");
            var combat = Enemy(bolt);
            int used = 0;
            // Counts every OnSpecialAttackUsed event: the task's run should add one, and the extra
            // indicator event must add none.
            combat.OnSpecialAttackUsed.AddListener(_ => used++);
            Start(new CastedAbilityTask { SpecialAbility = bolt }, combat).EndAction(true);
            // What a DangerIndicator owned by the unit raises when it is done.
            combat.OnDangerIndicatorFinished.Invoke();
            Assert.Equal(1, used);
        }

        [Fact]
        public void AWaveStartsTheCombatLoop()
        {
            Engine.Reset();
            // Played is static and keeps the event paths from earlier tests, so it is cleared
            // before this test's assertion.
            RuntimeManager.Played.Clear();
            var world = World();
            Unit prefab;
            using (Engine.Assets())
            {
                var go = Off("gnoll");
                prefab = go.Add<Unit>().Set("_stats", go.Add<UnitStats>().Set("_levelScaling", Kit.Asset<LevelScaling>("levels")));
            }

            var spawner = Off("spawner");
            spawner.Add<SpawnerManager>().Set("_worldState", world);
            spawner.SetActive(true);
            var point = new GameObject("point");
            point.Add<SpawnPoint>().Set("_spaceDetection", point.Add<FreeSpaceDetection>());
            var manager = Off("waves");
            var waves = manager.Add<WaveManager>().Set("_worldState", world).Set("_unitPrefabs", Kit.List(prefab))
                .Set("_timeBetweenWaves", 0.1f).Set("_combatLoopEventReference", new EventReference { Path = "event:/Combat" });
            manager.SetActive(true);
            waves.Set("_spawnPoints", Kit.List(point.GetComponent<SpawnPoint>()));
            // One Step runs before InitializeSpawner, and Run(0.3f) then covers the 0.1 s between
            // waves three times over.
            Engine.Step();
            waves.InitializeSpawner();
            Run(0.3f);
            Assert.Contains("event:/Combat", RuntimeManager.Played);
        }

        [Fact]
        public void EarthquakeStopsDamagingWhenItsDurationEnds()
        {
            Engine.Reset();
            var world = World(Stats(100f));
            // Damage is 5 every 0.25 s for 1 s, so the first Run(1.2f) covers the whole duration.
            var stats = Kit.Asset<AbilityStats>("quake").Set("_duration", 1f).Set("_interval", 0.25f).Set("_damage", 5f);
            var go = Off("quake");
            var quake = go.Add<EarthquakeAreaEffect>().Set("_worldState", world)
                .Set("_talent", Kit.Asset<TalentDefinition>("Earthquake").Set("_stats", stats))
                .Set("_vfxObject", go.Add<VFXObject>().Set("_components", new List<VFXObjectComponent>()))
                .Set("_aftershockVfxObject", go.Add<VFXObject>().Set("_components", new List<VFXObjectComponent>()));
            go.SetActive(true);
            var target = Stats(100f);
            quake.AffectedUnits.Add(Off("gnoll").Add<Unit>().Set("_stats", target));
            quake.Play();
            Run(1.2f);
            // Health after 1.2 s must be below 100, and after one more second, well past the 1 s
            // duration, it must not have changed.
            var health = target.Health;
            Assert.True(health < 100f);
            Run(1f);
            Assert.Equal(health, target.Health);
        }
    }
}
