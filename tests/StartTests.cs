/*
 * Starts a fresh Session in each test and drives the hub through text commands, checking the
 * printed screen and the player avatar. It covers the boot scenes and HUD, walking by stick and by
 * click, the dodge cooldown, quest and combat log lines, and the control scheme icon, targeting
 * and camera height.
 */
using NorraVan.Game.Player;
using NorraVan.Host;
using NorraVan.Host.Content;
using Xunit;

namespace NorraVan.Tests
{
    /// <summary>The start: boot, moving, dodging, quests and combat log, control scheme and camera.</summary>
    public class StartTests
    {
        private static PlayerAvatar Player => Assets.WorldState.PlayerAvatar;

        [Fact]
        public void BootLoadsUIAndTheHubWithThePlayerAtTheSpawnAndTheHUD()
        {
            // Screen.All gives the whole screen text without running any command.
            var screen = new Session().Screen.All();
            Assert.Contains("scenes: _boot, UI, AuglenHub", screen);
            Assert.Contains("player: at (0.0, 0.0)", screen);
            Assert.Contains("UI/HUD/Health: 200/200", screen);
            Assert.Contains("UI/HUD/Level: 0", screen);
        }

        [Fact]
        public void TheStickAndAGroundClickWalkTheAvatarWithFootsteps()
        {
            var session = new Session();
            session.Run("move 1 0");
            Assert.Contains("event:/Player/Footstep", session.Run("wait 1"));
            // Moving +x for 1 takes the avatar past x 1.5 and turns it to face along +x, over 80°.
            Assert.True(Player.Position.x > 1.5f && Player.transform.eulerAngles.y > 80f);
            session.Run("stop");
            // A click at (100, 100) comes first; the later click at (2, −5) is where the avatar
            // must end up, below z −3 after 4.
            session.Run("click 100 100");
            session.Run("click 2 -5");
            session.Wait(4);
            Assert.True(Player.Position.z < -3f);
        }

        [Fact]
        public void ADodgeRollsStartsTheHUDCooldownAndASecondDodgeIsRefused()
        {
            var session = new Session();
            var first = session.Run("dodge");
            Assert.Contains("event:/Player/Dash", first);
            // The cooldown shows 2; a dodge straight away or at 1.5 is refused, and at 2.5 it
            // plays Dash again.
            Assert.Contains("UI/HUD/Dodge Cooldown/Seconds: 2", first);
            Assert.DoesNotContain("Dash", session.Run("dodge"));
            session.Wait(1.5f);
            Assert.DoesNotContain("Dash", session.Run("dodge"));
            session.Wait(1f);
            Assert.Contains("event:/Player/Dash", session.Run("dodge"));
        }

        [Fact]
        public void QuestsAndTheCombatLogReachTheScreen()
        {
            var session = new Session();
            Assert.Contains("quest Journey Preparation - Pick up a weapon: to do", session.Screen.All());
            // The sword pickup is at (0, 2), and interact then marks the quest step done.
            session.Run("click 0 2");
            session.Wait(1);
            Assert.Contains("Pick up a weapon: done", session.Run("interact"));
            session.Run("click 0 7");
            session.Wait(3);
            session.Run("attack");
            var screen = session.Run("wait 0.5");
            // One strike deals 18 and counts 1 of 3; a second later the dps line shows a non-zero
            // leading digit.
            Assert.Contains("combat log: Player dealt 18", screen);
            Assert.Contains("Strike the training dummies: 1/3", screen);
            Assert.Matches("dps: [1-9]", session.Run("wait 1"));
        }

        [Fact]
        public void TheSchemeSwitchesIconAndTargetingAndTheCameraRisesWithDistance()
        {
            var session = new Session();
            Assert.Contains("control scheme icon: Keyboard", session.Screen.All());
            Assert.Contains("control scheme icon: PS4 Gamepad", session.Run("scheme gamepad"));
            Assert.Equal("Training Dummy 2", Player.TargetedUnit.name);
            // The camera is at 10.6 with the player at the spawn, and walking away for 2 raises it
            // to 11 or more.
            Assert.Contains("camera height: 10.6", session.Run("look"));
            session.Run("move 0 -1");
            Assert.Contains("camera height: 11.", session.Run("wait 2"));
        }
    }
}
