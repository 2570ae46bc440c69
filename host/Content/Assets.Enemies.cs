/*
 * Builds every enemy-side asset in one pass of CreateEnemies. It starts with the five-step level
 * scaling and the tanks' Protected effect, then the bolt projectiles, then the units through
 * Enemy, which wires each unit's stats, hit box, attack telegraph, AI agent and a state machine
 * from Brain. It ends with the wave encounters and the health-orb drop. Later steps read fields
 * that earlier ones set, so the order inside CreateEnemies matters: Enemy reads EnemyScaling and
 * _enemyKillingBlow, the shaman's attack reads ShamanBolt, and the vine stores VineTentacle as its
 * summon. CreateHealthOrb also reads Heal from the talents part, so that must already be assigned
 * when this runs.
 */
using System;
using System.Linq;
using MoreMountains.Feedbacks;
using EPOOutline;
using NorraVan.Game.AI;
using NorraVan.Game.AI.Senses;
using NorraVan.Game.AI.Tasks;
using NorraVan.Game.AI.Tasks.Enemy;
using NorraVan.Game.AI.Tasks.Enemy.Tank;
using NorraVan.Game.ChannelSystem.Channels;
using NorraVan.Game.Combat;
using NorraVan.Game.Combat.Effects.Protected;
using NorraVan.Game.Data;
using NorraVan.Game.Enums;
using NorraVan.Game.Enums.Tags;
using NorraVan.Game.Gameplay;
using NorraVan.Game.Level.Interactable;
using NodeCanvas.Framework;
using NodeCanvas.StateMachines;
using UnityEngine;
using UnityEngine.UI;

namespace NorraVan.Host.Content
{
    /// <summary>
    /// The invasion's enemies (their systems, AI graph, abilities and projectiles), the health-orb
    /// drop and the encounter data the waves are made of.
    /// </summary>
    public static partial class Assets
    {
        /// <summary>
        /// Unit prefabs that the encounters below refer to; VineTentacle is also the unit that
        /// DevilishVine is given to summon.
        /// </summary>
        public static Unit GnollToughskull, GnollShaman, SkeletonProtector, DevilishVine, VineTentacle;
        public static Projectile ShamanBolt, AcidBolt, Fireball;
        public static ProtectedEffectDefinition Protection;
        public static LevelScaling EnemyScaling;
        public static HealthOrbPickup HealthOrb;
        public static DropSpawner HealthOrbDrop;
        public static WaveEncounter GnollWarband, SkeletonGuard, VineGrove;

        /// <summary>
        /// Killing-blow damage channel passed to the stats of every unit built by Enemy; it is
        /// created first so that each Enemy call can read it.
        /// </summary>
        private static DamageChannel _enemyKillingBlow;

        static partial void CreateEnemies()
        {
            _enemyKillingBlow = Kit.Asset<DamageChannel>("Enemy Killing Blow");
            // Five StatIncrease entries grow linearly with n = 1..5. The third entry, for example,
            // adds 45 max health, 6 base damage and 0.15 ability and physical power.
            EnemyScaling = Kit.Asset<LevelScaling>("Enemy Scaling").Set("_scale", Enumerable.Range(1, 5)
                .Select(n => new StatIncrease { MaxHealth = 15 * n, BaseDamage = 2 * n, AbilityPower = 0.05f * n, PhysicalPower = 0.05f * n })
                .ToList());
            // Base armor 10 times (1 + 10) is above 100: the ally is invulnerable while it lasts.
            Protection = Effect<ProtectedEffectDefinition>("Protected", Stats("Protect", duration: 5, interval: 0.5f, area: 10,
                custom: Stat("Armor", AbilityStatType.StatBuff, 10)));

            // The arguments are speed and trigger-sphere radius: the acid bolt has the widest
            // sphere (1) and the shaman bolt the narrowest (0.4).
            ShamanBolt = Bolt("Shaman Bolt", 15f, 0.4f);
            AcidBolt = Bolt("Acid Bolt", 16f, 1f);
            Fireball = Bolt("Fireball", 15f, 0.5f);

            // A single Protect asset is shared by both tanks, so editing its clip length (1 s),
            // initial cooldown (3 s) or cooldown (8 s) changes both of them.
            var protect = Ability("Protect", Stats("Protect Ability"), 1f, 3f, 8f, true);
            // The positional numbers are health, armor, speed, damage, vision and attack range:
            // here 120, 20, 3, 10, 10 and 2. The Tank component is fetched from the finished
            // prefab to receive the Protected effect.
            GnollToughskull = Enemy("Gnoll Toughskull", typeof(GnollToughskull), 120, 20, 3f, 10, 10, 2, BasicAttack("Toughskull Swing"), protect);
            GnollToughskull.GetComponent<Tank>().Set("_effectDefinition", Protection);
            SkeletonProtector = Enemy("Skeleton Protector", typeof(SkeletonProtector), 120, 20, 2.5f, 8, 10, 2, BasicAttack("Skeleton Swing"), protect);
            SkeletonProtector.Set("_exteriorType", UnitExteriorType.Stone).GetComponent<Tank>().Set("_effectDefinition", Protection);
            foreach (var tank in new[] { GnollToughskull, SkeletonProtector }) tank.Set("_tags", UnitTag.Tank);

            // One stats object serves both the AcidRain ability and the GnollShaman component
            // below, so editing its damage, 3 s duration, 0.5 s interval or range 4 changes both
            // at once.
            var acidRain = Stats("Acid Rain", damage: 15, type: DamageType.Poison, duration: 3, interval: 0.5f, area: 1, range: 4);
            // The only ranged enemy here, with attack range 8 inside vision 12. Its basic attack
            // is flagged ranged and fires ShamanBolt, while AcidBolt goes to the GnollShaman
            // component.
            GnollShaman = Enemy("Gnoll Shaman", typeof(GnollShaman), 70, 10, 3f, 6, 12, 8,
                BasicAttack("Shaman Bolt").Set("_isRanged", true).Set("_projectile", ShamanBolt),
                Ability("AcidRain", acidRain, 3f, 4f, 10f, false));
            GnollShaman.GetComponent<GnollShaman>().Set("_projectile", AcidBolt).Set("_abilityStats", acidRain)
                .Set("_freeSpaceDetection", Kit.Make("Free Space", GnollShaman.transform).Add<FreeSpaceDetection>());

            // Whip passes false for its trigger flag, so its clip carries no TriggerSpecialAbility
            // event; it shows the danger indicator with a 1 s prepare time.
            var whip = Ability("Whip", Stats("Whip", damage: 12, area: 2.5f), 0.5f, 1f, 3f, false)
                .Set("_displayDangerIndicator", true).Set("_dangerIndicator", DangerIndicator).Set("_prepareTime", 1f);
            // Both plants have speed 0, so MakeUnitPrefab receives false as its last argument. The
            // tentacle also has attack range 0 and vision 4.
            VineTentacle = Enemy("Vine Tentacle", typeof(DevilishVineTentacle), 40, 10, 0f, 5, 4, 0, BasicAttack("Tentacle Lash"), whip);
            DevilishVine = Enemy("Devilish Vine", typeof(DevilishVine), 100, 10, 0f, 8, 12, 2.5f, BasicAttack("Vine Slam"),
                Ability("Fireball", Stats("Fireball"), 0.8f, 2f, 5f, true), Ability("SummonTentacle", Stats("Summon Tentacle"), 1f, 4f, 6f, true));
            foreach (var plant in new[] { VineTentacle, DevilishVine }) plant.Set("_exteriorType", UnitExteriorType.Plant);
            // The fire point is read from the vine's own CombatSystem, so the DevilishVine
            // component and the combat system point at the same object; a separate child carries
            // the tentacle's free-space detector.
            DevilishVine.GetComponent<DevilishVine>().Set("_firePoint", DevilishVine.CombatSystem.Get("_firePoint"))
                .Set("_projectile", Fireball).Set("_tentacleUnit", VineTentacle)
                .Set("_freeSpaceDetection", Kit.Make("Tentacle Ground", DevilishVine.transform).Add<FreeSpaceDetection>());

            // Each encounter holds one element: a leader plus followers placed by OffsetPosition,
            // here a shaman at behind-left and another at behind-right of the Toughskull.
            GnollWarband = Encounter("Gnoll Warband", GnollToughskull, (GnollShaman, OffsetPosition.BehindLeft), (GnollShaman, OffsetPosition.BehindRight));
            SkeletonGuard = Encounter("Skeleton Guard", SkeletonProtector, (GnollShaman, OffsetPosition.Behind));
            VineGrove = Encounter("Vine Grove", DevilishVine);

            CreateHealthOrb();
        }

        /// <summary>
        /// A trigger sphere plus a Projectile with its speed; Fireball, for example, gets speed 15
        /// and radius 0.5.
        /// </summary>
        private static Projectile Bolt(string name, float speed, float radius)
        {
            var go = Kit.Make(name);
            go.Add<SphereCollider>().Set("radius", radius).Set("isTrigger", true);
            return go.Add<Projectile>().Set("_speed", speed);
        }

        /// <summary>A basic attack whose clip raises AttackPrepared, AttackPerformed and DealDamage; one every 2 s.</summary>
        private static UnitBaseAttack BasicAttack(string name) => Kit.Asset<UnitBaseAttack>(name).Set("_duration", 2f)
            .Set("_clip", new AnimationClip(name, 1f, new AnimationEvent("AttackPrepared", 0.4f),
                new AnimationEvent("AttackPerformed", 0.6f), new AnimationEvent("DealDamage", 0.65f)));

        /// <summary>
        /// With triggers true, the clip gets one TriggerSpecialAbility event at half its length
        /// (Fireball: 0.8 s clip, event at 0.4) and _expectAnimationEvent is true. With false, the
        /// clip gets an empty event array and the flag is false.
        /// </summary>
        private static SpecialAbility Ability(string name, AbilityStats stats, float length, float initialCooldown, float cooldown, bool triggers) =>
            Kit.Asset<SpecialAbility>(name).Set("_name", name).Set("_stats", stats).Set("_expectAnimationEvent", triggers)
                .Set("_clip", new AnimationClip(name, length, triggers ? new[] { new AnimationEvent("TriggerSpecialAbility", length / 2) } : new AnimationEvent[0]))
                .Set("_initialCooldown", initialCooldown).Set("_cooldown", cooldown);

        /// <summary>
        /// A unit prefab from the shared builder, with its ranges, level scaling, basic-attack hit box
        /// and telegraph (outline colours, AttackIndicator), abilities and the AI: AIAgent feeding the
        /// blackboard and an FSMOwner running the enemy's graph.
        /// </summary>
        private static Unit Enemy(string name, Type type, float health, float armor, float speed, float damage, float vision,
            float range, UnitBaseAttack attack, params SpecialAbility[] abilities)
        {
            var go = MakeUnitPrefab(name, type, health, armor, speed, damage, attack, speed > 0);
            var unit = go.GetComponent<Unit>();
            unit.Stats.VisionRange.UpdateBaseValue(vision);
            unit.Stats.AttackRange.UpdateBaseValue(range);
            unit.Stats.Set("_levelScaling", EnemyScaling).Set("_onKillingBlow", _enemyKillingBlow);
            // The outline turns yellow while the attack is ready and red once it is prepared. The
            // box hit detector sits on the unit's own GameObject and is pointed back at the unit.
            unit.CombatSystem.Set("_specialAbilities", abilities.ToList()).Set("_hitDetector", go.Add<BoxHitDetection>().Set("_unit", unit))
                .Set("_readyAttack", (Color32)Color.yellow).Set("_preparedAttack", (Color32)Color.red);

            // A child indicator follows the unit's attack events, using the same yellow and red as
            // the outline for its preparing and performing colours.
            var tell = Kit.Make("Attack Indicator", go.transform);
            var indicator = tell.Add<AttackIndicator>().Set("_indicatorEffect", Kit.Make("Effect", tell.transform).Add<Image>())
                .Set("_preparingColor", Color.yellow).Set("_performingColor", Color.red);
            unit.OnAttackStarted.AddListener(indicator.Show);
            unit.OnAttackPrepared.AddListener(indicator.AttackPrepared);
            unit.OnAttackFinished.AddListener(indicator.Hide);

            // Brain's conditions read variables from this board by name (IsDead, InRange, "Can"
            // plus an ability name), so those names must match what AIAgent writes.
            var board = go.Add<Blackboard>();
            go.Add<AIAgent>().Set("_worldState", WorldState).Set("_unit", unit).Set("_blackboard", board);
            go.Add<FSMOwner>().graph = Brain(name, abilities);
            return unit;
        }

        /// <summary>
        /// Reads a bool variable by name; every condition in Brain goes through it.
        /// </summary>
        private static bool Is(Blackboard board, string name) => board.GetVariableValue<bool>(name);

        /// <summary>
        /// Idle, patrol, chase, wait in range (Anticipate), attack, the abilities when seeing the player,
        /// and from anywhere: death, knockback (AIAgent only ever sets KnockBack, so the graph takes it
        /// back when it reacts) and stun (Recover while stunned).
        /// </summary>
        private static FSM Brain(string name, SpecialAbility[] abilities)
        {
            // Eight fixed states come first; each ability then adds a state named after the
            // ability's Name.
            var fsm = Kit.Asset<FSM>(name + " Brain").AddState("Idle", new IdleTask()).AddState("Patrol", new MoveToPatrolWaypointTask())
                .AddState("Chase", new MoveToTargetTask()).AddState("Anticipate", new AnticipateTask()).AddState("Attack", new AttackTask())
                .AddState("KnockBack", new KnockBackTask()).AddState("Stunned", new RecoverTask()).AddState("Die", new DieTask());
            // The ability's Name picks the task: "Protect" gets ProtectionTask, "AcidRain" a
            // channeled task, and any other name (Fireball, SummonTentacle, Whip) a cast task.
            // Each ability state has an unconditioned transition back to Idle.
            foreach (var ability in abilities)
                fsm.AddState(ability.Name, ability.Name switch
                {
                    "Protect" => new ProtectionTask(),
                    "AcidRain" => new ChanneledAbilityTask { SpecialAbility = ability },
                    _ => new CastedAbilityTask { SpecialAbility = ability }
                }).AddTransition(ability.Name, "Idle");

            // Die needs only IsDead, and the KnockBack and Stunned conditions both require
            // !IsDead, so a dead unit never takes those two whatever their weights (30, 20, 10).
            fsm.AddAnyTransition("Die", b => Is(b, "IsDead"), 30)
                .AddAnyTransition("KnockBack", b =>
                {
                    // The condition clears KnockBack itself when it fires, so each time the flag
                    // is set it leads to one entry into KnockBack.
                    if (Is(b, "IsDead") || !Is(b, "KnockBack")) return false;
                    b.SetVariableValue("KnockBack", false);
                    return true;
                }, 20)
                .AddAnyTransition("Stunned", b => !Is(b, "IsDead") && Is(b, "IsStunned"), 10);
            // From any of the four movement states, an ability is entered when the player is seen
            // and its "Can" flag is set; the vine, for example, enters "Fireball" on SeePlayer and
            // CanFireball.
            foreach (var from in new[] { "Idle", "Patrol", "Chase", "Anticipate" })
                foreach (var ability in abilities)
                    fsm.AddTransition(from, ability.Name, b => Is(b, "SeePlayer") && Is(b, "Can" + ability.Name));

            // canHit implies InRange, so Attack and Anticipate can both hold; Attack's transition
            // is added first. Anticipate alone holds when in range while the attack is not ready
            // or the player is dead.
            Func<Blackboard, bool> canHit = b => Is(b, "InRange") && Is(b, "CanPerformAttack") && !Is(b, "PlayerIsDead");
            return fsm.AddTransition("Idle", "Attack", canHit).AddTransition("Idle", "Anticipate", b => Is(b, "InRange"))
                .AddTransition("Idle", "Chase", b => Is(b, "SeePlayer") && !Is(b, "PlayerIsDead"))
                .AddTransition("Idle", "Patrol", b => Is(b, "HasPatrolDest") && !Is(b, "SeePlayer"))
                .AddTransition("Patrol", "Chase", b => Is(b, "SeePlayer") && !Is(b, "PlayerIsDead"))
                .AddTransition("Patrol", "Idle", b => !Is(b, "HasPatrolDest"))
                .AddTransition("Chase", "Attack", canHit).AddTransition("Chase", "Anticipate", b => Is(b, "InRange"))
                .AddTransition("Chase", "Idle", b => !Is(b, "SeePlayer") || Is(b, "PlayerIsDead"))
                .AddTransition("Anticipate", "Attack", canHit).AddTransition("Anticipate", "Idle", b => !Is(b, "InRange"))
                .AddTransition("Attack", "Idle").AddTransition("KnockBack", "Idle")
                .AddTransition("Stunned", "Idle", b => !Is(b, "IsStunned"));
        }

        /// <summary>
        /// _hasFollowers is false only for a lone leader, as in VineGrove; the followers become
        /// Follower entries in the order given.
        /// </summary>
        private static WaveEncounter Encounter(string name, Unit leader, params (Unit Unit, OffsetPosition Offset)[] followers) =>
            Kit.Asset<WaveEncounter>(name).Set("_elements", Kit.List(Kit.Asset<WaveEncounterElement>(name + " Element")
                .Set("_unit", leader).Set("_hasFollowers", followers.Length > 0)
                .Set("_followers", followers.Select(f => new Follower { Unit = f.Unit, Offset = f.Offset }).ToList())));

        /// <summary>
        /// The drop: a trail flies from the body to a free spot nearby, where an orb appears that
        /// heals the player who touches it.
        /// </summary>
        private static void CreateHealthOrb()
        {
            // The orb lives 10 s and heals through Heal, the talents part's effect that restores
            // 10 % of health; Heal must already be assigned here or null is stored.
            var orb = Kit.Make("Health Orb", null, default, 15);
            HealthOrb = orb.Add<HealthOrbPickup>().Set("_healEffect", Heal).Set("_timeToLive", 10f)
                .Set("_vfx", Vfx("Glow", orb.transform)).Set("_feedbacks", orb.Add<MMF_Player>()).Set("_outline", orb.Add<Outlinable>());

            var drop = Kit.Make("Health Orb Drop");
            // The spawner's free-space detector looks for a spot between 1 and 3 away, and a
            // Bezier path with a follower carries the trail there.
            HealthOrbDrop = drop.Add<DropSpawner>().Set("_freeSpaceDetection", drop.Add<FreeSpaceDetection>()
                    .Set("_minRange", 1f).Set("_maxRange", 3f))
                .Set("_bezierPathCreator", drop.Add<BezierPathCreator>()).Set("_pathFollower", drop.Add<PathFollower>())
                .Set("_trailVFXObject", Vfx("Health Orb Trail"));
        }
    }
}
