using System.Linq;
using NorraVan.Game.AI;
using NorraVan.Game.Combat;
using NorraVan.Game.Data;
using NorraVan.Game.Level.Interactable;
using NorraVan.Game.Player;
using NorraVan.Host;
using NorraVan.Host.Content;
using UnityEngine;
using Xunit;

namespace NorraVan.Tests
{
    /// <summary>Talents (issue 5): casting and aiming, the ability panel, power-up offers, each talent and effect.</summary>
    public class TalentTests
    {
        private static PlayerAvatar Player => Assets.WorldState.PlayerAvatar;

        private static Unit Dummy(int n) => Assets.WorldState.Units.First(u => u.name == "Training Dummy " + n);

        private static TalentDefinition Talent(string name) => Assets.Talents[name];

        /// <summary>A run with the loadout learned; the dummies' own heal and armour timers are stopped.</summary>
        private static Session Start(string loadout)
        {
            var session = new Session(1, loadout.Split(','));
            foreach (var dummy in Object.FindObjectsOfType<TrainingDummy>()) dummy.CancelInvoke();
            return session;
        }

        private static void Hurt(Unit unit, float value, DamageType type = DamageType.Physical) =>
            Player.Stats.DealDamage(unit, new Damage { Value = value, Type = type });

        [Fact]
        public void SkillsCastOnTapAimWhileHeldCastOnReleaseCancelOnTheSameKeyAndCoolDown()
        {
            var session = Start("CallLightning");
            Assert.DoesNotContain("SpellCast", session.Run("skill 2 tap"));
            session.Run("move 0 1");
            session.Wait(2.6f);
            session.Run("stop");
            Assert.Contains("aim: area circle r3 at (0.0, 5.3), range 8, time scale 0.7", session.Run("skill 1 hold"));
            Assert.Contains("aim: area circle r3 at (5.0, 5.3)", session.Run("aim 1 0"));
            Assert.Contains("aim: none, time scale 1.0", session.Run("skill 1 release"));
            Assert.Contains("skills: 1 Call Lightning 5.", session.Run("wait 1"));
            Assert.True(Dummy(3).CurrentHealth < 150);
            session.Wait(6);
            session.Run("skill 1 tap");
            session.Run("skill 1 tap");
            Assert.Contains("skills: 1 Call Lightning ready", session.Run("wait 1"));
            session.Run("skill 1 tap");
            Assert.Contains("skills: 1 Call Lightning 5.", session.Run("wait 1"));
            Assert.True(Dummy(2).CurrentHealth < 150);
        }

        [Fact]
        public void ThePanelOpensWithAnActiveTalentAndSwapsOrEquipsSlots()
        {
            var session = Start("Immolate");
            Assert.DoesNotContain("Ability Management", session.Run("panel") + session.Run("wait 1"));
            session = Start("CallLightning,Earthquake");
            session.Run("panel");
            session.Wait(1);
            session.Run("ui down");
            Assert.Contains("skills: 1 Earthquake ready | 2 Call Lightning ready | 3 - | 4 -", session.Run("select"));
            session.Run("ui down");
            Assert.Contains("skills: 1 Earthquake ready | 2 - | 3 Call Lightning ready | 4 -", session.Run("select"));
            Assert.Contains("Skill 1: (gone)", session.Run("cancel"));
            Assert.Contains("SpellCast", session.Run("skill 1 tap"));
        }

        [Fact]
        public void APowerUpOffersLearnableTalentsWithQualityColoursAndDisciplineIcons()
        {
            var session = Start("CallLightning");
            Assert.True(Player.Talents.CanLearn(Talent("Conduit")));
            Assert.False(Player.Talents.CanLearn(Talent("LightningRod")));
            var powerUp = (PowerUp)Object.FindObjectOfType<PrepareForBattle>().Get("_initialPowerUp");
            powerUp.gameObject.SetActive(true);
            session.Run("click 6 4");
            session.Wait(4);
            var cards = Object.FindObjectsOfType<PowerSelectionCardUI>();
            Assert.Equal(3, cards.Length);
            foreach (var card in cards)
            {
                var talent = (TalentDefinition)card.Get("_talentDefinition");
                Assert.True(!Player.Talents.Acquired.Contains(talent) && Player.Talents.CanLearn(talent));
                Assert.Equal(talent.DisplayName, ((TMPro.TMP_Text)card.Get("_name")).text);
                Assert.Equal(Assets.QualityColors.Scheme(talent.Quality).Text, (Color32)((TMPro.TMP_Text)card.Get("_name")).color);
                Assert.Equal(Assets.DisciplineIcons.Icon(talent.Discipline),
                    ((UnityEngine.UI.Image)card.Get("_disciplineIcon")).sprite);
            }
            Assert.Contains("Card 1/Name: ", session.Run("look"));
        }
    }
}
