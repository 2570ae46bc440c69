/*
 * Plays the hub as a player would, through text commands sent to a Session, and checks the printed
 * screen and the world state behind it. It covers picking up the sword, striking the training
 * dummies, targeting, the starter quest up to loading the invasion scene, the demo buttons and the
 * blacksmith. Each test gets its own Session because xUnit makes a new HubTests instance per test.
 * Most tests first walk to the second dummy with ToDummy before acting.
 */
using System.Linq;
using NorraVan.Game.AI;
using NorraVan.Host;
using NorraVan.Host.Content;
using Qualador.Library.ChannelSystem.Channels;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace NorraVan.Tests
{
    public class HubTests
    {
        /// <summary>
        /// Counts raised notices; it is registered on Assets.Notification after the hub reloads, to
        /// see how often the quest's notice fires.
        /// </summary>
        private class Notices : IChannelListener<string>
        {
            public int Count;
            public void OnEventRaised(string item) => Count++;
        }

        private readonly Session _session = new Session();

        // Runs the commands (";"-separated) and returns all they printed.
        private string Play(string commands) => string.Join("\n", commands.Split(';').Select(c => _session.Run(c)));

        /// <summary>
        /// Looks up a dummy by its exact name among the world's units; First throws if it is gone.
        /// </summary>
        private Unit Dummy(int i) => Assets.WorldState.Units.First(u => u.name == $"Training Dummy {i}");

        /// <summary>
        /// Walks up for 1.5, stops and clicks (0, 8), where Training Dummy 2 stands. The trailing
        /// ';' lets more commands follow; used alone, Split would leave a final empty command.
        /// </summary>
        private const string ToDummy = "move 0 1;wait 1.5;stop;click 0 8;wait 2;";

        [Fact]
        public void WalkingOntoThePickupEquipsTheSword()
        {
            var screen = Play("move 0 1;wait 1.5");
            Assert.Equal(Assets.Sword, Assets.WorldState.PlayerAvatar.Weapon);
            Assert.Contains("Pick up a weapon: done", screen);
        }

        [Fact]
        public void ComboHitsTheDummyWhichHealsAndGetsProtected()
        {
            var screen = Play(ToDummy + "attack;wait 0.3;attack;wait 0.3");
            Assert.Contains("SwordSwing", screen);
            Assert.Contains("Strike the training dummies: 2/3", screen);
            Assert.Contains("damage to Training Dummy", screen);
            // 150 − 2 × 18 = 114, where 18 is one strike's damage as the combat log reports it in
            // StartTests.
            Assert.Equal(114, Dummy(2).CurrentHealth, 0);
            // After 5 more, the dummy must be invulnerable, show PROTECTED and have healed above
            // 114.
            Play("wait 5");
            Assert.True(Dummy(2).Stats.IsInvulnerable);
            Assert.Equal("PROTECTED", ((TMPro.TMP_Text)Dummy(2).HealthBarSystem.HealthBar.Get("_statusText")).text);
            Assert.True(Dummy(2).CurrentHealth > 114);
        }

        [Fact]
        public void TheAvatarStopsAtItsTargetAndWalksAwayFromIt()
        {
            Play(ToDummy + "move 0 1;wait 1");
            var z = Assets.WorldState.PlayerAvatar.Position.z;
            // The dummy stands at z 8, so staying under 7.1 means the avatar stopped short of it
            // while still pushing forward.
            Assert.True(z < 7.1f);
            Play("move 0 -1;wait 1");
            // Walking back for 1 must carry it more than one unit from where it stopped.
            Assert.True(Assets.WorldState.PlayerAvatar.Position.z < z - 1);
        }

        [Fact]
        public void TheNearestUnitIsTargeted()
        {
            // Switching to gamepad selects the nearest unit, Dummy 2 at (0, 8), while the player
            // is still at the origin.
            Play("scheme gamepad;wait 0.2");
            Assert.True(Dummy(2).SelectionSystem.IsSelected);
            // After moving +x for 1.2, Dummy 3 at (3, 8) is the nearer one and takes the target.
            var screen = Play("move 1 0;wait 1.2");
            Assert.Contains("Training Dummy 3: (3.0, 8.0) health 150/150 | bar 150 armor 10 [targeted]", screen);
            Assert.Contains("Training Dummy 2: (0.0, 8.0) health 150/150 | bar 150 armor 10 (dimmed)", screen);
            Assert.False(Dummy(2).SelectionSystem.IsSelected);
        }

        [Fact]
        public void TheStarterQuestLeadsThroughTheNorthPassage()
        {
            // Three strikes finish the dummies; clicking (1, 15) then heads north, where the
            // passage is still refused.
            var screen = Play(ToDummy + "attack;wait 0.3;attack;wait 0.3;attack;wait 1;click 1 15;wait 6");
            Assert.Contains("A warning signal rings out!", screen);
            Assert.Contains("You’re not ready to venture this way yet.", screen);
            // The first select comes as the popup starts to fade in, before a card is highlighted.
            screen = Play("click 6 4");
            // Polls in steps of 0.05, at most 100 times (up to 5 of game time), until the first
            // card's name is printed.
            for (var i = 0; i < 100 && !screen.Contains("Power Selection/Card 1/Name"); i++) screen += _session.Run("wait 0.05");
            // Selects, moves the popup cursor down and up, then selects again to take the power.
            screen += Play("select;wait 2;ui down;ui up;select;wait 1");
            Assert.DoesNotContain("NullReferenceException", screen);
            Assert.Contains("popup cursor: ", screen);
            Assert.Contains("UI/HUD/Level: 1", screen);
            Assert.Contains("Power Acquired", screen);
            Assert.Contains("passage North Passage: Available", screen);
            // Clicking (0, 21) walks into the now available North Passage, and 12 is allowed for
            // the scene to load.
            Play("click 0 21;wait 12");
            Assert.True(SceneManager.GetSceneByName("InvasionOfAuglen").isLoaded);
        }

        [Fact]
        public void DemoButtonsHitReloadAndSlowDown()
        {
            Play("demo hit;wait 0.1");
            Assert.True(Dummy(2).CurrentHealth < 150);
            Play("demo reload;wait 4");
            Assert.Equal(150, Dummy(2).CurrentHealth, 0);
            Assert.DoesNotContain("combat log", Play("look"));
            // The reloaded hub plays on: the strikes count, and the quest's notice comes once.
            var notices = new Notices();
            // Registered only after the reload, so the count covers the reloaded hub alone.
            Assets.Notification.RegisterListener(notices);
            var screen = Play(ToDummy + "attack;wait 0.3;attack;wait 0.3;attack;wait 1");
            Assert.Contains("Strike the training dummies: done", screen);
            // The notice comes once, even though the hub has been loaded twice.
            Assert.Equal(1, notices.Count);
            Play("demo slow");
            // demo slow sets the global time scale to 0.1.
            Assert.Equal(0.1f, Time.timeScale, 3);
        }

        [Fact]
        public void BlacksmithForgesAndTheComboPanelShowsTheAttack()
        {
            Assert.Contains("blacksmith: playing Forge", Play("look"));
            Assert.Contains("combo panel: In Combat Slash 1 | 0.1 | Atk Rng: 0.3:0.6 (off)", Play("interact;wait 0.5;attack"));
        }
    }
}
