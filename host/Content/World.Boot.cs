/*
 * Registers builders for the boot scene and the UI scene in Engine.SceneBuilders. Each builder is
 * a lambda that makes that scene's objects when it runs, wiring the components to the shared
 * objects in Assets by field name. The boot builder makes the camera, the load cover, the
 * SceneLoadManager and a Managers object; its VFX, audio and combat-log managers are hooked to
 * channels. The UI builder makes the HUD, the control-scheme toggle, the camera controller, the
 * health-bar pool, the notifications and the popups. It finds a virtual camera by search, so it
 * relies on one already being loaded. The combat log lines and the damage rate are kept in static
 * fields here.
 */
using System.Collections.Generic;
using Cinemachine;
using FMODUnity;
using MoreMountains.Tools;
using NorraVan.Game.ChannelSystem.Events;
using NorraVan.Game.ChannelSystem.Listeners;
using NorraVan.Game.Managers;
using NorraVan.Game.UI;
using NorraVan.Game.UI.Camera;
using NorraVan.Game.UI.Common;
using NorraVan.Game.UI.Notification;
using NorraVan.Game.UI.Popup;
using NorraVan.Game.UI.TrackedObjects.HealthBar;
using Qualador.Library.ChannelSystem.Listeners;
using TMPro;
using UI.Scripts.UI.HUD;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace NorraVan.Host.Content
{
    /// <summary>
    /// "_boot" (scene loading, camera and the game's managers) and "UI" (HUD, health bars,
    /// notifications, popups, control-scheme icon, camera controller).
    /// </summary>
    public static partial class World
    {
        /// <summary>
        /// Filled from the boot scene's CombatLogManager and emptied each time the boot builder
        /// runs, so lines from an earlier build don't carry over.
        /// </summary>
        private static readonly List<string> CombatLog = new List<string>();
        /// <summary>
        /// Holds the latest value from OnDpsChanged and is reset to 0 with each boot build.
        /// </summary>
        private static float _dps;

        static partial void RegisterBoot()
        {
            // Clearing here means each registration starts these collections empty.
            Numbers.Clear();
            ShownNumbered.Clear();
            // The lambda runs only when the boot scene is built, so the Assets it reads must exist
            // by then, not when it is registered.
            Engine.SceneBuilders[BootScene] = () =>
            {
                // The camera object is placed at height 20. Its Camera and StudioListener
                // components are added further down, inside the Set chains that need them.
                var camera = Kit.Make("Main Camera", null, new Vector3(0, 20, 0));
                camera.tag = "MainCamera";
                var virtualCamera = Kit.Make("Virtual Camera").Add<CinemachineVirtualCamera>();
                // The transposer is a child of the virtual camera, with a follow offset of 8 up
                // and 4 back.
                Kit.Make("Transposer", virtualCamera.transform).Add<CinemachineTransposer>().m_FollowOffset = new Vector3(0, 8, -4);

                var cover = Kit.Make("Load Cover");
                cover.Add<Canvas>();
                Assets.Text("Text", cover.transform, "Loading...");
                // The cover's CanvasGroup starts at alpha 0, so the loading text starts hidden.
                // _ui and _initialLevel get the UI and hub scene levels.
                Kit.Make("Scene Load Manager").Add<SceneLoadManager>().Set("_playerPrefab", Assets.PlayerPrefab)
                    .Set("_virtualCamera", virtualCamera).Set("_camera", camera.Add<Camera>())
                    .Set("_loadSceneCanvasGroup", cover.Add<CanvasGroup>().Set("alpha", 0f))
                    .Set("_ui", Assets.UILevel).Set("_initialLevel", Assets.HubLevel);

                var managers = Kit.Make("Managers");
                managers.Add<QuestManager>();
                // The encounter manager gets two FMOD event references, one for the combat loop
                // and one for the boss-fight loop.
                managers.Add<EncounterManager>().Set("_worldState", Assets.WorldState)
                    .Set("_combatLoopEventReference", Assets.Sound("event:/Music/CombatLoop"))
                    .Set("_combatLoopBossfightEventReference", Assets.Sound("event:/Music/CombatLoopBossfight"));
                managers.Add<SpawnerManager>().Set("_worldState", Assets.WorldState).Set("_dangerIndicator", Assets.DangerIndicator)
                    .Set("_healthOrbPickup", Assets.HealthOrb).Set("_healthOrbDropSpawner", Assets.HealthOrbDrop);
                var vfx = managers.Add<VFXManager>().Set("_worldState", Assets.WorldState).Set("_burnVFX", Assets.BurnVFX)
                    .Set("_conduitVFX", Assets.ConduitVFX).Set("_healVFX", Assets.HealVFX).Set("_bleedVFX", Assets.BleedVFX)
                    .Set("_stunVFX", Assets.StunVFX).Set("_hit", Assets.HitVFX).Set("_dash", Assets.DashVFX)
                    .Set("_dashTrail", Assets.DashTrail);
                // Each Hit event reaches vfx.AddHitEffect through a listener added to the Managers
                // object.
                Assets.Listen<UnitPositionChannelListener, UnityUnitPositionEvent>(managers, Assets.Hit).AddListener(vfx.AddHitEffect);
                var audio = managers.Add<AudioManager>().Set("_studioListener", camera.Add<StudioListener>())
                    .Set("_worldState", Assets.WorldState);
                foreach (var kind in new[] { "Flesh", "Wood", "Stone", "PlateArmor", "Plant" })
                {
                    // Field names come from the kind with its first letter lowered. For example,
                    // "PlateArmor" gives _plateArmorBodyFall and _plateArmorBodyHit, bound to
                    // event:/Units/BodyFall/PlateArmor and event:/Units/BodyHit/PlateArmor.
                    audio.Set($"_{char.ToLower(kind[0])}{kind.Substring(1)}BodyFall", Assets.Sound($"event:/Units/BodyFall/{kind}"))
                        .Set($"_{char.ToLower(kind[0])}{kind.Substring(1)}BodyHit", Assets.Sound($"event:/Units/BodyHit/{kind}"));
                }
                // The unit carried by DirectHit is passed to audio.PlayBodyHit.
                Assets.Listen<UnitChannelListener, UnityUnitEvent>(managers, Assets.DirectHit).AddListener(audio.PlayBodyHit);
                managers.Add<InteractableManager>().Set("_worldState", Assets.WorldState)
                    .Set("_playerInputChannel", Assets.PlayerInput);
                var log = managers.Add<CombatLogManager>();
                // No UI class shows the combat log, so the host keeps the new manager's lines for the screen.
                CombatLog.Clear();
                // Resetting both values before subscribing keeps one build's log apart from the
                // next.
                _dps = 0;
                // Each new message is stored after passing through Plain.
                log.OnNewMessage.AddListener(line => CombatLog.Add(Plain(line)));
                log.OnDpsChanged.AddListener(dps => _dps = dps);
            };
        }

        static partial void RegisterUI()
        {
            Engine.SceneBuilders["UI"] = () =>
            {
                // The root is a UI object carrying the Canvas, GameUI and a CanvasGroup for its
                // visibility. Everything else in this scene hangs under it except the camera
                // controller.
                var ui = Assets.Rect("UI", null);
                var canvas = ui.Add<Canvas>();
                ui.Add<GameUI>().Set("_visibility", ui.Add<CanvasGroup>());

                var hud = Assets.Rect("HUD", ui.transform);
                var dodge = Assets.Rect("Dodge Cooldown", hud.transform);
                // The HP bar sits on the HUD object itself, while the cooldown text, group and
                // fade image sit on or under Dodge Cooldown. The obsidian scales talent is read
                // from Assets.Talents under "ObsidianScale".
                var playerHud = hud.Add<PlayerHUD>().Set("_hpBar", hud.Add<MMProgressBar>())
                    .Set("_obsidianScalesBar", Assets.Rect("Obsidian Scales Bar", hud.transform).Add<MMProgressBar>())
                    .Set("_hpText", Assets.Text("Health", hud.transform)).Set("_levelText", Assets.Text("Level", hud.transform))
                    .Set("_worldState", Assets.WorldState).Set("_cooldownTime", Assets.Text("Seconds", dodge.transform))
                    .Set("_cooldownGroup", dodge).Set("_cooldownFade", dodge.Add<Image>())
                    .Set("_obsidianScalesTalent", Assets.Talents["ObsidianScale"]).Set("_obsidianScales", Assets.ObsidianScales);

                var scheme = Assets.Rect("Control Scheme", ui.transform);
                // The toggle gets one Image and the three icon sprites from Assets.
                scheme.Add<ControllerChangeToggle>().Set("_playerInputChannel", Assets.PlayerInput)
                    .Set("_keybindIcon", scheme.Add<Image>()).Set("_keyboard", Assets.KeyboardIcon)
                    .Set("_ps4Gamepad", Assets.PS4GamepadIcon).Set("_ps5Gamepad", Assets.PS5GamepadIcon);

                // FindObjectOfType returns the first loaded virtual camera, or null if none is
                // loaded. The boot transposer's height offset of 8 sits at the bottom of the 8 to
                // 14 range.
                Kit.Make("Camera Controller").Add<CameraController>().Set("_worldState", Assets.WorldState)
                    .Set("_virtualCam", Object.FindObjectOfType<CinemachineVirtualCamera>())
                    .Set("_followOffsetYRange", new Vector2(8, 14)).Set("_maxRange", 20f);

                // The pool is given the health-bar prefab, this scene's canvas and the shared
                // PoolSystems, with _populateOnStart set to true.
                var pool = Assets.Rect("Health Bars", ui.transform).Add<HealthBarPool>().Set("_populateOnStart", true)
                    .Set("_trackedObjectPrefab", Assets.HealthBarPrefab).Set("_canvas", canvas).Set("_poolSystems", Assets.PoolSystems);
                Assets.Listen<UnitChannelListener, UnityUnitEvent>(pool.gameObject, Assets.TargetChanged).AddListener(unit =>
                {
                    // The pool's private _pool list is read through Kit.Get on every event. This
                    // throws MissingFieldException if no such field exists, and the cast fails if
                    // it is not a List<HealthBar>. Each bar is then given the newly targeted unit.
                    foreach (var bar in (List<HealthBar>)pool.Get("_pool")) bar.RenderTargetedUnitOpacity(unit);
                });

                // The HUD is passed on so that the talent-learned listener can call it.
                CreateNotifications(ui.transform, playerHud);
                CreatePopups(ui.transform);
            };
        }

        /// <summary>
        /// The CanvasGroup's alpha is set to 0, so the object starts fully transparent.
        /// </summary>
        private static CanvasGroup Hidden(string name, Transform parent) => Assets.Rect(name, parent).Add<CanvasGroup>().Set("alpha", 0f);

        private static void CreateNotifications(Transform ui, PlayerHUD hud)
        {
            var root = Assets.Rect("Notifications", ui);
            var notice = Hidden("Notice", root.transform);
            var text = notice.gameObject.Add<TextNotification>().Set("_group", notice).Set("_text", Assets.Text("Text", notice.transform));
            // Each Notification string is handed to text.CreateNotification.
            Assets.Listen<StringChannelListener, UnityEvent<string>>(notice.gameObject, Assets.Notification).AddListener(text.CreateNotification);

            var power = Hidden("Power Acquired", root.transform);
            var acquired = power.gameObject.Add<PowerAcquiredNotification>().Set("_group", power)
                .Set("_talentName", Assets.Text("Talent", power.transform)).Set("_icon", power.gameObject.Add<Image>());
            // One listener on the Power Acquired object serves both the notification and the HUD,
            // added in that order.
            var learned = Assets.Listen<TalentDefinitionChannelListener, UnityTalentDefinitionEvent>(power.gameObject, Assets.TalentLearned);
            learned.AddListener(acquired.CreateNotification);
            learned.AddListener(hud.TalentLearned);

            var encounter = Assets.Rect("Encounter", root.transform);
            // Group finds the EncounterNotification with GetComponent, so it works only once that
            // component exists. At the call below, Add runs first, because the receiver chain is
            // evaluated before each Set's arguments.
            CanvasGroup Group(string name, string field)
            {
                var group = Hidden(name, encounter.transform);
                encounter.GetComponent<EncounterNotification>().Set(field, Assets.Text("Text", group.transform));
                return group;
            }
            // Started, Progress and Completed each get a hidden group. Group sets that group's
            // text field, and then the group itself is set on the component.
            encounter.Add<EncounterNotification>().Set("_countdownSFX", Assets.Sound("event:/UI/Countdown"))
                .Set("_countdownFinishedSFX", Assets.Sound("event:/UI/CountdownFinished"))
                .Set("_startGroup", Group("Started", "_encounterText")).Set("_progressGroup", Group("Progress", "_progressText"))
                .Set("_completedGroup", Group("Completed", "_encounterCompletedText"));
        }

        private static void CreatePopups(Transform ui)
        {
            // Popups and Dimmed Screen both start inactive under the UI root.
            var content = Assets.Rect("Popups", ui, false);
            var dimmed = Assets.Rect("Dimmed Screen", ui, false).Add<CanvasGroup>();

            var selection = Assets.Rect("Power Selection", content.transform, false);
            var powerPopup = selection.Add<UIPowerSelectionPopup>().Set("_worldState", Assets.WorldState)
                .Set("_uiInputChannel", Assets.UIInput).Set("_optionChanged", Assets.Sound("event:/UI/OptionChanged"))
                .Set("_powerSelected", Assets.Sound("event:/UI/PowerSelected"));
            // Three cards fill _card1 to _card3, and each shares the quality colours and
            // discipline icons from Assets.
            for (var i = 1; i <= 3; i++)
            {
                var card = Assets.Rect($"Card {i}", selection.transform);
                powerPopup.Set($"_card{i}", card.Add<PowerSelectionCardUI>().Set("_name", Assets.Text("Name", card.transform))
                    .Set("_desc", Assets.Text("Description", card.transform)).Set("_powerIcon", card.Add<Image>())
                    .Set("_iconFrame", Assets.Rect("Frame", card.transform).Add<Image>())
                    .Set("_disciplineIcon", Assets.Rect("Discipline", card.transform).Add<Image>())
                    .Set("_canvasGroup", card.Add<CanvasGroup>()).Set("_qualityColors", Assets.QualityColors)
                    .Set("_disciplineColors", Assets.DisciplineIcons));
            }

            var management = Assets.Rect("Ability Management", content.transform, false);
            var abilityPopup = management.Add<UIActiveAbilityManagementPopup>().Set("_worldState", Assets.WorldState)
                .Set("_uiInputChannel", Assets.UIInput).Set("_optionChanged", Assets.Sound("event:/UI/OptionChanged"))
                .Set("_abilitySwapped", Assets.Sound("event:/UI/AbilitySwapped"));
            // Four rows fill _skill1 to _skill4. Each row uses the ability choice prefab from
            // Assets and has its own Choices container.
            for (var i = 1; i <= 4; i++)
            {
                var row = Assets.Rect($"Skill {i}", management.transform);
                abilityPopup.Set($"_skill{i}", row.Add<UIAbilityManagementRow>()
                    .Set("_choiceContainer", Assets.Rect("Choices", row.transform).transform)
                    .Set("_choicePrefab", Assets.AbilityChoicePrefab).Set("_equippedSkillIcon", row.Add<Image>())
                    .Set("_activeRowBackground", Assets.Rect("Background", row.transform).Add<Image>()));
            }

            // The popup manager sits on the UI root and holds both popups, the dimmed screen and a
            // fade time of 0.5.
            var manager = ui.gameObject.Add<UIPopupManager>().Set("_popupContent", content).Set("_dimmedScreen", dimmed)
                .Set("_fadeTime", 0.5f).Set("_powerSelectionPopup", powerPopup).Set("_abilityManagementPopup", abilityPopup)
                .Set("_playerInputChannel", Assets.PlayerInput).Set("_worldState", Assets.WorldState);
            // PowerUpOffered opens the power selection and OpenAbilityPanel opens the ability
            // management; both listeners sit on the UI root.
            Assets.Listen<PowerUpChannelListener, UnityPowerUpEvent>(ui.gameObject, Assets.PowerUpOffered).AddListener(manager.ShowPowerUpSelection);
            Assets.Listen<VoidChannelListener, UnityEvent>(ui.gameObject, Assets.OpenAbilityPanel).AddListener(manager.ShowAbilityManagement);
        }
    }
}
