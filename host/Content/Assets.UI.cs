/*
 * Builds the UI assets in code: two scene-level assets, placeholder icon sprites, the talent
 * colour and icon data, the health-bar and ability-choice prefabs, the status VFX objects and the
 * danger indicator. Each object is made with Kit, and its serialized fields are filled by name
 * through Set. Set's reflection lookup throws MissingFieldException when a name does not match, so
 * a misspelled field fails while the assets are being built. CreateUI reads WorldState and
 * GameSettings, so it relies on Create having set those first. The boot and UI scene builders
 * later take the fields it fills. Rect and Text are the helpers the UI objects here are built
 * with.
 */
using MoreMountains.Tools;
using NorraVan.Game.Data;
using NorraVan.Game.Data.Level;
using NorraVan.Game.Enums;
using NorraVan.Game.Gameplay.VFX;
using NorraVan.Game.Indicator;
using NorraVan.Game.UI.TrackedObjects.HealthBar;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using WalldoffStudios.Indicators;

namespace NorraVan.Host.Content
{
    /// <summary>
    /// The UI's assets (levels the boot scene loads, icons, colour schemes, the health bar and the
    /// ability-choice prefabs) and the boot managers' VFX prefabs.
    /// </summary>
    public static partial class Assets
    {
        public static SceneLevel UILevel, HubLevel;
        public static Sprite KeyboardIcon, PS4GamepadIcon, PS5GamepadIcon;
        public static TalentQualityColorScheme QualityColors;
        public static TalentDisciplineData DisciplineIcons;
        public static HealthBar HealthBarPrefab;
        public static UIAbilityManagementChoice AbilityChoicePrefab;
        public static StatusIndicator BurnVFX, ConduitVFX, HealVFX, BleedVFX, StunVFX;
        public static GameObject HitVFX, DashTrail;
        public static DetachedFollowingObject DashVFX;
        public static DangerIndicator DangerIndicator;

        static partial void CreateUI()
        {
            // Each scene's level asset is a Kit.Asset whose private _level gets the matching
            // Levels value. Only the hub also sets _requirePlayer to true.
            UILevel = Kit.Asset<SceneLevel>("UI").Set("_level", Levels.UI);
            HubLevel = Kit.Asset<SceneLevel>("AuglenHub").Set("_level", Levels.AuglenHub).Set("_requirePlayer", true);
            KeyboardIcon = new Sprite { name = "Keyboard" };
            PS4GamepadIcon = new Sprite { name = "PS4 Gamepad" };
            PS5GamepadIcon = new Sprite { name = "PS5 Gamepad" };

            // Each quality tier gets its text colour and its frame colour in separate fields. Set
            // returns the asset itself, so the calls chain on one object.
            QualityColors = Kit.Asset<TalentQualityColorScheme>("Talent Quality")
                .Set("_commonText", (Color32)Color.white).Set("_commonFrame", new Color32(128, 128, 128, 255))
                .Set("_rareText", (Color32)Color.blue).Set("_rareFrame", (Color32)Color.blue)
                .Set("_epicText", new Color32(160, 50, 240, 255)).Set("_epicFrame", new Color32(160, 50, 240, 255))
                .Set("_legendaryText", (Color32)Color.yellow).Set("_legendaryFrame", (Color32)Color.yellow);
            DisciplineIcons = Kit.Asset<TalentDisciplineData>("Talent Discipline");
            // Each discipline name builds both the field name and the sprite name: "fire" sets
            // _fireIcon to a sprite named "fire".
            foreach (var discipline in new[] { "combat", "fire", "storm", "earth", "blood" })
                DisciplineIcons.Set($"_{discipline}Icon", new Sprite { name = discipline });

            // CreateHealthBar reads WorldState and GameSettings, so this call must come after
            // Create has set them.
            HealthBarPrefab = CreateHealthBar();

            // The choice is a root-level UI object; the ability management rows in the UI scene
            // take it as their choice prefab.
            var choice = Rect("Ability Choice", null);
            // The icon Image and the CanvasGroup sit on the choice object itself and the border on
            // a child. The disabled overlay child starts inactive.
            AbilityChoicePrefab = choice.Add<UIAbilityManagementChoice>().Set("_canvasGroup", choice.Add<CanvasGroup>())
                .Set("_skillIcon", choice.Add<Image>()).Set("_border", Rect("Border", choice.transform).Add<Image>())
                .Set("_disabledOverlay", Rect("Disabled", choice.transform, false))
                .Set("_disabledColor", new Color32(128, 128, 128, 255)).Set("_pickedColor", (Color32)Color.yellow)
                .Set("_freeToPickColor", (Color32)Color.white);

            // Each status effect gets its own plain object carrying a StatusIndicator; the boot
            // scene's VFX manager receives all five.
            StatusIndicator Status(string name) => Kit.Make(name).Add<StatusIndicator>();
            BurnVFX = Status("Burn VFX");
            ConduitVFX = Status("Conduit VFX");
            HealVFX = Status("Heal VFX");
            BleedVFX = Status("Bleed VFX");
            StunVFX = Status("Stun VFX");
            HitVFX = Kit.Make("Hit VFX");
            DashTrail = Kit.Make("Dash Trail");
            DashVFX = Kit.Make("Dash VFX").Add<DetachedFollowingObject>();
            // The area indicator is built under the danger object first, so both it and its
            // Settings can be handed to the DangerIndicator.
            var danger = Kit.Make("Danger Indicator");
            var area = Indicator<TargetIndicator>("Area", danger);
            DangerIndicator = danger.Add<DangerIndicator>().Set("_areaIndicator", area).Set("_areaIndicatorSettings", area.Settings);
        }

        /// <summary>
        /// A UI object (with a RectTransform), as the game's UI code casts its transforms.
        /// </summary>
        public static GameObject Rect(string name, Transform parent, bool active = true)
        {
            // Passing RectTransform to the GameObject constructor gives the object a RectTransform
            // from the start instead of a plain Transform.
            var go = new GameObject(name, typeof(RectTransform));
            // Passing false keeps the local position, rotation and scale, so children sit relative
            // to their parent. A null parent leaves the object at the scene root.
            if (parent != null) go.transform.SetParent(parent, false);
            go.SetActive(active);
            return go;
        }

        public static TMP_Text Text(string name, Transform parent, string text = "")
        {
            // The label goes on its own child object made by Rect, and the empty default text
            // leaves it blank.
            var label = Rect(name, parent).Add<TextMeshProUGUI>();
            label.text = text;
            return label;
        }

        private static HealthBar CreateHealthBar()
        {
            var go = Rect("HealthBar", null);
            var bar = Rect("Bar", go.transform);
            var channel = Rect("Channel", go.transform);
            var points = Rect("Health Points", go.transform);
            var status = Rect("Status", go.transform);
            var protectedFrame = Rect("Protected", go.transform, false);
            var stacks = Rect("Stacks", go.transform);
            // Stacks builds a container under "Stacks" with five children, named "Stack 1" to
            // "Stack 5". It is only called after stacks has been assigned.
            GameObject Stacks(string name)
            {
                var container = Rect(name, stacks.transform);
                for (var i = 0; i < 5; i++) Rect($"Stack {i + 1}", container.transform);
                return container;
            }

            // The status CanvasGroup starts at alpha 0, and the protected frame and invulnerable
            // display start inactive. The armor label is a child of the protected frame, so it is
            // hidden whenever that frame is inactive. Each Stacks call adds one named container.
            return go.Add<HealthBar>().Set("_player", WorldState).Set("_settings", GameSettings)
                .Set("_progressBar", bar.Add<MMProgressBar>()).Set("_barContainer", bar).Set("_notTargetedUnitOpacity", 0.5f)
                .Set("_canvasGroup", go.Add<CanvasGroup>()).Set("_channelBarContainer", channel.transform)
                .Set("_fillImage", channel.Add<Image>()).Set("_statusText", status.Add<TextMeshProUGUI>())
                .Set("_statusTextOpacity", status.Add<CanvasGroup>().Set("alpha", 0f))
                .Set("_healthPointContainer", points.transform).Set("_healthPointText", Text("Text", points.transform))
                .Set("_protectedDisplay", protectedFrame).Set("_invulnerableDisplay", Rect("Invulnerable", go.transform, false))
                .Set("_armorValue", Text("Armor", protectedFrame.transform)).Set("_stacksContainer", stacks.transform)
                .Set("_bleedStacksContainer", Stacks("Bleed")).Set("_burnStacksContainer", Stacks("Burn"))
                .Set("_freezeStacksContainer", Stacks("Freeze")).Set("_conduitStacksContainer", Stacks("Conduit"))
                .Set("_poisonStacksContainer", Stacks("Poison"));
        }
    }
}
