/*
 * Creates the effect definitions and every talent, and writes a text readout of the player's
 * talents at runtime. CreateTalents first builds the six effects and gives Bleed, Burn and Conduit
 * to WorldState. It then fills TalentStorage and the Talents dictionary discipline by discipline
 * through Define, which makes each talent's definition and prefab. Prerequisite names are looked
 * up in Talents at definition time, so a talent must be defined after the talents it names.
 * Prefabs are hooked to gameplay channels through Listen, which adds a channel listener component
 * to the prefab's GameObject and subscribes one of the talent's methods. DescribeTalents finds
 * live scene objects and writes lines into a dictionary the caller owns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FMODUnity;
using MoreMountains.Feedbacks;
using MoreMountains.Tools;
using NorraVan.Game.AI;
using NorraVan.Game.ChannelSystem.Listeners;
using NorraVan.Game.Combat;
using NorraVan.Game.Combat.Effects.Bleed;
using NorraVan.Game.Combat.Effects.Burn;
using NorraVan.Game.Combat.Effects.Conduit;
using NorraVan.Game.Combat.Effects.Heal;
using NorraVan.Game.Combat.Effects.ObsidianScales;
using NorraVan.Game.Combat.Effects.Protected;
using NorraVan.Game.Combat.Talents;
using NorraVan.Game.Data;
using NorraVan.Game.Data.Storage;
using NorraVan.Game.Enums;
using NorraVan.Game.Enums.Tags;
using NorraVan.Game.Gameplay.Environment;
using NorraVan.Game.Gameplay.VFX;
using NorraVan.Game.UI;
using Qualador.Library.ChannelSystem.Listeners;
using UnityEngine;
using UnityEngine.Events;
using WalldoffStudios.Indicators;

namespace NorraVan.Host.Content
{
    /// <summary>
    /// The talents (definitions, prefabs with their channel listeners), the effects and the area
    /// effects they spawn.
    /// </summary>
    public static partial class Assets
    {
        /// <summary>
        /// Receives every definition in the order Define is called.
        /// </summary>
        public static TalentStorage TalentStorage;
        /// <summary>Talent definitions by asset name (the --loadout names), any letter case.</summary>
        public static Dictionary<string, TalentDefinition> Talents;

        /// <summary>
        /// Effect definitions shared by talents, the health orb and WorldState.
        /// </summary>
        public static BleedEffectDefinition Bleed;
        public static BurnEffectDefinition Burn;
        public static ConduitEffectDefinition Conduit;
        public static HealEffectDefinition Heal;
        public static ObsidianScalesEffectDefinition ObsidianScales;
        public static ProtectedEffectDefinition Protected;

        static partial void CreateTalents()
        {
            // Bleed stacks to 5, each stack with its own timer (IndividualTtl), lasts 6 s, ticks
            // every 1 s and takes 5 % health per stack.
            Bleed = Effect<BleedEffectDefinition>("Bleed", Stats("Bleed", duration: 6, interval: 1,
                custom: Stat("HealthPercentPerStack", AbilityStatType.PercentDamage, 0.05f)), 5, StackType.IndividualTtl);
            // Burn stacks to 5 with the default Refresh stacking and deals 3 fire per 1 s tick for
            // 4 s.
            Burn = Effect<BurnEffectDefinition>("Burn", Stats("Burn", damage: 3, type: DamageType.Fire, duration: 4, interval: 1), 5);
            // With no maxStacks argument, Conduit gets 0 and is marked not stackable.
            Conduit = Effect<ConduitEffectDefinition>("Conduit", Stats("Conduit", duration: 5, interval: 1,
                custom: Stat("StormDamage", AbilityStatType.StatBuff, 0.5f)));
            Heal = Effect<HealEffectDefinition>("Heal", Stats("Heal", duration: 1, interval: 1,
                custom: Stat("RestoreHealthPercentage", AbilityStatType.PercentHealing, 0.1f)));
            ObsidianScales = Effect<ObsidianScalesEffectDefinition>("Obsidian Scales", Stats("ObsidianScales", interval: 0.5f,
                custom: Stat("DamageBumpTime", AbilityStatType.Duration, 3)));
            // ObsidianScales has no duration and is flagged infinite instead.
            ObsidianScales.Set("_isInfinite", true);
            Protected = Effect<ProtectedEffectDefinition>("Protected", Stats("Protected", duration: 12, interval: 0.5f,
                custom: Stat("Armor", AbilityStatType.StatBuff, 0.5f)), 3);
            WorldState.StackableEffectDefinitions = new StackableEffectDefinitions { Bleed = Bleed, Burn = Burn, Conduit = Conduit };

            TalentStorage = Kit.Asset<TalentStorage>("TalentStorage");
            // Created before any Define, because Define both writes each talent here and reads
            // prerequisites from here.
            Talents = new Dictionary<string, TalentDefinition>(StringComparer.OrdinalIgnoreCase);
            // The disciplines run in this order; each prerequisite named in the methods below is
            // defined earlier in the same method.
            CreateCombatTalents();
            CreateFireTalents();
            CreateStormTalents();
            CreateEarthTalents();
            CreateBloodTalents();
        }

        private static void CreateCombatTalents()
        {
            var relentless = Define<RelentlessTalent>("Relentless", "Relentless", TalentDiscipline.Combat, TalentQuality.Common,
                Stats("Relentless", custom: Stat("CritBuff", AbilityStatType.StatBuff, 0.05f)),
                "Each hit that is not critical raises your critical chance by {CritBuff} until your next critical hit.");
            // Every dealt hit goes to IncreaseBuff, and the critical-damage channel calls
            // ResetBuff with no payload.
            Listen<DamageChannelListener, Damage>(relentless, PlayerDealtDamage, relentless.IncreaseBuff);
            Listen(relentless, PlayerDealtCriticalDamage, relentless.ResetBuff);

            var blades = Define<RestlessBladesTalent>("RestlessBlades", "Restless Blades", TalentDiscipline.Combat, TalentQuality.Rare,
                Stats("RestlessBlades", duration: 1), "Each weapon hit cuts the running cooldowns of your skills by {Duration}.");
            // Each direct weapon hit, carried as a Unit, calls DirectHit.
            Listen<UnitChannelListener, Unit>(blades, DirectHit, blades.DirectHit);

            var secondWind = Define<SecondWindTalent>("SecondWind", "Second Wind", TalentDiscipline.Combat, TalentQuality.Common,
                Stats("SecondWind", custom: Stat("Heal", AbilityStatType.PercentHealing, 0.1f)),
                "Each killing blow restores {Heal} of your health.");
            // Each killing blow's Damage calls Heal.
            Listen<DamageChannelListener, Damage>(secondWind, KillingBlow, secondWind.Heal);
        }

        private static void CreateFireTalents()
        {
            var immolate = Define<ImmolateTalent>("Immolate", "Immolate", TalentDiscipline.Fire, TalentQuality.Rare,
                Stats("Immolate", interval: 1, duration: 3, area: 8, custom: Stat("MinArea", AbilityStatType.Area, 3)),
                "Weapon hits light a burning aura of {MinArea} that grows with each hit up to {Area}, burning enemies every {Interval}.");
            // Both display objects start inactive under the talent prefab.
            var area = Kit.Make("AreaDisplay", immolate.transform);
            var aura = Kit.Make("AuraDisplay", immolate.transform);
            area.SetActive(false);
            aura.SetActive(false);
            immolate.Set("_areaDisplay", area).Set("_auraDisplay", aura)
                .Set("_statusIndicator", Kit.Make("ImmolateStatus", immolate.transform).Add<StatusIndicator>())
                .Set("_immolateSfx", Sound("event:/Talents/Immolate")).Set("_burnEffect", Burn);
            Listen<UnitChannelListener, Unit>(immolate, DirectHit, immolate.IncreaseRange);

            // trailStats is shared by the definition and the area prefab, so both see 10 fire
            // damage over 3 s.
            var trailStats = Stats("BlazingTrail", damage: 10, type: DamageType.Fire, duration: 3);
            var trail = Define<BlazingTrailTalent>("BlazingTrail", "Blazing Trail", TalentDiscipline.Fire, TalentQuality.Epic, trailStats,
                "After a dodge you leave a trail of fire that deals {Damage} and burns enemies who cross it, until your next dodge.");
            // The area effect is a separate root object built once and stored on the talent as the
            // prefab it uses.
            var trailArea = Kit.Make("BlazingTrailArea").Add<BlazingTrailAreaEffect>();
            trailArea.Set("_worldState", WorldState).Set("_abilityStats", trailStats).Set("_burnEffectDefinition", Burn)
                .Set("_boxCollider", Trigger<BoxCollider>(trailArea)).Set("_vfxObject", Vfx("GroundBurn"))
                .Set("_groundBurnInterval", 0.25f);
            trail.Set("_areaEffectPrefab", trailArea);
            // The trail is used when the dodge-finished channel fires.
            Listen(trail, DodgeFinished, trail.Use);

            var wave = Define<WaveOfFlamesTalent>("WaveOfFlames", "Wave of Flames", TalentDiscipline.Fire, TalentQuality.Rare,
                Stats("WaveOfFlames", damage: 20, type: DamageType.Fire, duration: 1, range: 8,
                    custom: Stat("KnockbackForce", AbilityStatType.Misc, 5)),
                "A wave of fire rolls over {Range}, dealing {Damage} {DamageType}, burning and knocking enemies back.",
                8, SkillAimType.Direction);
            // The box is 3 wide, 1 high and 1 deep.
            var waveArea = Kit.Make("WaveOfFlamesArea").Add<WaveOfFlamesAreaEffect>();
            var box = Trigger<BoxCollider>(waveArea);
            box.size = new Vector3(3, 1, 1);
            waveArea.Set("_worldState", WorldState).Set("_startFeedback", Kit.Make("WaveStart", waveArea.transform).Add<MMF_Player>())
                .Set("_endFeedback", Kit.Make("WaveEnd", waveArea.transform).Add<MMF_Player>())
                .Set("_waveOfFlamesTalent", Talents["WaveOfFlames"])
                .Set("_burnEffectDefinition", Burn).Set("_boxCollider", box).Set("_trailObject", Kit.Make("Flames", waveArea.transform));
            wave.Set("_areaEffectPrefab", waveArea);
        }

        private static void CreateStormTalents()
        {
            var lightning = Define<CallLightningTalent>("CallLightning", "Call Lightning", TalentDiscipline.Storm, TalentQuality.Rare,
                Stats("CallLightning", damage: 40, type: DamageType.Storm, area: 3, range: 8,
                    custom: Stat("ShockwaveDamage", AbilityStatType.Damage, 15)),
                "Calls lightning on the nearest enemy in the {Area} circle for {Damage} {DamageType}; the others in it take {ShockwaveDamage}.",
                6, SkillAimType.Area);
            lightning.Set("_feedbacks", Kit.Make("Thunder", lightning.transform).Add<MMF_Player>())
                .Set("_effectTransform", lightning.transform).Set("_lightningStrikeVisual", Kit.Make("LightningStrike"));

            // CallLightning is named in _any; it has to be defined first, or the Talents lookup
            // throws KeyNotFoundException.
            var conduit = Define<ConduitTalent>("Conduit", "Conduit", TalentDiscipline.Storm, TalentQuality.Common,
                Stats("ConduitTalent"), "Critical hits make the enemy a conduit: it takes more Storm damage for a while.",
                any: new[] { "CallLightning" });
            conduit.Set("_conduit", Conduit);

            // Both CallLightning and Conduit go into _all.
            var rod = Define<LightningRodTalent>("LightningRod", "Lightning Rod", TalentDiscipline.Storm, TalentQuality.Epic,
                Stats("LightningRod", custom: Stat("Effectiveness", AbilityStatType.Effectiveness, 0.5f)),
                "Call Lightning and your critical hits strike every conduit enemy at {Effectiveness} strength.",
                all: new[] { "CallLightning", "Conduit" });
            rod.Set("_conduitEffect", Conduit);
        }

        private static void CreateEarthTalents()
        {
            var quake = Define<EarthquakeTalent>("Earthquake", "Earthquake", TalentDiscipline.Earth, TalentQuality.Rare,
                Stats("Earthquake", damage: 8, type: DamageType.Earth, duration: 5, interval: 1, area: 6),
                "Shakes the ground around you for {Duration}: enemies in it take {Damage} {DamageType} every {Interval}.", 10);
            // A trigger sphere at its default radius is added to the area prefab.
            var quakeArea = Kit.Make("EarthquakeArea").Add<EarthquakeAreaEffect>();
            Trigger<SphereCollider>(quakeArea);
            quakeArea.Set("_worldState", WorldState).Set("_vfxObject", Vfx("Quake", quakeArea.transform)).Set("_aftershockVfxObject", Vfx("Aftershock", quakeArea.transform))
                .Set("_talent", Talents["Earthquake"])
                .Set("_stompSfx", Sound("event:/Talents/Stomp")).Set("_loopSfx", Sound("event:/Talents/EarthquakeLoop"));
            // The area prefab listens on AddAftershockTime, which Aftershock is given as its
            // _onAddAftershockTime, so the two are linked only through that channel.
            Listen<FloatChannelListener, float>(quakeArea, AddAftershockTime, quakeArea.AddTime);
            quake.Set("_areaEffectPrefab", quakeArea);

            var aftershock = Define<AftershockTalent>("Aftershock", "Aftershock", TalentDiscipline.Earth, TalentQuality.Common,
                Stats("Aftershock", duration: 1), "Critical hits and slams lengthen an Earthquake you stand in by {Duration}.",
                any: new[] { "Earthquake" });
            aftershock.Set("_onAddAftershockTime", AddAftershockTime);
            // Slams reach Aftershock as a Vector3 on the SlamAttack channel.
            Listen<Vector3ChannelListener, Vector3>(aftershock, SlamAttack, aftershock.SlamAttack);

            // Only the returned prefab is set up here; nothing else keeps it.
            Define<ObsidianScaleTalent>("ObsidianScale", "Obsidian Scale", TalentDiscipline.Earth, TalentQuality.Epic,
                    Stats("ObsidianScale"), "Damage you take is held in your scales and dealt to you over time.")
                .Set("_obsidianScales", ObsidianScales);

            // The only Legendary talent; ObsidianScale goes into _all.
            var pressure = Define<TectonicPressureTalent>("TectonicPressure", "Tectonic Pressure", TalentDiscipline.Earth,
                TalentQuality.Legendary, Stats("TectonicPressure", type: DamageType.Earth, area: 5,
                    custom: Stat("StoredDamageUsage", AbilityStatType.PercentDamage, 0.5f)),
                "Releases {StoredDamageUsage} of the damage your scales hold on every enemy within {Area}.", 8,
                all: new[] { "ObsidianScale" });
            pressure.Set("_feedbacks", Kit.Make("Pressure", pressure.transform).Add<MMFeedbacks>())
                .Set("_obsidianScales", ObsidianScales).Set("_playerInputChannel", PlayerInput);
        }

        private static void CreateBloodTalents()
        {
            var frenzy = Define<CrimsonFrenzyTalent>("CrimsonFrenzy", "Crimson Frenzy", TalentDiscipline.Blood, TalentQuality.Rare,
                Stats("CrimsonFrenzy", duration: 6, custom: Stat("ChanceToApply", AbilityStatType.Effectiveness, 0.5f)),
                "For {Duration} your hits have a {ChanceToApply} chance to make the enemy bleed.", 12);
            frenzy.Set("_bleedEffect", Bleed)
                .Set("_aura", Kit.Make("FrenzyAura", frenzy.transform).Add<StatusIndicator>())
                .Set("_light", Kit.Make("Light", frenzy.transform).Add<ParticleSystem>())
                .Set("_vortex", Kit.Make("Vortex", frenzy.transform).Add<ParticleSystem>());
            Listen<DamageChannelListener, Damage>(frenzy, PlayerDealtDamage, frenzy.OnDamageDealt);

            Define<DeepWoundsTalent>("DeepWounds", "Deep Wounds", TalentDiscipline.Blood, TalentQuality.Common,
                    Stats("DeepWounds"), "Critical hits make the enemy bleed.")
                .Set("_bleedEffect", Bleed).Set("_bleedSfx", Sound("event:/Talents/DeepWounds"));

            // Three Blood talents below put these two names in _any.
            var bleeders = new[] { "CrimsonFrenzy", "DeepWounds" };
            var blood = Define<BloodInTheWaterTalent>("BloodInTheWater", "Blood in the Water", TalentDiscipline.Blood, TalentQuality.Epic,
                Stats("BloodInTheWater", custom: new[] { Stat("NumberOfStacks", AbilityStatType.Misc, 3),
                    Stat("DamageBuff", AbilityStatType.StatBuff, 0.25f) }),
                "Enemies with {NumberOfStacks} bleed stacks take {DamageBuff} more damage.", any: bleeders);
            var link = Kit.Make("BloodTrail").Add<BloodInTheWaterVFX>();
            link.Set("_line", link.gameObject.Add<LineRenderer>());
            blood.Set("_bleedEffect", Bleed).Set("_bloodInTheWaterTrailVFX", link);
            // Each applied stack reaches the talent as a UnitEffect.
            Listen<UnitEffectChannelListener, Game.ChannelSystem.Types.UnitEffect>(blood, StackApplied, blood.StackApplied);

            var butcher = Define<RelentlessButcherTalent>("RelentlessButcher", "Relentless Butcher", TalentDiscipline.Blood,
                TalentQuality.Rare, Stats("RelentlessButcher", custom: Stat("DuplicateBleedChance", AbilityStatType.Effectiveness, 0.3f)),
                "Each bleed stack has a {DuplicateBleedChance} chance to add another.", any: bleeders);
            butcher.Set("_bleedEffect", Bleed);
            Listen<UnitEffectChannelListener, Game.ChannelSystem.Types.UnitEffect>(butcher, StackApplied, butcher.StackApplied);

            var burst = Define<SanguineBurstTalent>("SanguineBurst", "Sanguine Burst", TalentDiscipline.Blood, TalentQuality.Epic,
                Stats("SanguineBurst", area: 4, custom: Stat("StacksToExplode", AbilityStatType.Misc, 3)),
                "Bursts the target's bleed for damage by its stacks; at {StacksToExplode} stacks it also hits enemies within {Area}.",
                8, SkillAimType.Target, any: bleeders);
            burst.Set("_bleedEffect", Bleed)
                .Set("_bloodDetonationEffect", Kit.Make("BloodDetonation")).Set("_explosionEffect", Kit.Make("BloodExplosion"))
                .Set("_burstSfx", Sound("event:/Talents/SanguineBurst")).Set("_explosionSfx", Sound("event:/Talents/SanguineExplosion"));

            var thirst = Define<ThirstForBloodTalent>("ThirstForBlood", "Thirst for Blood", TalentDiscipline.Blood, TalentQuality.Common,
                Stats("ThirstForBlood", custom: new[] { Stat("BaseHeal", AbilityStatType.PercentHealing, 0.05f),
                    Stat("HealPerStack", AbilityStatType.PercentHealing, 0.02f) }),
                "Heals you by {BaseHeal} of the damage you deal, and {HealPerStack} more per bleed stack on the enemy.");
            thirst.Set("_bleedEffect", Bleed);
            Listen<DamageChannelListener, Damage>(thirst, PlayerDealtDamage, thirst.OnDamageDealt);
        }

        /// <summary>
        /// A talent's definition (active when it has a cooldown) and its prefab, in the storage and
        /// in Talents; returns the prefab's talent component. Combat and Blood scale physical power,
        /// the others ability power.
        /// </summary>
        private static T Define<T>(string name, string displayName, TalentDiscipline discipline, TalentQuality quality,
            AbilityStats stats, string description, float cooldown = 0, SkillAimType aim = SkillAimType.None,
            string[] all = null, string[] any = null) where T : Talent
        {
            // The prefab is made first so the definition can point at it.
            var prefab = Kit.Make(name).Add<T>();
            // Storm's CallLightning, for example, gets _magicalScaling 0.05, while Blood's
            // DeepWounds gets _physicalScaling 0.05.
            var physical = discipline == TalentDiscipline.Combat || discipline == TalentDiscipline.Blood;
            var talent = Kit.Asset<TalentDefinition>(name).Set("_displayName", displayName).Set("_description", description)
                .Set("_icon", Icon(name)).Set("_discipline", discipline).Set("_quality", quality).Set("_stats", stats)
                .Set("_prefab", prefab).Set(physical ? "_physicalScaling" : "_magicalScaling", 0.05f)
                .Set("_all", (all ?? new string[0]).Select(n => Talents[n]).ToList())
                .Set("_any", (any ?? new string[0]).Select(n => Talents[n]).ToList());
            // Earthquake (cooldown 10), for example, gets the Active tag, a 1 s "CastEarthquake"
            // clip with StartAudio at 0.1 and StartSpell at 0.4, and the sound
            // "event:/Talents/CastEarthquake". A cooldown of 0 leaves the talent without any of
            // these.
            if (cooldown > 0)
            {
                var clip = new AnimationClip("Cast" + name, 1f, new AnimationEvent("StartAudio", 0.1f), new AnimationEvent("StartSpell", 0.4f));
                talent.Set("_tags", TalentTag.Active).Set("_cooldownTime", cooldown).Set("_aimType", aim)
                    .Set("_spellAnimation", Kit.Asset<SpellAnimation>("Cast" + name).Set("_clip", clip)
                        .Set("_audioEvent", Sound("event:/Talents/Cast" + name)));
            }

            // Each field is tried separately, so a talent type that lacks one of them still
            // receives the other.
            foreach (var (field, value) in new (string, object)[] { ("_abilityStats", stats), ("_worldState", WorldState) })
                try { prefab.Set(field, value); } catch (MissingFieldException) { }
            // The indexer replaces an earlier entry with the same name instead of throwing, while
            // the storage list would hold both.
            TalentStorage.All.Add(talent);
            Talents[name] = talent;
            return prefab;
        }

        /// <summary>
        /// Assets are named name + "Stats", so the Conduit effect gets "ConduitStats" and the
        /// talent "ConduitTalentStats". With no custom stats, an empty list is stored.
        /// </summary>
        private static AbilityStats Stats(string name, float damage = 0, DamageType type = DamageType.Physical, float duration = 0,
            float interval = 0, float area = 0, float range = 0, params AbilityStat[] custom) =>
            Kit.Asset<AbilityStats>(name + "Stats").Set("_damage", damage).Set("_damageType", type).Set("_duration", duration)
                .Set("_interval", interval).Set("_area", area).Set("_range", range).Set("_customStats", custom.ToList());

        private static AbilityStat Stat(string name, AbilityStatType type, float value) =>
            new AbilityStat { Name = name, Type = type, Value = value };

        /// <summary>
        /// The asset name drops spaces ("Obsidian Scales" becomes "ObsidianScales"), and the effect
        /// is stackable only when maxStacks is above 0.
        /// </summary>
        private static T Effect<T>(string displayName, AbilityStats stats, int maxStacks = 0, StackType stackType = StackType.Refresh)
            where T : EffectDefinition =>
            Kit.Asset<T>(displayName.Replace(" ", "")).Set("_displayName", displayName).Set("_icon", Icon(displayName))
                .Set("_abilityStats", stats).Set("_stackable", maxStacks > 0).Set("_maxStacks", maxStacks).Set("_stackType", stackType);

        /// <summary>
        /// A Sprite with only its name set.
        /// </summary>
        private static Sprite Icon(string name) => new Sprite { name = name };

        /// <summary>
        /// A VFXObject with an empty component list.
        /// </summary>
        private static VFXObject Vfx(string name, Transform parent = null) =>
            Kit.Make(name, parent).Add<VFXObject>().Set("_components", new List<VFXObjectComponent>());

        /// <summary>
        /// Adds the collider to the owner's GameObject, not to a child.
        /// </summary>
        private static T Trigger<T>(Component owner) where T : Collider
        {
            var collider = owner.gameObject.Add<T>();
            collider.isTrigger = true;
            return collider;
        }

        /// <summary>
        /// Adds a typed listener for the channel to the owner's GameObject and subscribes the
        /// response to its UnityEvent of T.
        /// </summary>
        private static void Listen<TListener, T>(Component owner, ScriptableObject channel, UnityAction<T> response)
            where TListener : MonoBehaviour =>
            Listen<TListener, UnityEvent<T>>(owner.gameObject, channel).AddListener(response);

        /// <summary>
        /// The same for payload-free channels, through VoidChannelListener.
        /// </summary>
        private static void Listen(Component owner, ScriptableObject channel, UnityAction response) =>
            Listen<VoidChannelListener, UnityEvent>(owner.gameObject, channel).AddListener(response);

        /// <summary>
        /// Screen lines of the player's talents: the four skill slots with their cooldowns, the aim
        /// shown while a skill is held (area circle, direction line or target) with the time scale,
        /// and the HUD's stagger bar.
        /// </summary>
        public static void DescribeTalents(Dictionary<string, string> lines)
        {
            var player = WorldState.PlayerAvatar;
            // Without a player, nothing is written and the lines keep whatever they held.
            if (player == null) return;
            var t = player.Talents;
            // An example of the output is "1 Immolate 3.2s | 2 - | 3 Call Lightning ready | 4 -";
            // an unset slot shows "-".
            lines["skills"] = string.Join(" | ", new[] { t.SkillSlot1, t.SkillSlot2, t.SkillSlot3, t.SkillSlot4 }.Select((s, i) =>
                $"{i + 1} " + (!s.IsSet ? "-" : s.Value.DisplayName + (s.Value.Cooldown.IsRunning ? $" {s.Value.Cooldown.TimeLeft:0.0}s" : " ready"))));

            var aim = "none";
            // The three aim objects are looked up in the scene on every call.
            var area = UnityEngine.Object.FindObjectOfType<AreaAim>();
            var direction = UnityEngine.Object.FindObjectOfType<DirectionAim>();
            var target = UnityEngine.Object.FindObjectOfType<TargetAim>();
            // Area is checked first, then direction, then target; only the first active one is
            // described, and "none" stays otherwise.
            if (area != null && area.Active)
            {
                var p = ((Component)area.Get("_areaIndicator")).transform.position;
                // The "0.#" format drops a trailing zero, so radius 3 prints "r3" and 2.5 prints
                // "r2.5".
                aim = $"area circle r{((IndicatorSettings)area.Get("_areaIndicatorSettings")).RadialSize:0.#} at ({p.x:0.0}, {p.z:0.0}),"
                    + $" range {((IndicatorSettings)area.Get("_rangeIndicatorSettings")).RadialSize:0.#}";
            }
            else if (direction != null && direction.Active)
            {
                // Reads the direction aim's _lastDirection and its line range.
                var d = (Vector2)direction.Get("_lastDirection");
                aim = $"direction line ({d.x:0.0}, {d.y:0.0}), range {((IndicatorSettings)direction.Get("_lineIndicatorSettings")).Range:0.#}";
            }
            else if (target != null && target.Active)
                aim = "target " + ((Unit)target.Get("_unit")).name;
            // "0.0#" prints a time scale of 1 as "1.0" and 0.25 as "0.25".
            lines["aim"] = $"{aim}, time scale {Time.timeScale:0.0#}";

            var hud = UnityEngine.Object.FindObjectOfType<PlayerHUD>();
            var bar = hud == null ? null : (MMProgressBar)hud.Get("_obsidianScalesBar");
            // The stagger line is written only while the HUD bar exists and is active and the
            // player carries ObsidianScales; otherwise the key is not touched.
            if (bar != null && bar.gameObject.activeSelf && player.EffectsSystem.Has(ObsidianScales))
                lines["stagger bar"] = $"{bar.BarProgress:0%}, held {((ObsidianScalesEffect)player.EffectsSystem.Get(ObsidianScales)).TotalStaggeredDamage:0}";
        }
    }
}
