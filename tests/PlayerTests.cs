/*
 * Builds single player components by hand on a reset engine and checks their results directly. It
 * covers the aim direction without a target, how FreeSpaceDetection picks a point around
 * colliders, that a click off the ground starts no move, and layer collision after a roll followed
 * by CancelAttack. Each test sets only the fields the component reads, through Set and the Kit and
 * TestKit helpers.
 */
using Animancer;
using NorraVan.Game.Data;
using NorraVan.Game.Player;
using NorraVan.Host.Content;
using Qualador.Library.ChannelSystem.Channels;
using UnityEngine;
using Xunit;
using static NorraVan.Tests.TestKit;

namespace NorraVan.Tests
{
    /// <summary>The player's aim, input and movement.</summary>
    public class PlayerTests
    {
        [Fact]
        public void DirectionAimWithoutTargetPointsAlongTheAvatarsForwardOnTheGround()
        {
            Engine.Reset();
            // The aim reads the avatar from World(), with no unit targeted.
            var aim = Off("aim").Add<DirectionAim>().Set("_playerAvatar", World().PlayerAvatar);
            // The avatar faces +z, which readers take from the aim's y.
            Assert.Equal(new Vector2(0f, 1f), aim.SmartAim().Direction);
        }

        [Fact]
        public void FreeSpaceDetectionIgnoresCollidersOfAnEarlierQuery()
        {
            Engine.Reset();
            var detection = new GameObject("spawn point").Add<FreeSpaceDetection>();
            // A 30 by 30 box on layer 10 at the origin covers every point the detector tries, so
            // the detector returns Vector3.zero.
            var rock = Kit.Make("rock", layer: 10).Add<BoxCollider>();
            rock.size = new Vector3(30f, 2f, 30f);
            Assert.Equal(Vector3.zero, detection.SelectNotCollidingPoint());
            rock.enabled = false;
            // With the rock disabled, a second query finds a point, so nothing from the first
            // query's hits carries over.
            Assert.NotEqual(Vector3.zero, detection.SelectNotCollidingPoint());

            // A turned detector: the world point is the one that was checked, west of a rock that
            // fills the east.
            rock.enabled = true;
            rock.transform.position = new Vector3(16f, 0f, 0f);
            // Turned 180°, the detector's local east is world west, while the rock at x 16 fills
            // world x from 1 to 31.
            detection.transform.rotation = Quaternion.Euler(0f, 180f, 0f);
            detection.SelectNotCollidingPoint();
            // The chosen point must lie at negative x, which shows the local point was turned into
            // a world point.
            Assert.True(detection.SelectedInWorldPosition.x < 0f);
        }

        [Fact]
        public void AClickOffTheGroundDoesNotMoveToAnEarlierClick()
        {
            Engine.Reset();
            var camera = new GameObject("camera") { tag = "MainCamera" }.Add<Camera>();
            camera.transform.position = new Vector3(0f, 10f, 0f);
            Kit.Make("ground", layer: 3).Add<BoxCollider>().size = new Vector3(10f, 1f, 10f);
            var channel = Kit.Asset<PlayerInputChannel>("input");
            // moves counts OnMoveStarted raises; one click on the ground and one off it must give
            // exactly one.
            int moves = 0;
            channel.OnMoveStarted.AddListener(() => moves++);
            var input = Off("player").Add<PlayerInputProcessor>().Set("_playerInputChannel", channel)
                .Set("_mousePosition", new Vector2(Screen.width / 2f, Screen.height / 2f));
            // The first click, at the screen centre, is the one expected to start a move.
            input.OnInteract(null);
            // 20 units to the right of the ground.
            input.Set("_mousePosition", new Vector2(Screen.width / 2f + 800f, Screen.height / 2f));
            input.OnInteract(null);
            Assert.Equal(1, moves);
        }

        [Fact]
        public void StartingToMoveDoesNotCutARollShort()
        {
            Engine.Reset();
            var world = World(Stats(100f));
            Vfx(world);
            var go = Off("player");
            // The player is on layer 6, and the final assert reads the collision setting between
            // layers 6 and 10.
            go.layer = 6;
            var animation = go.Add<PlayerAnimationController>().Set("_animancer", go.Add<AnimancerComponent>())
                .Set("_animator", go.Add<Animator>()).Set("_mixer", new MixerTransition2DAsset.UnShared())
                .Set("_characterController", go.Add<CharacterController>()).Set("_playerAvatar", world.PlayerAvatar)
                .Set("_onDodgeStarted", Kit.Asset<VoidChannel>("started")).Set("_onDodgeFinished", Kit.Asset<VoidChannel>("finished"))
                .Set("_roll", new AnimationClip("roll", 0.5f));
            go.SetActive(true);
            animation.Roll();
            Run(0.1f);
            // What PlayerController does when a move starts.
            animation.CancelAttack();
            // 0.7 has now passed since the roll began, past the clip's 0.5, so layers 6 and 10
            // must no longer ignore each other.
            Run(0.6f);
            Assert.False(Physics.GetIgnoreLayerCollision(6, 10));
        }
    }
}
