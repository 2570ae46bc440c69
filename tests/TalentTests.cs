/*
 * Exercises talents end to end in a full game session. Start builds a Session from a
 * comma-separated loadout and silences the training dummies, and Near also walks the player toward
 * them. Each test drives the session with text commands (move, skill, aim, wait, click, panel,
 * dodge) and searches the returned screen text for casts, cooldowns, HUD lines and damage logs.
 * Game events are also raised directly through Assets, and private fields are read or forced by
 * reflection with Get and Set. The tests then assert health, effect stacks and stat values on the
 * player and on Training Dummies 1 to 3, which stand at (-3, 8), (0, 8) and (3, 8).
 */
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
    /// <summary>Talents: casting and aiming, the ability panel, power-up offers, each talent and effect.</summary>
    public class TalentTests
    {
        private static PlayerAvatar Player => Assets.WorldState.PlayerAvatar;

        /// <summary>
        /// Looks a dummy up by its object name; First throws if no unit has that name, so a missing
        /// dummy fails the test here rather than at a later assert.
        /// </summary>
        private static Unit Dummy(int n) => Assets.WorldState.Units.First(u => u.name == "Training Dummy " + n);

        private static TalentDefinition Talent(string name) => Assets.Talents[name];

        /// <summary>A run with the loadout learned; the dummies' own heal, armour and regeneration are stopped.</summary>
        private static Session Start(string loadout)
        {
            // RemoveEmptyEntries makes Start("") an empty loadout instead of one blank talent
            // name.
            var session = new Session(1, loadout.Split(',', System.StringSplitOptions.RemoveEmptyEntries));
            // Health differences in the asserts then come only from each test's own damage and
            // heals.
            foreach (var dummy in Object.FindObjectsOfType<TrainingDummy>()) Object.Destroy(dummy);
            foreach (var unit in Assets.WorldState.Units) unit.Set("_timer", 1e9f);
            return session;
        }

        /// <summary>The same, with the player walked up to (0, 5.3), 2.7 short of Training Dummy 2.</summary>
        private static Session Near(string loadout)
        {
            var session = Start(loadout);
            // Walking along +y for 2.6 s stops the player at (0, 5.3), which puts Dummy 2 at (0,
            // 8) 2.7 away and Dummies 1 and 3 about 4.04 away, since sqrt(3² + 2.7²) ≈ 4.04.
            session.Run("move 0 1");
            session.Wait(2.6f);
            session.Run("stop");
            return session;
        }

        /// <summary>
        /// Damage goes out through the player's stats, so it counts as dealt by the player; the
        /// type defaults to Physical.
        /// </summary>
        private static void Hurt(Unit unit, float value, DamageType type = DamageType.Physical) =>
            Player.Stats.DealDamage(unit, new Damage { Value = value, Type = type });

        [Fact]
        public void SkillsCastOnTapAimWhileHeldCastOnReleaseCancelOnTheSameKeyAndCoolDown()
        {
            var session = Near("CallLightning");
            // Slot 2 is empty with a one-talent loadout, so tapping it casts nothing.
            Assert.DoesNotContain("SpellCast", session.Run("skill 2 tap"));
            // Holding starts aiming: the circle begins on the player at (0.0, 5.3), and the game
            // slows to time scale 0.7 until the release restores 1.0.
            Assert.Contains("aim: area circle r3 at (0.0, 5.3), range 8, time scale 0.7", session.Run("skill 1 hold"));
            // Aiming with (1, 0) moves the circle 5 units along x, within the range of 8.
            Assert.Contains("aim: area circle r3 at (5.0, 5.3)", session.Run("aim 1 0"));
            Assert.Contains("aim: none, time scale 1.0", session.Run("skill 1 release"));
            // Releasing casts, so one second later the skill line shows a cooldown starting with 5
            // and Dummy 3 has lost health from its starting 150.
            Assert.Contains("skills: 1 Call Lightning 5.", session.Run("wait 1"));
            Assert.True(Dummy(3).CurrentHealth < 150);
            // Six seconds lets that cooldown finish before the next taps.
            session.Wait(6);
            // Two taps in a row leave no cooldown running a second later, so the second tap
            // cancels what the first began.
            session.Run("skill 1 tap");
            session.Run("skill 1 tap");
            session.Wait(1);
            Assert.False(Talent("CallLightning").Cooldown.IsRunning);
            // A lone tap then casts; centred on the player, the radius 3 circle reaches Dummy 2,
            // which is 2.7 away.
            session.Run("skill 1 tap");
            Assert.Contains("skills: 1 Call Lightning 5.", session.Run("wait 1"));
            Assert.True(Dummy(2).CurrentHealth < 150);
        }

        [Fact]
        public void ThePanelOpensWithAnActiveTalentAndSwapsOrEquipsSlots()
        {
            var session = Start("Immolate");
            // Immolate alone gives no active talent, so neither the command nor a second of
            // waiting for the backdrop shows the management popup.
            Assert.DoesNotContain("Ability Management", session.Run("panel") + session.Run("wait 1"));
            session = Start("CallLightning,Earthquake");
            session.Run("panel");
            session.Wait(1);
            // Each ui down and select moves Call Lightning one slot lower, first swapping it with
            // Earthquake into slot 2 and then moving it into the empty slot 3.
            session.Run("ui down");
            Assert.Contains("skills: 1 Earthquake ready | 2 Call Lightning ready | 3 - | 4 -", session.Run("select"));
            session.Run("ui down");
            Assert.Contains("skills: 1 Earthquake ready | 2 - | 3 Call Lightning ready | 4 -", session.Run("select"));
            // Cancelling closes the panel; after the one-second wait, slot 1 holds Earthquake and
            // casts on a tap.
            Assert.Contains("Skill 1: (gone)", session.Run("cancel"));
            session.Wait(1);
            Assert.Contains("SpellCast", session.Run("skill 1 tap"));
        }

        [Fact]
        public void APowerUpOffersLearnableTalentsWithQualityColoursAndDisciplineIcons()
        {
            var session = Start("CallLightning");
            // With Call Lightning learned, Conduit can be learned but Lightning Rod cannot, so the
            // offer check in the loop below is not trivially true.
            Assert.True(Player.Talents.CanLearn(Talent("Conduit")));
            Assert.False(Player.Talents.CanLearn(Talent("LightningRod")));
            // The initial power-up is a private field of PrepareForBattle, read by reflection and
            // switched on before the click at (6, 4) and the four-second wait that bring up the
            // offer.
            var powerUp = (PowerUp)Object.FindObjectOfType<PrepareForBattle>().Get("_initialPowerUp");
            powerUp.gameObject.SetActive(true);
            session.Run("click 6 4");
            session.Wait(4);
            var cards = Object.FindObjectsOfType<PowerSelectionCardUI>();
            Assert.Equal(3, cards.Length);
            foreach (var card in cards)
            {
                var talent = (TalentDefinition)card.Get("_talentDefinition");
                // Every offered card must hold a talent that is not yet acquired and that the
                // player can learn.
                Assert.True(!Player.Talents.Acquired.Contains(talent) && Player.Talents.CanLearn(talent));
                Assert.Equal(talent.DisplayName, ((TMPro.TMP_Text)card.Get("_name")).text);
                // The name colour comes from the quality scheme's Text colour and is compared as
                // Color32.
                Assert.Equal(Assets.QualityColors.Scheme(talent.Quality).Text, (Color32)((TMPro.TMP_Text)card.Get("_name")).color);
                Assert.Equal(Assets.DisciplineIcons.Icon(talent.Discipline),
                    ((UnityEngine.UI.Image)card.Get("_disciplineIcon")).sprite);
            }
            Assert.Contains("Card 1/Name: ", session.Run("look"));
        }

        [Fact]
        public void CombatTalentsRaiseCritOnHitsCutCooldownsOnDirectHitsAndHealOnKillingBlows()
        {
            var session = Start("Earthquake,Relentless,RestlessBlades,SecondWind");
            // Two bare player hits take crit chance to 0.2, and one critical hit brings it back to
            // 0.1.
            Assets.PlayerDealtDamage.Raise(new Damage { Value = 10 });
            Assets.PlayerDealtDamage.Raise(new Damage { Value = 10 });
            Assert.Equal(0.2f, Player.Stats.CritChance.Value, 3);
            Assets.PlayerDealtCriticalDamage.Raise();
            Assert.Equal(0.1f, Player.Stats.CritChance.Value, 3);

            // Casting Earthquake starts its cooldown, and a direct hit then takes exactly one
            // second off the time left, checked to two decimals.
            session.Run("skill 1 tap");
            session.Wait(1);
            var left = Talent("Earthquake").Cooldown.TimeLeft;
            Assets.DirectHit.Raise(Dummy(2));
            Assert.Equal(left - 1, Talent("Earthquake").Cooldown.TimeLeft, 2);

            // The player takes 50 from Dummy 2 first, so a health of 170 after the killing blow
            // shows the heal that followed it.
            Dummy(2).Stats.DealDamage(Player.Stats, new Damage { Value = 50 });
            session.Wait(0.1f);
            Assets.KillingBlow.Raise(new Damage());
            session.Wait(0.1f);
            Assert.Equal(170f, Player.Stats.Health, 1);
        }

        [Fact]
        public void FireTalentsBurnAroundTheAttackerAlongTheWaveAndOnTheTrailLeftAfterADodge()
        {
            var session = Near("Immolate,WaveOfFlames");
            // Five direct hits grow Immolate's area display to a local x scale of 7.
            for (var i = 0; i < 5; i++) Assets.DirectHit.Raise(Dummy(2));
            Assert.Equal(7f, ((GameObject)Player.Talents.PowersContainer.GetComponentInChildren<Game.Combat.Talents.ImmolateTalent>()
                .Get("_areaDisplay")).transform.localScale.x);
            session.Wait(1.2f);
            // After 1.2 s Dummy 2, 2.7 away, is burning, while Dummy 1, about 4.04 away, is not.
            Assert.True(Dummy(2).EffectsSystem.Has(Assets.Burn) && !Dummy(1).EffectsSystem.Has(Assets.Burn));
            // Under the gamepad scheme, the tap is followed within 1.5 s by the Wave of Flames
            // damage log.
            session.Run("scheme gamepad");
            session.Run("skill 1 tap");
            Assert.Contains("Wave of Flames dealt", session.Run("wait 1.5"));

            session = Start("BlazingTrail");
            // The clicks and the dodge lay out a walk; 2.5 s after the last click, the log shows
            // Blazing Trail damage and Dummy 2 is burning.
            session.Run("click 1.5 10");
            session.Wait(5.5f);
            session.Run("dodge");
            session.Wait(1.5f);
            session.Run("click 1.5 5");
            session.Wait(4.5f);
            session.Run("click -1.5 3");
            Assert.Contains("Blazing Trail dealt", session.Run("wait 2.5"));
            Assert.True(Dummy(2).EffectsSystem.Has(Assets.Burn));
        }

        [Fact]
        public void StormTalentsStrikeTheNearestWithAShockwaveMarkConduitsOnCritsAndStrikeThem()
        {
            var session = Near("CallLightning,Conduit,LightningRod");
            session.Run("scheme gamepad");
            session.Run("skill 1 tap");
            var log = session.Run("wait 0.5");
            // Within half a second the main strike logs 41 and the shockwave logs 16.
            Assert.Contains("Call Lightning dealt 41", log);
            Assert.Contains("Call Lightning (Shockwave) dealt 16", log);
            var health = Dummy(3).CurrentHealth;
            // Raising the critical-hit event directly marks Dummy 3 with Conduit; 0.3 s later the
            // strike costs 20 × 1.15 × 1.5 − 2.3 = 32.2 health, within 0.1.
            Player.Stats.OnCriticalHitDealt.Invoke(Dummy(3).Stats);
            Assert.True(Dummy(3).EffectsSystem.Has(Assets.Conduit));
            session.Wait(0.3f);
            Assert.Equal(20f * 1.15f * 1.5f - 2.3f, health - Dummy(3).CurrentHealth, 1); // half strength, Conduit's +50%, less armour
        }

        [Fact]
        public void EarthTalentsShakeTheGroundLengthenItHoldDamageOnTheHUDAndReleaseIt()
        {
            var session = Near("Earthquake,Aftershock");
            session.Run("skill 1 tap");
            Assert.Contains("Earthquake dealt", session.Run("wait 1.5"));
            // A slam raised at the origin plays the Stomp event within 0.1 s.
            Assets.SlamAttack.Raise(Vector3.zero);
            Assert.Contains("event:/Talents/Stomp", session.Run("wait 0.1"));

            session = Near("ObsidianScale,TectonicPressure");
            // The 60 damage to the player is held rather than lost: the HUD shows the stagger bar
            // at 95% with 60 held.
            Dummy(2).Stats.DealDamage(Player.Stats, new Damage { Value = 60 });
            Assert.Contains("stagger bar: 95%, held 60", session.Run("wait 0.5"));
            // Casting releases the held damage as Tectonic Pressure, and three seconds later
            // health lies between 160 and 180.
            session.Run("skill 1 tap");
            Assert.Contains("Tectonic Pressure dealt", session.Run("wait 0.5"));
            session.Wait(3);
            Assert.InRange(Player.Stats.Health, 160f, 180f);
        }

        [Fact]
        public void BloodTalentsBleedOnFrenzyAndCritsDuplicateStacksBuffDamageHealAndBurst()
        {
            var session = Start("CrimsonFrenzy,DeepWounds,RelentlessButcher,BloodInTheWater,ThirstForBlood,SanguineBurst");
            var powers = Player.Talents.PowersContainer;
            // Forcing both trigger chances to 1 makes both procs certain.
            powers.GetComponentInChildren<Game.Combat.Talents.CrimsonFrenzyTalent>().Set("_triggerChance", 1f);
            powers.GetComponentInChildren<Game.Combat.Talents.RelentlessButcherTalent>().Set("_triggerChance", 1f);
            var effects = Dummy(2).EffectsSystem;
            var hit = new Damage { Value = 100, TargetUnit = Dummy(2).Stats };
            // Before any skill is cast, a hit applies no Bleed.
            Assets.PlayerDealtDamage.Raise(hit);
            Assert.False(effects.Has(Assets.Bleed));
            session.Run("skill 1 tap");
            session.Wait(1);
            // After a cast, a hit and a critical hit leave 3 Bleed stacks; the second critical hit
            // adds two more, for 5.
            Assets.PlayerDealtDamage.Raise(hit);
            Player.Stats.OnCriticalHitDealt.Invoke(Dummy(2).Stats);
            Assert.Equal(3, effects.NumberOfStacks(Assets.Bleed));
            Assert.Contains("event:/Talents/DeepWounds", session.Run("wait 0.1"));
            Player.Stats.OnCriticalHitDealt.Invoke(Dummy(2).Stats);
            Assert.Equal(5, effects.NumberOfStacks(Assets.Bleed));
            // Dummy 2's BeforeDamageDealt now turns 40 into 50, a 25% rise.
            Assert.Equal(50f, Dummy(2).Stats.BeforeDamageDealt.Invoke(new Damage { Value = 40 }).Value);
            Assert.NotNull(Object.FindObjectOfType<BloodInTheWaterVFX>());

            // The player loses 50 and then heals on the next hit against the bleeding target,
            // ending at 165.
            Dummy(2).Stats.DealDamage(Player.Stats, new Damage { Value = 50 });
            session.Wait(0.1f);
            Assets.PlayerDealtDamage.Raise(hit);
            session.Wait(0.1f);
            Assert.Equal(165f, Player.Stats.Health, 1);

            session.Run("scheme gamepad");
            // Sanguine Burst sits in slot 2; its explosion clears every Bleed stack and removes
            // the Blood in the Water visual.
            session.Run("skill 2 tap");
            var screen = session.Run("wait 1");
            Assert.Contains("Sanguine Burst (Explosion) dealt", screen);
            Assert.False(effects.Has(Assets.Bleed));
            Assert.Null(Object.FindObjectOfType<BloodInTheWaterVFX>());
        }

        [Fact]
        public void BleedStacksTickAndShowIconsBurnStacksAndConduitRaisesStormDamageTaken()
        {
            var session = Start("");
            // With no talents learned, the effects are applied straight to the dummies with the
            // player as source.
            for (var i = 0; i < 3; i++) Dummy(1).EffectsSystem.Apply(Assets.Bleed, Player.Stats);
            for (var i = 0; i < 2; i++) Dummy(2).EffectsSystem.Apply(Assets.Burn, Player.Stats);
            Dummy(3).EffectsSystem.Apply(Assets.Conduit, Player.Stats);
            var screen = session.Run("wait 1.1");
            Assert.Contains("Training Dummy 1: (-3.0, 8.0) health 147/150 | bar 147 armor 10 bleed x3", screen);
            // The expected loss traces as 0.05 × 3 × 150 = 22.5, then / 6 = 3.75, then × 0.9 =
            // 3.375, so health is 146.625, shown rounded as 147.
            Assert.Equal(150f - 0.05f * 3 * 150 / 6 * 0.9f, Dummy(1).CurrentHealth, 2);
            Assert.Contains("Training Dummy 2: (0.0, 8.0) health 145/150 | bar 145 armor 10 burn x2", screen);
            Assert.Contains("conduit x1", screen);
            // Storm damage of 20 to the Conduit-marked Dummy 3 costs it between 27 and 30 health.
            Hurt(Dummy(3), 20, DamageType.Storm);
            session.Wait(0.1f);
            Assert.InRange(150f - Dummy(3).CurrentHealth, 27f, 30f);
            // After six more seconds, no bleed stack is left on the HUD or on Dummy 1.
            Assert.DoesNotContain("bleed x", session.Run("wait 6"));
            Assert.False(Dummy(1).EffectsSystem.Has(Assets.Bleed));
        }

        [Fact]
        public void HealRestoresObsidianScalesHoldAndGiveBackDamageAndProtectedArmoursUpToInvulnerable()
        {
            var session = Start("");
            Hurt(Dummy(1), 100);
            session.Wait(0.1f);
            // A Heal that Dummy 1 applies to itself brings it back to 75 after the 100 damage.
            Dummy(1).EffectsSystem.Apply(Assets.Heal, Dummy(1).Stats);
            session.Wait(0.1f);
            Assert.Equal(75f, Dummy(1).CurrentHealth, 2);

            Dummy(2).EffectsSystem.Apply(Assets.ObsidianScales, Dummy(2).Stats);
            // Under Obsidian Scales, health stays at 150 right after 60 damage; after 3.5 s the
            // damage lands as 60 × 0.9 = 54, leaving 96.
            Hurt(Dummy(2), 60);
            session.Wait(0.1f);
            Assert.Equal(150f, Dummy(2).CurrentHealth);
            session.Wait(3.5f);
            Assert.Equal(150f - 60f * 0.9f, Dummy(2).CurrentHealth, 1);

            // With base armour 50, one Protected shows armour 75, and two more applications make
            // Dummy 3 invulnerable.
            Dummy(3).Stats.Armor.UpdateBaseValue(50);
            Dummy(3).EffectsSystem.Apply(Assets.Protected, Dummy(3).Stats);
            Assert.Contains("bar 150 armor 75", session.Run("wait 0.1"));
            Dummy(3).EffectsSystem.Apply(Assets.Protected, Dummy(3).Stats);
            Dummy(3).EffectsSystem.Apply(Assets.Protected, Dummy(3).Stats);
            Assert.Contains("Training Dummy 3: (3.0, 8.0) health 150/150 | bar 150 invulnerable", session.Run("wait 0.6"));
            // The 50 damage dealt while invulnerable costs nothing, and after 12 s the armour is
            // back to its base of 50.
            Hurt(Dummy(3), 50);
            session.Wait(12);
            Assert.Equal(150f, Dummy(3).CurrentHealth);
            Assert.Contains("bar 150 armor 50", session.Run("look"));
        }
    }
}
