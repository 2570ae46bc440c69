/*
 * Plays the invasion level through a Session and checks its waves, the enemies' states, abilities
 * and drops, the wave manager's reinforcements and talent scaling. Enter boots a session with an
 * optional talent loadout, loads the level, arms the player and records every hit the player takes
 * in _hits, which tests search by Origin and Type. Kill strips protection and deals 9999 damage,
 * so a test can thin a wave down to one enemy or move on to the next wave. Put places a unit or
 * the player on the ground plane. Units are looked up fresh through Alive each time, so dead and
 * destroyed ones drop out.
 */
using System.Collections.Generic;
using System.Linq;
using NodeCanvas.StateMachines;
using NorraVan.Game.AI;
using NorraVan.Game.Combat;
using NorraVan.Game.Gameplay;
using NorraVan.Game.Indicator;
using NorraVan.Game.Level;
using NorraVan.Game.Level.Interactable;
using NorraVan.Game.Managers;
using NorraVan.Game.Player;
using NorraVan.Game.Utils;
using NorraVan.Host;
using NorraVan.Host.Content;
using TMPro;
using UnityEngine;
using Xunit;

namespace NorraVan.Tests
{
    /// <summary>The invasion: waves, the enemies' AI and abilities, drops, reinforcements, scaling.</summary>
    public class InvasionTests
    {
        private static PlayerAvatar Player => Assets.WorldState.PlayerAvatar;
        /// <summary>
        /// Rebuilt on each read: the u check uses Unity's object test to drop destroyed units, and
        /// IsDead drops the dying.
        /// </summary>
        private static List<Unit> Alive => Assets.WorldState.Units.Where(u => u && !u.IsDead).ToList();
        /// <summary>
        /// Matches by name prefix because spawned names carry a suffix such as (Clone); First
        /// throws if none is alive.
        /// </summary>
        private static Unit Find(string name) => Alive.First(u => u.name.StartsWith(name));
        /// <summary>
        /// The name of the state the unit's NodeCanvas FSM is in, such as Patrol, Chase, Attack,
        /// KnockBack, Stunned or Die.
        /// </summary>
        private static string State(Unit unit) => unit.GetComponent<FSMOwner>().CurrentStateName;
        /// <summary>
        /// The status text on the unit's health bar, such as PROTECTED or INTERRUPTED.
        /// </summary>
        private static string Status(Unit unit) => ((TMP_Text)unit.HealthBarSystem.HealthBar.Get("_statusText")).text;

        // The hits the player takes: who dealt them and of what type.
        private readonly List<Damage> _hits = new List<Damage>();

        /// <summary>Boots, loads the invasion as its passage would and hands the player the sword.</summary>
        private Session Enter(params string[] loadout)
        {
            var session = new Session(1, loadout);
            Singleton<SceneLoadManager>.Instance.Load(Assets.InvasionLevel);
            // Waits 3 for the level to load before the player and its stats are touched.
            session.Wait(3);
            Player.SetWeapon(Assets.Sword);
            // The listener keeps each hit and returns it unchanged; because it is hooked after the
            // wait, it records only hits taken from here on.
            Player.Stats.BeforeDamageDealt.AddListener(d => { _hits.Add(d); return d; });
            return session;
        }

        /// <summary>Kills the units outright (a tank's shield is taken off first).</summary>
        private static void Kill(IEnumerable<Unit> units)
        {
            // Materialised once so both loops below act on the same units, whatever query was
            // passed in.
            units = units.ToList();
            // Protection is cleared before any damage, with an engine step in between, so shielded
            // units also take the 9999.
            foreach (var unit in units) unit.EffectsSystem.Clear(Assets.Protection);
            Engine.Step();
            // 9999 is far above the 120 to 150 health these enemies show.
            foreach (var unit in units) Player.Stats.DealDamage(unit, 9999);
            // Runs 0.5 so deaths and wave progress are processed before the next look.
            TestKit.Run(0.5f);
        }

        /// <summary>
        /// y is forced to 0, the ground plane the units move on.
        /// </summary>
        private static void Put(Component thing, float x, float z) => thing.transform.position = new Vector3(x, 0, z);

        [Fact]
        public void EnteringStartsTheQuestAndWavesAndTheRewardUnlocksThePassages()
        {
            var session = Enter();
            var screen = session.Run("look");
            Assert.Contains("Encounter/Started/Text: Invasion of Auglen", screen);
            Assert.Contains("event:/Music/CombatLoop", screen);
            Assert.Contains("quest Invasion of Auglen - Defend Auglen: 0/3", screen);
            var leader = Find("Gnoll Toughskull");
            var start = leader.Position;
            session.Wait(2);
            // Within 2 the leader must be patrolling and have moved more than 3 from its start,
            // with every alive unit keeping within 2 of it.
            Assert.True(State(leader) == "Patrol" && Vector3.Distance(start, leader.Position) > 3);
            Assert.All(Alive, u => Assert.True(u.DistanceToPosition(leader.Position) < 2));

            // Each Kill(Alive) clears one wave: after the first the HUD reads Wave 2/3, and after
            // the third the encounter completes.
            Kill(Alive);
            Assert.Contains("Progress/Text: Wave 2/3", screen = session.Run("look"));
            Assert.Contains("Defend Auglen: 1/3", screen);
            Kill(Alive);
            Kill(Alive);
            screen = session.Run("look");
            Assert.Contains("Completed/Text: Invasion of Auglen", screen);
            // The passages stay blocked until the reward power-up at (0, 2) is taken.
            Assert.Contains("passage Cave Passage: Blocked", screen);
            Assert.Contains("passage Mountain Passage: Blocked", screen);
            Assert.Contains("pickup Reward Power-Up", screen);
            session.Run("click 0 2");
            Assert.Contains("passage Mountain Passage: Available", session.Run("wait 8"));
        }

        [Fact]
        public void AToughskullChasesTelegraphsAndHitsInItsDamageWindow()
        {
            var session = Enter();
            var gnoll = Find("Gnoll Toughskull");
            // Leaves the Toughskull alone, so every hit in _hits comes from it.
            Kill(Alive.Where(u => u != gnoll));
            var states = new HashSet<string>();
            var telegraphed = false;
            var tell = (UnityEngine.UI.Image)gnoll.GetComponentInChildren<AttackIndicator>().Get("_indicatorEffect");
            var outline = ((EPOOutline.Outlinable)gnoll.CombatSystem.Get("_outlinable")).OutlineParameters;
            // Counts a telegraph only if, when the attack is prepared, no hit has landed yet, the
            // outline is red and the indicator image is shown; |= keeps it true once seen.
            gnoll.OnAttackPrepared.AddListener(() => telegraphed |= _hits.Count == 0 && outline.Color.Equals(Color.red) && tell.gameObject.activeSelf);
            session.Run("move 0 1");
            // Walks toward the enemies for 12 while sampling the gnoll's state at each step.
            TestKit.Run(12, () => states.Add(State(gnoll)));
            Assert.Superset(new HashSet<string> { "Patrol", "Chase", "Attack" }, states);
            Assert.True(telegraphed);
            Assert.Contains(_hits, h => h.Origin == "Gnoll Toughskull");
            var screen = session.Run("look");
            // The HUD health must match the player's stats and be below 200, while the gnoll still
            // shows 120/120 because nothing struck it.
            Assert.Contains($"UI/HUD/Health: {Player.Stats.Health:0}/200", screen);
            Assert.True(Player.Stats.Health < 200);
            Assert.Contains("unit Gnoll Toughskull(Clone): ", screen);
            Assert.Contains("health 120/120 | bar 120", screen);
        }

        [Fact]
        public void AShamansBasicAttackIsAProjectile()
        {
            Enter();
            // Takes the second alive unit as the shaman; the player is then put 7 south of it.
            var shaman = Alive[1];
            Kill(Alive.Where(u => u != shaman));
            Put(Player, shaman.Position.x, shaman.Position.z - 7);
            var bolts = 0;
            // Keeps the largest number of Shaman Bolt projectiles seen at once during the 8.
            TestKit.Run(8, () => bolts = System.Math.Max(bolts, Object.FindObjectsOfType<Projectile>().Count(p => p.name.StartsWith("Shaman Bolt"))));
            Assert.True(bolts > 0);
            // A bolt's hit arrives as Physical damage from the shaman.
            Assert.Contains(_hits, h => h.Origin == "Gnoll Shaman" && h.Type == DamageType.Physical);
        }

        [Fact]
        public void TanksShieldANearbyAllyThatIsNoTankAgainAfterTheirCooldown()
        {
            var session = Enter();
            var tank = Find("Gnoll Toughskull");
            Put(Player, 0, 3);
            // shields counts the times the number of protected units rose; shielded holds the
            // previous step's number.
            int shields = 0, shielded = 0;
            TestKit.Run(15, () =>
            {
                // A unit counts as protected only when it has the effect, is invulnerable and its
                // bar reads PROTECTED.
                var now = Alive.Count(u => u.EffectsSystem.Has(Assets.Protection) && u.Stats.IsInvulnerable && Status(u) == "PROTECTED");
                if (now > shielded) shields++;
                shielded = now;
                // Checked at every step, so the tank never shields itself at any point.
                Assert.False(tank.EffectsSystem.Has(Assets.Protection));
            });
            // At least two rises within 15 means a second shield was given after the first.
            Assert.True(shields >= 2);

            // Killing this wave brings the next one, where the shaman is shielded once the player
            // has stood at (8, 0) for 5.
            Kill(Alive);
            Put(Player, 8, 0);
            session.Wait(5);
            Assert.True(Find("Gnoll Shaman").EffectsSystem.Has(Assets.Protection));
        }

        [Fact]
        public void AcidRainFallsOnItsIndicatorsHurtsThePlayerThereAndAnInterruptStopsIt()
        {
            Enter();
            var shaman = Alive[1];
            Kill(Alive.Where(u => u != shaman));
            // The player starts 6 south of the lone shaman.
            Put(Player, shaman.Position.x, shaman.Position.z - 6);
            var seen = new HashSet<DangerIndicator>();
            var atInterrupt = 0;
            TestKit.Run(8, () =>
            {
                // Indicators are gathered into a set, so ones already removed still count.
                seen.UnionWith(Object.FindObjectsOfType<DangerIndicator>());
                var hurt = _hits.Any(h => h.Origin == "Gnoll Shaman" && h.Type == DamageType.Poison);
                // Until the shaman's poison lands, the player is moved onto an indicator from the
                // set to stand under the rain.
                if (!hurt && seen.Count > 0) Put(Player, seen.Last().transform.position.x, seen.Last().transform.position.z);
                // The interrupt happens once, at the first step after a hit while the shaman is
                // still in AcidRain.
                if (!hurt || atInterrupt > 0 || State(shaman) != "AcidRain") return;
                atInterrupt = seen.Count;
                // A knockback of 3 is the interrupt.
                shaman.StatusSystem.Knockback(3);
            });
            // Between 1 and 5 indicators had appeared when it was interrupted, none appeared
            // afterwards, and the bar shows INTERRUPTED.
            Assert.InRange(atInterrupt, 1, 5);
            Assert.Equal(atInterrupt, seen.Count);
            Assert.Equal("INTERRUPTED", Status(shaman));
        }

        [Fact]
        public void AVineShootsFireballsAndSummonsTentaclesUpToItsCapThatWhip()
        {
            Enter();
            // Clears the first wave; the vine is in the next one.
            Kill(Alive);
            var vine = Find("Devilish Vine");
            Kill(Alive.Where(u => u != vine));
            // The player stands 4 east and 5 south of the vine, in reach of its fireballs.
            Put(Player, vine.Position.x + 4, vine.Position.z - 5);
            TestKit.Run(25, () =>
            {
                var tentacle = Alive.FirstOrDefault(u => u.name.StartsWith("Vine Tentacle"));
                // Until a tentacle has hit, the player is kept one unit east of the first alive
                // tentacle.
                if (tentacle && !_hits.Any(h => h.Origin == "Vine Tentacle")) Put(Player, tentacle.Position.x + 1, tentacle.Position.z);
            });
            Assert.Contains(_hits, h => h.Origin == "Devilish Vine" && h.Type == DamageType.Fire);
            Assert.Contains(_hits, h => h.Origin == "Vine Tentacle");
            // Exactly two tentacles remain alive after 25 of run time, the cap the test name
            // refers to.
            Assert.Equal(2, Alive.Count(u => u.name.StartsWith("Vine Tentacle")));
        }

        [Fact]
        public void ASlamKnocksAnEnemyBackAndIntoARockStunsIt()
        {
            var session = Enter();
            var gnoll = Find("Gnoll Toughskull");
            Kill(Alive.Where(u => u != gnoll));
            // The gnoll is placed at z −6.5 with the player 1.7 south of it, so a hit pushes the
            // gnoll north.
            Put(gnoll, -6, -6.5f);
            Put(Player, -6, -8.2f);
            var states = new HashSet<string>();
            // Clicks on the gnoll before the three strikes, each followed by a run of 0.4 that
            // samples its state.
            session.Run("click -6 -6");
            for (var i = 0; i < 3; i++)
            {
                session.Run("attack");
                TestKit.Run(0.4f, () => states.Add(State(gnoll)));
            }
            TestKit.Run(1, () => states.Add(State(gnoll)));
            Assert.Superset(new HashSet<string> { "KnockBack", "Stunned" }, states);
            // Ending stunned beyond z −6 shows it was pushed north and then stunned.
            Assert.True(gnoll.StatusSystem.IsStunned && gnoll.Position.z > -6);
            session.Wait(2);
            Assert.NotEqual("Stunned", State(gnoll));

            // A unit that cannot be moved, stunned while its knockback runs, stays stunned.
            gnoll.Stats.Set("_canBeMoved", false);
            gnoll.StatusSystem.Knockback(3);
            gnoll.StatusSystem.Stun(2);
            TestKit.Run(0.6f);
            Assert.True(gnoll.StatusSystem.IsStunned);
        }

        [Fact]
        public void ADeadEnemyFallsFreesItsBarIsRemovedAndItsOrbHealsWhoTouchesIt()
        {
            var session = Enter();
            // The orb drop chance is 0 while the others die, so no orbs are lying around, and is
            // then raised to 1 for the gnoll.
            var spawner = Singleton<SpawnerManager>.Instance.Set("_healthOrbDropChance", 0f);
            var gnoll = Find("Gnoll Toughskull");
            Kill(Alive.Where(u => u != gnoll));
            spawner.Set("_healthOrbDropChance", 1f);
            // The bar is kept from before the death so the test can check it stops tracking the
            // gnoll.
            var bar = gnoll.HealthBarSystem.HealthBar;
            var at = gnoll.Position;
            Put(Player, at.x, at.z - 4);
            Kill(new[] { gnoll });
            Assert.Equal("Die", State(gnoll));
            Assert.NotEqual(gnoll, bar.Tracked);
            var screen = session.Run("wait 1.5");
            Assert.Contains("event:/Units/BodyFall/Flesh", screen);
            Assert.Contains("pickup Health Orb(Clone)", screen);
            var orbAt = Object.FindObjectOfType<HealthOrbPickup>().transform.position;
            // The orb lands at least 1 away from where the gnoll died.
            Assert.True(Vector3.Distance(orbAt, at) >= 1);
            // With health set to 100, the highest value seen over 4 after walking to the orb is
            // 120, a gain of 20.
            Player.Stats.ObservableHealth.Value = 100;
            session.Run($"click {orbAt.x} {orbAt.z}");
            var most = 0f;
            TestKit.Run(4, () => most = Mathf.Max(most, Player.Stats.Health));
            Assert.Equal(120, most);
            // By then the gnoll's object has been destroyed.
            Assert.True(!gnoll);

            // An orb left until it expires heals no one.
            spawner.SpawnHealthOrb(new Vector3(orbAt.x + 3, 0, orbAt.z));
            // Waiting 11 lets the orb, spawned 3 east, expire before the player walks there, so
            // health stays at 100.
            session.Wait(11);
            Player.Stats.ObservableHealth.Value = 100;
            session.Run($"click {orbAt.x + 3} {orbAt.z}");
            session.Wait(4);
            Assert.Equal(100, Player.Stats.Health);
        }

        [Fact]
        public void TheWaveManagerSendsThreeUnitsWhenItsCountdownEndsAndAgainOnceAllAreDead()
        {
            var session = Enter();
            // Three kills clear all three waves and start the wave manager's countdown, which has
            // under 57 left by then.
            Kill(Alive);
            Kill(Alive);
            Kill(Alive);
            var waves = Singleton<WaveManager>.Instance;
            Assert.True(waves.Countdown.IsRunning && waves.Countdown.TimeLeft < 57);
            // After 57 the countdown has ended and three units stand, each within 2.1 of a spawn
            // point.
            session.Wait(57);
            var points = Object.FindObjectsOfType<SpawnPoint>();
            Assert.Equal(3, Alive.Count);
            Assert.All(Alive, u => Assert.Contains(points, p => Vector3.Distance(p.transform.position, u.Position) < 2.1f));
            Assert.Contains("event:/Music/WaveCombatLoop", session.Run("look"));
            Kill(Alive);
            // Killing the reinforcements restarts the countdown, and 60 later three more arrive.
            Assert.True(waves.Countdown.IsRunning);
            session.Wait(60);
            Assert.Equal(3, Alive.Count);
        }

        [Fact]
        public void SpawnedEnemiesAreScaledByTheTalentsLearned()
        {
            Enter("Relentless", "Second Wind");
            var gnoll = Find("Gnoll Toughskull");
            // With the two talents the Toughskull has 150 health, against the 120 it shows without
            // talents, and 14 damage.
            Assert.Equal(150, gnoll.MaxHealth);
            Assert.Equal(150, gnoll.CurrentHealth);
            Assert.Equal(14, gnoll.Stats.Damage.Value);
        }
    }
}
