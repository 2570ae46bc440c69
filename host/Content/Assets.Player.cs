/*
 * Builds the player prefab and the sword weapon. CreatePlayer makes the sword, then puts the
 * character controller, input, movement controller, avatar, Animancer animation, combo, stats,
 * effects, talents and aim components on one GameObject and wires them to each other and to the
 * shared channels. The PlayerAvatar receives most of the other components and is what PlayerPrefab
 * keeps. The starting loadout is looked up in Talents, so the talents must already be created when
 * this runs. The aim helpers add child objects, each carrying indicators that have their own
 * settings components.
 */
using System.Collections.Generic;
using Animancer;
using FMODUnity;
using NorraVan.Game.AI.Systems;
using NorraVan.Game.Data;
using NorraVan.Game.Gameplay;
using NorraVan.Game.Player;
using NorraVan.Game.Stats;
using SensorToolkit;
using UnityEngine;
using UnityEngine.InputSystem;
using WalldoffStudios.Indicators;

namespace NorraVan.Host.Content
{
    /// <summary>
    /// The player prefab, the sword (Weapon asset, its three-step combo and its prefab) the hub's
    /// pickup hands out.
    /// </summary>
    public static partial class Assets
    {
        public static PlayerAvatar PlayerPrefab;
        public static Weapon Sword;

        /// <summary>
        /// An FMOD EventReference with only its Path set, used for every player and talent sound
        /// here.
        /// </summary>
        public static EventReference Sound(string path) => new EventReference { Path = path };

        static partial void CreatePlayer()
        {
            Sword = CreateSword();

            var go = Kit.Make("Player", null, default, 6);
            go.tag = "Player";
            // A center of (0, 1, 0) lifts the capsule's middle one unit above the pivot.
            var character = go.Add<CharacterController>();
            character.center = new Vector3(0, 1, 0);
            var input = go.Add<PlayerInput>();
            var processor = go.Add<PlayerInputProcessor>();
            var controller = go.Add<PlayerController>();
            var avatar = go.Add<PlayerAvatar>();
            var animator = go.Add<Animator>();
            var animancer = go.Add<AnimancerComponent>().Set("_animator", animator);
            var animation = go.Add<PlayerAnimationController>();
            // The combo system is given the PlayerAnimationController, not the raw Animator, as
            // its _animator.
            var combo = go.Add<ComboSystem>().Set("_animator", animation).Set("_playerAvatar", avatar);
            var stats = go.Add<UnitStats>();
            var effects = go.Add<EffectsSystem>();
            var talents = go.Add<PlayerTalents>();
            var aim = go.Add<AimSystem>();

            // Base values: 200 health, speed 1, a 0.1 crit chance and 0.5 crit damage; the damage
            // channels below report hits, crits and killing blows.
            stats.MaxHealth.UpdateBaseValue(200);
            stats.Speed.UpdateBaseValue(1);
            stats.CritChance.UpdateBaseValue(0.1f);
            stats.CritDamage.UpdateBaseValue(0.5f);
            stats.Set("_name", "Player").Set("_effects", effects).Set("_combatLogIssuer", true)
                .Set("_onPlayerDealtDamage", PlayerDealtDamage).Set("_onKillingBlow", KillingBlow)
                .Set("_onPlayerDealtCriticalDamage", PlayerDealtCriticalDamage);

            processor.Set("_playerInput", input).Set("_playerInputChannel", PlayerInput).Set("_uiInputChannel", UIInput)
                .Set("_openAbilityManagementPopup", OpenAbilityPanel);
            // The bit mask 1 << 3 equals 8 and selects only layer 3 as ground.
            controller.GroundLayers = 1 << 3;
            controller.Set("_controller", character).Set("_comboSystem", combo).Set("_animator", animation)
                .Set("_playerInputChannel", PlayerInput);

            // Walking: idle in the middle, a walk clip each way with its two footsteps.
            AnimationClip Walk(string name) =>
                new AnimationClip(name, 1f, new AnimationEvent("FootL", 0.25f), new AnimationEvent("FootR", 0.75f));
            // The 2D mixer places Idle at (0, 0) and each walk clip at its unit direction; input
            // vectors between these points blend the neighbouring clips.
            var mixer = new MixerTransition2DAsset.UnShared
            {
                Animations = new[] { new AnimationClip("Idle", 1f), Walk("Walk Forward"), Walk("Walk Back"), Walk("Walk Left"), Walk("Walk Right") },
                Thresholds = new[] { Vector2.zero, Vector2.up, Vector2.down, Vector2.left, Vector2.right }
            };
            // The roll is a 0.8 s clip whose root motion is scaled by 2; dodge start and finish go
            // out on their channels.
            animation.Set("_animancer", animancer).Set("_animator", animator).Set("_mixer", mixer)
                .Set("_characterController", character).Set("_playerAvatar", avatar).Set("_attackInFrontPosition", AttackInFront)
                .Set("_slamAttack", SlamAttack).Set("_onDodgeStarted", DodgeStarted).Set("_onDodgeFinished", DodgeFinished)
                .Set("_playerInputChannel", PlayerInput).Set("_footstepEventName", Sound("event:/Player/Footstep"))
                .Set("_dashEventName", Sound("event:/Player/Dash")).Set("_roll", new AnimationClip("Roll", 0.8f))
                .Set("_rollRootMotionScale", 2f);

            // The camera hook sits 1.5 above the pivot; the two-handed socket sits at (0.3, 1,
            // 0.3).
            var hook = Kit.Make("Camera Hook", go.transform, new Vector3(0, 1.5f, 0));
            var socket = Kit.Make("2H Weapon Socket", go.transform, new Vector3(0.3f, 1, 0.3f));
            var powers = Kit.Make("Powers", go.transform);

            // Targeting: what the sensor's trigger sphere overlaps (on Ignore Raycast, out of clicks).
            var sensor = Kit.Make("Target Sensor", go.transform, default, 2);
            // The trigger sphere's radius of 10 bounds what the FOV collider and trigger sensor
            // can pick up as targets.
            var sphere = sensor.Add<SphereCollider>();
            sphere.radius = 10;
            sphere.isTrigger = true;

            var loadout = new List<TalentDefinition>();
            // Spaces are removed from each loadout name and the lookup ignores case, so "blazing
            // trail" finds "BlazingTrail". An unknown name is logged and skipped, and the rest
            // keep their order.
            foreach (var name in World.Loadout)
                if (Talents.TryGetValue(name.Replace(" ", ""), out var talent)) loadout.Add(talent);
                else Debug.LogError($"No talent named '{name}' for the loadout");
            talents.Set("_startingLoadout", loadout).Set("_powersContainer", powers.transform).Set("_playerAvatar", avatar)
                .Set("_playerInputChannel", PlayerInput).Set("_playerAnimationController", animation)
                .Set("_onTalentLearned", TalentLearned);

            // Each of the three aims lives on its own child and shares the avatar and the input
            // channel.
            aim.Set("_areaAim", CreateAreaAim(go, avatar)).Set("_directionAim", CreateDirectionAim(go, avatar))
                .Set("_targetAim", Kit.Make("Target Aim", go.transform).Add<TargetAim>().Set("_playerAvatar", avatar)
                    .Set("_playerInputChannel", PlayerInput))
                .Set("_playerInputChannel", PlayerInput).Set("_playerAvatar", avatar);

            // The avatar is the hub that receives stats, controller, talents, effects, aim, sensor
            // components and target and death channels.
            avatar.Set("_stats", stats).Set("_worldState", WorldState).Set("_cameraHook", hook.transform)
                .Set("_controller", controller).Set("_talents", talents).Set("_playerInputChannel", PlayerInput)
                .Set("_effectsSystem", effects).Set("_aimSystem", aim).Set("_targetedUnitChangedChannel", TargetChanged)
                .Set("_targetLostChannel", TargetLost).Set("_onPlayerDeath", PlayerDeath).Set("_onWeaponEquipped", WeaponEquipped)
                .Set("_fovCollider", sensor.Add<FOVCollider>()).Set("_triggerSensor", sensor.Add<TriggerSensor>())
                .Set("_2hWeaponSocket", socket.transform);
            // PlayerPrefab stores the avatar component, not the GameObject.
            PlayerPrefab = avatar;
        }

        /// <summary>
        /// Area aiming uses two indicators, one for range and one for the area, each with its own
        /// settings component.
        /// </summary>
        private static AreaAim CreateAreaAim(GameObject player, PlayerAvatar avatar)
        {
            var go = Kit.Make("Area Aim", player.transform);
            var range = Indicator<TargetIndicator>("Range Indicator", go);
            var area = Indicator<TargetIndicator>("Area Indicator", go);
            return go.Add<AreaAim>().Set("_playerAvatar", avatar).Set("_playerInputChannel", PlayerInput)
                .Set("_detached", go.Add<DetachedFollowingObject>())
                .Set("_rangeIndicator", range).Set("_rangeIndicatorSettings", range.Settings)
                .Set("_areaIndicator", area).Set("_areaIndicatorSettings", area.Settings);
        }

        /// <summary>
        /// Direction aiming uses a single line indicator with its settings.
        /// </summary>
        private static DirectionAim CreateDirectionAim(GameObject player, PlayerAvatar avatar)
        {
            var go = Kit.Make("Direction Aim", player.transform);
            var line = Indicator<LineIndicator>("Line Indicator", go);
            return go.Add<DirectionAim>().Set("_playerAvatar", avatar).Set("_playerInputChannel", PlayerInput)
                .Set("_detached", go.Add<DetachedFollowingObject>())
                .Set("_lineIndicator", line).Set("_lineIndicatorSettings", line.Settings);
        }

        /// <summary>
        /// The settings component goes on the same child as the indicator, and is returned through
        /// the indicator's Settings.
        /// </summary>
        public static T Indicator<T>(string name, GameObject parent) where T : Indicator
        {
            var go = Kit.Make(name, parent.transform);
            var indicator = go.Add<T>();
            indicator.Settings = go.Add<IndicatorSettings>();
            return indicator;
        }

        /// <summary>
        /// Three swings: the windows are normalised clip time; the last is a root-motion slam.
        /// </summary>
        private static Weapon CreateSword()
        {
            // Only root-motion steps get a knockback force (3); the others get 0.
            Attack Step(string name, float length, Vector2 damage, Vector2 combo, bool rootMotion, Attack next,
                params AnimationEvent[] events) =>
                Kit.Asset<Attack>(name).Set("_clip", new AnimationClip(name, length, events)).Set("_rootMotion", rootMotion)
                    .Set("_knockBackForce", rootMotion ? 3f : 0f).Set("_nextAttack", next).Set("_damageWindow", damage)
                    .Set("_comboWindow", combo).Set("_swordSwing", Sound("event:/Player/SwordSwing"));

            // The chain is built backwards because each step needs its successor: slam has no next
            // attack and a combo window of 0.9 to 0.9, which is zero wide.
            var slam = Step("Slam", 1.0f, new Vector2(0.4f, 0.6f), new Vector2(0.9f, 0.9f), true, null,
                new AnimationEvent("Swing", 0.3f), new AnimationEvent("SlamAttack", 0.45f), new AnimationEvent("InFront", 0.45f));
            // The damage window 0.3 to 0.55 of a 0.7 s clip runs from about 0.21 s to 0.385 s; the
            // combo window opens at 0.4 and closes at 0.85.
            var slash2 = Step("Slash 2", 0.7f, new Vector2(0.3f, 0.55f), new Vector2(0.4f, 0.85f), false, slam,
                new AnimationEvent("Swing", 0.2f), new AnimationEvent("InFront", 0.25f));
            var slash1 = Step("Slash 1", 0.7f, new Vector2(0.3f, 0.55f), new Vector2(0.4f, 0.85f), false, slash2,
                new AnimationEvent("Swing", 0.2f), new AnimationEvent("InFront", 0.25f));

            // With center z 0.9 and length 1.6, the trigger box spans from 0.1 to 1.7 in front of
            // the pivot.
            var blade = Kit.Make("Sword", null, default, 6);
            var box = blade.Add<BoxCollider>();
            box.center = new Vector3(0, 0, 0.9f);
            box.size = new Vector3(0.3f, 0.3f, 1.6f);
            box.isTrigger = true;
            var handler = blade.Add<WeaponHandler>().Set("_onDirectHit", DirectHit).Set("_onHit", Hit);

            // Starting attack Slash 1 gives the order Slash 1, Slash 2, Slam. Base damage is 20
            // and area damage at 0.5 gives 10.
            return Kit.Asset<Weapon>("Sword").Set("_name", "Sword").Set("_canKnockback", true).Set("_damage", 20f)
                .Set("_areaDamagePercent", 0.5f).Set("_startingAttack", slash1).Set("_prefab", handler);
        }
    }
}
