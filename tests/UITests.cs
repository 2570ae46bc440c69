/*
 * Checks health bars and popups by building each one by hand. Objects start inactive through
 * TestKit.Off, their private fields are filled by reflection with Set, and then activation wakes
 * them while Engine.Step or Run advances frames. Every test begins with Engine.Reset so no objects
 * carry over from the previous one. The power and ability popups open through a shared
 * UIPopupManager, so the tests run 1.2 s to let its one-second dim finish before sending input.
 */
using System.Collections.Generic;
using MoreMountains.Tools;
using NorraVan.Game.AI;
using NorraVan.Game.AI.Systems;
using NorraVan.Game.Combat.Effects.Bleed;
using NorraVan.Game.Combat.Effects.Burn;
using NorraVan.Game.Combat.Effects.Conduit;
using NorraVan.Game.Data;
using NorraVan.Game.Level.Interactable;
using NorraVan.Game.UI.Popup;
using NorraVan.Game.UI.TrackedObjects.HealthBar;
using NorraVan.Host.Content;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static NorraVan.Tests.TestKit;

namespace NorraVan.Tests
{
    /// <summary>The health bars and popups.</summary>
    public class UITests
    {
        /// <summary>
        /// Creates a child with a RectTransform; passing false to SetParent keeps its local
        /// position and scale rather than its world ones.
        /// </summary>
        static GameObject Part(string name, Transform parent)
        {
            var go = new GameObject(name, typeof(RectTransform));
            go.transform.SetParent(parent, false);
            return go;
        }

        /// <summary>
        /// The talent gets an empty description and an empty custom stat list, the parts that the
        /// cards and choices read.
        /// </summary>
        static TalentDefinition Talent(string name) => Kit.Asset<TalentDefinition>(name).Set("_description", "")
            .Set("_stats", Kit.Asset<AbilityStats>(name).Set("_customStats", new List<AbilityStat>()));

        // The shared backdrop; popups open through it and show once it has dimmed (1 s).
        static UIPopupManager Popups(UIPowerSelectionPopup power, UIActiveAbilityManagementPopup abilities)
        {
            // Building the manager inactive puts its fields in place before it wakes on
            // SetActive(true).
            var go = Off("popups");
            var manager = go.Add<UIPopupManager>().Set("_popupContent", new GameObject("content"))
                .Set("_dimmedScreen", new GameObject("dim").Add<CanvasGroup>())
                .Set("_powerSelectionPopup", power).Set("_abilityManagementPopup", abilities);
            go.SetActive(true);
            return manager;
        }

        [Fact]
        public void ANewlyAssignedHealthBarSnapsToItsUnit()
        {
            Engine.Reset();
            var camera = new GameObject("camera") { tag = "MainCamera" }.Add<Camera>();
            var go = Part("bar", null);
            go.SetActive(false);
            var bar = go.Add<HealthBar>();
            // Each container and display field gets its own child object under the bar.
            foreach (var field in new[] { "_barContainer", "_bleedStacksContainer", "_burnStacksContainer", "_freezeStacksContainer",
                         "_conduitStacksContainer", "_poisonStacksContainer", "_protectedDisplay", "_invulnerableDisplay" })
                bar.Set(field, Part(field, go.transform));
            // One text component fills every text field, so the check at the end sees whatever the
            // bar last wrote to any of them.
            var text = go.Add<TextMeshProUGUI>();
            bar.Set("_channelBarContainer", Part("channel", go.transform).transform).Set("_fillImage", go.Add<Image>())
                .Set("_healthPointContainer", Part("points", go.transform).transform).Set("_healthPointText", text)
                .Set("_statusText", text).Set("_armorValue", text).Set("_canvasGroup", go.Add<CanvasGroup>())
                .Set("_statusTextOpacity", go.Add<CanvasGroup>()).Set("_progressBar", go.Add<MMProgressBar>())
                .Set("_settings", Kit.Asset<GameSettings>("settings"));
            // The canvas and camera are set before activation, together with the fields above.
            bar.Canvas = new GameObject("canvas").Add<Canvas>();
            bar.MainCamera = camera;
            go.SetActive(true);
            Engine.Step();

            var world = Kit.Asset<WorldState>("world");
            // The effect definitions go on the world state that every gnoll shares.
            world.StackableEffectDefinitions = new StackableEffectDefinitions { Bleed = Kit.Asset<BleedEffectDefinition>("Bleed"),
                Burn = Kit.Asset<BurnEffectDefinition>("Burn"), Conduit = Kit.Asset<ConduitEffectDefinition>("Conduit") };
            // Each gnoll has 100 health, and its effect and status systems are registered with the
            // unit before use.
            Unit Gnoll(Vector3 at)
            {
                var gnoll = Off("gnoll");
                gnoll.transform.position = at;
                var unit = gnoll.Add<Unit>().Set("_stats", Stats(100f)).Set("_worldState", world)
                    .Set("_effectsSystem", gnoll.Add<EffectsSystem>()).Set("_statusSystem", gnoll.Add<StatusSystem>())
                    .Set("_healthBarSystem", gnoll.Add<HealthBarSystem>().Set("_focusPoint", gnoll.transform));
                unit.EffectsSystem.Register(unit, unit);
                unit.StatusSystem.Register(unit);
                return unit;
            }

            // One step after assignment, the bar's anchored position equals the gnoll's screen
            // point from the camera, with no gradual move.
            var first = Gnoll(new Vector3(5f, 0f, 3f));
            bar.Assign(first);
            Engine.Step();
            Assert.Equal((Vector2)camera.WorldToScreenPoint(first.Position), ((RectTransform)bar.transform).anchoredPosition);

            // Released and given to another unit, the bar no longer follows the first one's health.
            bar.Unassign();
            bar.Assign(Gnoll(new Vector3(-5f, 0f, 3f)));
            // Setting the first gnoll's health to 40 must not change the shared text to "40".
            first.Stats.ObservableHealth.Value = 40f;
            Assert.NotEqual("40", text.text);
        }

        [Fact]
        public void ThePowerCursorStaysOffHiddenCards()
        {
            Engine.Reset();
            // The three cards share one image and one text each, along with the quality and
            // discipline data assets.
            var input = Kit.Asset<UIInputChannel>("ui");
            var go = Off("power");
            var cards = new PowerSelectionCardUI[3];
            for (int i = 0; i < 3; i++)
            {
                var card = Part("card", go.transform);
                var image = card.Add<Image>();
                var text = card.Add<TextMeshProUGUI>();
                cards[i] = card.Add<PowerSelectionCardUI>().Set("_name", text).Set("_desc", text).Set("_powerIcon", image)
                    .Set("_iconFrame", image).Set("_disciplineIcon", image).Set("_canvasGroup", card.Add<CanvasGroup>())
                    .Set("_qualityColors", Kit.Asset<TalentQualityColorScheme>("quality"))
                    .Set("_disciplineColors", Kit.Asset<TalentDisciplineData>("disciplines"));
            }

            var popup = go.Add<UIPowerSelectionPopup>().Set("_worldState", World()).Set("_uiInputChannel", input)
                .Set("_card1", cards[0]).Set("_card2", cards[1]).Set("_card3", cards[2]);
            Popups(popup, Off("abilities").Add<UIActiveAbilityManagementPopup>());
            // A power-up that rolled a single talent.
            popup.OpenPopup(Off("power up").Add<PowerUp>().Set("_talent1", Talent("Fireball")));
            // The 1.2 s covers the one-second backdrop dim before input is sent.
            Run(1.2f);
            // With only one talent rolled, cards 2 and 3 are hidden, so moving down must leave the
            // cursor on card 1.
            input.OnMove.Invoke(Vector2.down);
            Assert.True(cards[0].ActiveRow);
        }

        [Fact]
        public void APopupOpenedWhileTheLastOneFadesOutStaysOpen()
        {
            Engine.Reset();
            var channel = Kit.Asset<PlayerInputChannel>("input");
            // The backdrop fades in fully, fades out for 0.5 s, then fades in again, and after 0.7
            // s the content must still be active.
            var manager = Popups(Off("power").Add<UIPowerSelectionPopup>(),
                Off("abilities").Add<UIActiveAbilityManagementPopup>()).Set("_playerInputChannel", channel);
            var content = (GameObject)manager.Get("_popupContent");
            manager.BackdropFadeIn();
            Run(1.2f);
            manager.BackdropFadeOut();
            Run(0.5f);
            manager.BackdropFadeIn();
            Run(0.7f);
            Assert.True(content.activeSelf);
        }

        [Fact]
        public void TheAbilityPopupOpensWithTheFirstSlotHighlighted()
        {
            Engine.Reset();
            var world = World();
            var fireball = Talent("Fireball");
            // Fireball is the only active talent the popup can offer.
            world.PlayerAvatar.Talents.ActiveTalents.Add(fireball);
            var input = Kit.Asset<UIInputChannel>("ui");
            UIAbilityManagementChoice choice;
            // The choice template is made inside Engine.Assets(), and each row gets it as
            // _choicePrefab.
            using (Engine.Assets())
            {
                var entry = new GameObject("choice");
                choice = entry.Add<UIAbilityManagementChoice>().Set("_canvasGroup", entry.Add<CanvasGroup>())
                    .Set("_skillIcon", entry.Add<Image>()).Set("_border", entry.Add<Image>())
                    .Set("_disabledOverlay", Part("overlay", entry.transform));
            }

            var go = Off("abilities");
            var popup = go.Add<UIActiveAbilityManagementPopup>().Set("_worldState", world).Set("_uiInputChannel", input);
            // All four skill rows get a container, the shared choice template, an equipped icon
            // and a background image.
            foreach (var slot in new[] { "_skill1", "_skill2", "_skill3", "_skill4" })
            {
                var row = Part(slot, go.transform);
                popup.Set(slot, row.Add<UIAbilityManagementRow>().Set("_choiceContainer", row.transform).Set("_choicePrefab", choice)
                    .Set("_equippedSkillIcon", row.Add<Image>()).Set("_activeRowBackground", row.Add<Image>()));
            }

            Popups(Off("power").Add<UIPowerSelectionPopup>(), popup);
            // A select after the dim puts Fireball into skill slot 1, so the first slot must be
            // the highlighted one.
            popup.OpenPopup(true);
            Run(1.2f);
            input.OnSelect.Invoke();
            Assert.Equal(fireball, world.PlayerAvatar.Talents.SkillSlot1.Value);
        }
    }
}
