/*
 * Builds the hub's content in code: the four objectives and quest of the starting journey, the
 * scene level the invasion uses, and the training dummy prefab with its heal and protection
 * effects. MakeUnitPrefab assembles an enemy unit by adding components to one root object and
 * filling their serialized fields by name through Kit.Set, so every name passed must match a
 * declared field of that component or one of its base classes, or Set throws
 * MissingFieldException. It reads the Assets members WorldState, PoolSystems, TargetChanged and
 * TargetLost at call time and stores whatever they hold then. Callers finish the returned prefab
 * themselves.
 */
using System;
using Animancer;
using EPOOutline;
using NorraVan.Game.AI;
using NorraVan.Game.AI.Systems;
using NorraVan.Game.ChannelSystem.Channels;
using NorraVan.Game.ChannelSystem.Events;
using NorraVan.Game.ChannelSystem.Listeners;
using NorraVan.Game.Combat.Effects.Heal;
using NorraVan.Game.Combat.Effects.Protected;
using NorraVan.Game.Data;
using NorraVan.Game.Data.Level;
using NorraVan.Game.Data.Objectives;
using NorraVan.Game.Enums;
using NorraVan.Game.Stats;
using Pathfinding;
using Qualador.Library.ChannelSystem.Listeners;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.VFX;

namespace NorraVan.Host.Content
{
    /// <summary>
    /// The hub's assets: the starter quest, the training dummy (and the unit prefab builder the
    /// enemies share) and the level the north passage leads to.
    /// </summary>
    public static partial class Assets
    {
        /// <summary>
        /// These static fields stay null until CreateHub assigns them.
        /// </summary>
        public static Quest JourneyPreparation;
        public static Objective PickWeapon, StrikeDummies, PickPower, ExitTown;
        public static GameObject TrainingDummy;
        public static SceneLevel InvasionLevel;

        static partial void CreateHub()
        {
            PickWeapon = Objective("Pick up a weapon", ObjectiveType.SingleAction, 0);
            // MultipleActions with a max value of 3; the single-action objectives pass 0 as their
            // max value.
            StrikeDummies = Objective("Strike the training dummies", ObjectiveType.MultipleActions, 3);
            PickPower = Objective("Pick a power", ObjectiveType.SingleAction, 0);
            ExitTown = Objective("Head to the North Gate", ObjectiveType.SingleAction, 0);
            // The objectives go into the quest in the order they are listed.
            JourneyPreparation = Kit.Asset<Quest>("Journey Preparation").Set("_questName", "Journey Preparation")
                .Set("_objectives", Kit.List(PickWeapon, StrikeDummies, PickPower, ExitTown));
            InvasionLevel = Kit.Asset<SceneLevel>("InvasionOfAuglen").Set("_level", Levels.InvasionOfAuglen).Set("_requirePlayer", true);

            // Both effect definitions exist only to be handed to the dummy's TrainingDummy
            // component once its prefab is made.
            var heal = Kit.Asset<HealEffectDefinition>("Dummy Heal").Set("_displayName", "Heal")
                .Set("_abilityStats", Stats("Dummy Heal", duration: 1, interval: 1,
                    custom: Stat("RestoreHealthPercentage", AbilityStatType.PercentHealing, 0.05f)));
            // Base armor 10 times (1 + 10) is above 100: invulnerable while it lasts.
            var protection = Kit.Asset<ProtectedEffectDefinition>("Dummy Protection").Set("_displayName", "Protected")
                .Set("_abilityStats", Stats("Dummy Protection", duration: 4, interval: 0.5f,
                    custom: Stat("Armor", AbilityStatType.StatBuff, 10)));
            // Speed and damage keep MakeUnitPrefab's defaults of 3 and 10, and canBeMoved is
            // stored in the stats' _canBeMoved field.
            TrainingDummy = MakeUnitPrefab("Training Dummy", typeof(TrainingDummy), 150f, armor: 10f, canBeMoved: false);
            // The TrainingDummy component is present because MakeUnitPrefab added an instance of
            // the type it was given.
            TrainingDummy.GetComponent<TrainingDummy>().Set("_healEffectDefinition", heal).Set("_protectedEffectDefinition", protection);
        }

        /// <summary>
        /// The same text serves as both the asset name and the objective name.
        /// </summary>
        private static Objective Objective(string name, ObjectiveType type, float max) =>
            Kit.Asset<Objective>(name).Set("_objectiveName", name).Set("_objectiveType", type).Set("_maxValue", max);

        /// <summary>
        /// A unit prefab (call inside Engine.Assets()): Unit with all its systems, stats, a solid
        /// collider on the enemies layer, a model with Animancer and the animation event receiver,
        /// the selection marker (following the targeted-unit channels), a health bar focus point, and
        /// a component of unitClass (TrainingDummy, GnollShaman, ...) whose _unit/_worldState are set.
        /// Other fields (AI, abilities, clips) are set on the returned prefab by the caller.
        /// </summary>
        public static GameObject MakeUnitPrefab(string name, Type unitClass, float maxHealth, float armor = 0f,
            float speed = 3f, float damage = 10f, UnitBaseAttack basicAttack = null, bool canBeMoved = true)
        {
            // Layer 10 is the enemies layer, so the root collider is what Layers.ENEMIES_MASK
            // finds; children made later with Kit.Make stay on layer 0.
            var go = Kit.Make(name, null, default, 10);
            var unit = go.Add<Unit>();
            var stats = go.Add<UnitStats>();
            var move = go.Add<MoveSystem>();
            var animation = go.Add<AnimationSystem>();
            var selection = go.Add<SelectionSystem>();
            var effects = go.Add<EffectsSystem>();
            var healthBar = go.Add<HealthBarSystem>();
            var collider = go.Add<CapsuleCollider>();
            // With the capsule's default height of 2, a centre 1 unit up puts its bottom at the
            // root's pivot.
            collider.center = new Vector3(0, 1, 0);

            stats.MaxHealth.UpdateBaseValue(maxHealth);
            stats.Armor.UpdateBaseValue(armor);
            stats.Speed.UpdateBaseValue(speed);
            stats.Damage.UpdateBaseValue(damage);
            // A unit's killing blow (on the player) has its own channel: the talents listen to the player's.
            stats.Set("_name", name).Set("_effects", effects).Set("_canBeMoved", canBeMoved)
                .Set("_onKillingBlow", Kit.Asset<DamageChannel>(name + " Killing Blow"));

            var model = Kit.Make("Model", go.transform);
            model.Add<Animator>();
            var animancer = model.Add<AnimancerComponent>();
            // The receiver sits beside the Animator on the model, which is where clip events such
            // as the death clip's BodyFall are delivered by method name.
            var receiver = model.Add<UnitAnimationEventReceiver>().Set("_unit", unit);
            var idle = new AnimationClip(name + " Idle", 1f);
            // The idle clip is the mixer's only animation, at threshold 0.
            animation.Set("_animancer", animancer).Set("_eventReceiver", receiver)
                .Set("_mixer", new LinearMixerTransitionAsset.UnShared { Animations = new[] { idle }, Thresholds = new[] { 0f } })
                .Set("_death", new AnimationClip(name + " Death", 1.5f, new AnimationEvent("BodyFall", 1f)))
                .Set("_hit", new AnimationClip(name + " Hit", 0.4f)).Set("_anticipate", new AnimationClip(name + " Anticipate", 0.5f))
                .Set("_stun", new AnimationClip(name + " Stun", 1f));

            var marker = Kit.Make("Selection Marker", go.transform);
            // Two separate VisualEffect components are added to the model, one for selecting and
            // one for deselecting.
            selection.Set("_selected", marker).Set("_onSelect", model.Add<VisualEffect>()).Set("_onDeselect", model.Add<VisualEffect>());
            // Each Listen call adds its own listener component to the root.
            Listen<UnitChannelListener, UnityUnitEvent>(go, TargetChanged).AddListener(selection.HandleSelection);
            Listen<VoidChannelListener, UnityEvent>(go, TargetLost).AddListener(selection.HandleTargetLost);

            // Kit.Make sets the world position; it equals the intended local offset only because
            // the root was made at the origin, which also holds for the fire point.
            healthBar.Set("_focusPoint", Kit.Make("Focus Point", go.transform, new Vector3(0, 2.5f, 0)).transform)
                .Set("_poolSystems", PoolSystems);
            // Without a given basic attack, a new UnitBaseAttack asset named after the unit is
            // made with a 1 second duration.
            var combat = go.Add<CombatSystem>().Set("_outlinable", go.Add<Outlinable>())
                .Set("_basicAttack", basicAttack ?? Kit.Asset<UnitBaseAttack>(name + " Attack").Set("_duration", 1f))
                .Set("_firePoint", Kit.Make("Fire Point", go.transform, new Vector3(0, 1, 0.5f)).transform);
            move.Set("_agent", go.Add<AIPath>()).Set("_seeker", go.Add<Seeker>());
            unit.Set("_moveSystem", move).Set("_patrolSystem", go.Add<PatrolSystem>()).Set("_visionSystem", go.Add<VisionSystem>())
                .Set("_combatSystem", combat).Set("_statusSystem", go.Add<StatusSystem>()).Set("_animationSystem", animation)
                .Set("_selectionSystem", selection).Set("_effectsSystem", effects).Set("_healthBarSystem", healthBar)
                .Set("_worldState", WorldState).Set("_stats", stats).Set("_collider", collider);

            // unitClass must be a Component type, or AddComponent fails.
            var special = go.AddComponent(unitClass);
            // A class that lacks _unit or _worldState simply skips that field; only
            // MissingFieldException is caught, so any other failure from Set still propagates.
            foreach (var (field, value) in new (string, object)[] { ("_unit", unit), ("_worldState", WorldState) })
                try { special.Set(field, value); } catch (MissingFieldException) { }
            return go;
        }

        /// <summary>
        /// Adds a channel listener component and returns its response event, as the inspector wires it.
        /// </summary>
        public static TEvent Listen<TListener, TEvent>(GameObject go, object channel) where TListener : MonoBehaviour =>
            (TEvent)go.Add<TListener>().Set("_channel", channel).Get("_response");
    }
}
