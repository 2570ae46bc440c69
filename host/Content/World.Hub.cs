/*
 * Builds the AuglenHub scene through a builder registered under that name: ground, a spawn point,
 * three training dummies, a weapon pickup, a hidden power-up, the north passage, the quest
 * controller, a blacksmith, a demo manager and a combo panel, each wired by setting its fields by
 * name. PrepareForBattle gets the dummies, passage and power-up as fields, and learns of progress
 * from weapon-equipped events and power-up interactions. The DemoManager is kept in a static field
 * so that PressDemoButton can route commands to it. DescribeUnits turns units, live pickups,
 * passages, the blacksmith and the combo panel into keyed screen lines, and Numbered keeps
 * same-named objects on separate keys across calls.
 */
using System.Collections.Generic;
using System.Linq;
using Animancer;
using EPOOutline;
using MoreMountains.Feedbacks;
using NodeCanvas.StateMachines;
using NorraVan.Game.AI;
using NorraVan.Game.ChannelSystem.Events;
using NorraVan.Game.ChannelSystem.Listeners;
using NorraVan.Game.Debugger;
using NorraVan.Game.Gameplay.Level;
using NorraVan.Game.Level.Interactable;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace NorraVan.Host.Content
{
    /// <summary>
    /// AuglenHub: the starter town with its quest, training dummies, weapon pickup, first power-up,
    /// north passage, blacksmith and the demo buttons.
    /// </summary>
    public static partial class World
    {
        /// <summary>
        /// Null until the hub builder has run; PressDemoButton uses Unity's null check, so it also
        /// ignores commands once the manager has been destroyed.
        /// </summary>
        private static DemoManager _demo;

        static partial void RegisterHub()
        {
            // Only the builder is stored here; everything inside runs when Engine invokes it to
            // build AuglenHub.
            Engine.SceneBuilders["AuglenHub"] = () =>
            {
                Block("Ground", new Vector3(0, -0.5f, 0), new Vector3(60, 1, 60));
                Kit.Make("Player Spawn Point").Add<PlayerSpawnPoint>();

                var dummies = new Unit[3];
                for (var i = 0; i < 3; i++)
                {
                    // The dummies stand at x = i * 3 - 3, so at -3, 0 and 3, all at z 8 and turned
                    // 180° about y; numbering their names from 1 keeps their screen keys free of a
                    // "#n" suffix.
                    var dummy = Object.Instantiate(Assets.TrainingDummy, new Vector3(i * 3 - 3, 0, 8), Quaternion.Euler(0, 180, 0));
                    dummy.name = $"Training Dummy {i + 1}";
                    // Index order matters: entries 0, 1 and 2 become _trainingDummy1, 2 and 3 on
                    // both PrepareForBattle and DemoManager.
                    dummies[i] = dummy.GetComponent<Unit>();
                }

                // Layer 15 is the interactables' layer, the same one MakePowerUp uses.
                var weapon = Kit.Make("Weapon Pickup", null, new Vector3(0, 0, 3), 15);
                var pickup = weapon.Add<WeaponPickup>().Set("_weapon", Assets.Sword)
                    .Set("_rotator", Kit.Make("Sword", weapon.transform, new Vector3(0, 1, 3)).transform)
                    .Set("_outline", weapon.Add<Outlinable>());
                // Interacting equips the pickup's own weapon; the listener ignores the event
                // argument.
                pickup.OnInteract.AddListener(_ => pickup.Equip());

                var powerUp = MakePowerUp("Initial Power-Up", new Vector3(6, 0, 4));

                var passage = MakePassage();

                var prepare = Kit.Make("Prepare For Battle");
                var battle = prepare.Add<PrepareForBattle>().Set("_northTownExitPassage", passage)
                    .Set("_notificationChannel", Assets.Notification).Set("_worldState", Assets.WorldState)
                    .Set("_journeyPreparationQuest", Assets.JourneyPreparation).Set("_onDirectHitChannel", Assets.DirectHit)
                    .Set("_pickWeaponObjective", Assets.PickWeapon).Set("_strikeTrainingDummyObjective", Assets.StrikeDummies)
                    .Set("_exitTownObjective", Assets.ExitTown).Set("_pickPowerObjective", Assets.PickPower)
                    .Set("_trainingDummy1", dummies[0]).Set("_trainingDummy2", dummies[1]).Set("_trainingDummy3", dummies[2])
                    .Set("_initialPowerUp", powerUp);
                // The WeaponEquipped channel reaches the quest through a listener on the quest's
                // own object, and the power-up reports through its OnInteract event.
                Assets.Listen<WeaponChannelListener, UnityWeaponEvent>(prepare, Assets.WeaponEquipped).AddListener(battle.WeaponPicked);
                powerUp.OnInteract.AddListener(battle.PowerPicked);

                var smith = Kit.Make("Blacksmith", null, new Vector3(-7, 0, 2));
                smith.Add<Animator>();
                // The clip's name "Forge" is what DescribeUnits reports as "playing Forge" while
                // it is Animancer's current state.
                smith.Add<Blacksmith>().Set("_animancerComponent", smith.Add<AnimancerComponent>())
                    .Set("_forge", new AnimationClip("Forge", 1.5f));

                // Shares the same dummies, in the same order, as the quest controller.
                _demo = Kit.Make("Demo Manager").Add<DemoManager>().Set("_worldState", Assets.WorldState)
                    .Set("_trainingDummy1", dummies[0]).Set("_trainingDummy2", dummies[1]).Set("_trainingDummy3", dummies[2]);

                var panel = Kit.Make("Combo Helper");
                TMP_Text Text(string name) => Kit.Make(name, panel.transform).Add<TextMeshProUGUI>();
                // The four texts are children of the panel; DescribeUnits marks a text "(off)"
                // when its colour equals the red _negative colour.
                panel.Add<ComboHelper>().Set("_image", panel.Add<Image>()).Set("_inCombat", Text("In Combat"))
                    .Set("_delta", Text("Delta")).Set("_atkRng", Text("Attack Range")).Set("_cmbRng", Text("Combo Range"))
                    .Set("_comboSystem", Assets.WorldState.PlayerAvatar.ComboSystem)
                    .Set("_negative", (Color32)Color.red).Set("_positive", (Color32)Color.green).Set("_neutral", new Color32(128, 128, 128, 255));
            };
        }

        /// <summary>
        /// A power-up (interactables' layer 15), hidden until its quest step shows it.
        /// </summary>
        private static PowerUp MakePowerUp(string name, Vector3 position)
        {
            // Placed on layer 15 like the hub's weapon pickup.
            var power = Kit.Make(name, null, position, 15);
            var powerUp = power.Add<PowerUp>().Set("_lootObject", Kit.Make("Loot", power.transform))
                .Set("_powerUpChannel", Assets.PowerUpOffered).Set("_worldState", Assets.WorldState)
                .Set("_talentStorage", Assets.TalentStorage).Set("_feedbacks", power.Add<MMF_Player>())
                .Set("_outline", power.Add<Outlinable>());
            // Deactivated only after all fields are set, so the caller gets a fully wired but
            // inactive power-up.
            power.SetActive(false);
            return powerUp;
        }

        /// <summary>
        /// The north gate: a trigger before it that tells why it is closed, the gate itself (solid
        /// until available) and a trigger beyond it whose exit leads to the invasion.
        /// </summary>
        private static Passage MakePassage()
        {
            // The gate's box is 4 wide, 2 high and 1 deep, centred at (0, 1, 0.5), so it rests on
            // the ground and extends forward from the passage's origin.
            var go = Kit.Make("North Passage", null, new Vector3(0, 0, 16));
            var gate = go.Add<BoxCollider>().Set("center", new Vector3(0, 1, 0.5f)).Set("size", new Vector3(4, 2, 1));
            Material Look(string name) => new Material { name = name };
            // Only the available config makes the collider a trigger; the unavailable and blocked
            // configs keep the gate solid.
            PassageStateConfig Config(string name, bool open) =>
                new PassageStateConfig { Foreground = Look(name), Background = Look(name), IsTrigger = open };
            var passage = go.Add<Passage>().Set("_sceneLevel", Assets.InvasionLevel).Set("_worldState", Assets.WorldState)
                .Set("_collider", gate).Set("_foregroundRenderer", go.Add<Renderer>())
                .Set("_backgroundRenderer", Kit.Make("Background", go.transform).Add<Renderer>())
                .Set("_unavailableConfig", Config("Unavailable", false)).Set("_blockedConfig", Config("Blocked", false))
                .Set("_availableConfig", Config("Available", true));

            var enter = Kit.Make("Passage Enter", go.transform, new Vector3(0, 0, 15));
            // The enter trigger's collider is handed to PassageEnter; the exit trigger is created
            // but only the passage is given to PassageExit.
            enter.Add<PassageEnter>().Set("_passage", passage).Set("_notification", Assets.Notification)
                .Set("_collider", Trigger(enter, 2));
            var exit = Kit.Make("Passage Exit", go.transform, new Vector3(0, 0, 18));
            exit.Add<PassageExit>().Set("_passage", passage);
            Trigger(exit, 2);
            return passage;
        }

        /// <summary>
        /// A trigger box 4 wide and 2 high, centred at y 1 so it rests on the ground, with depth
        /// along z; being a trigger, it never blocks movement.
        /// </summary>
        private static BoxCollider Trigger(GameObject go, float depth) =>
            go.Add<BoxCollider>().Set("center", new Vector3(0, 1, 0)).Set("size", new Vector3(4, 2, depth)).Set("isTrigger", true);

        static partial void PressDemoButton(string button)
        {
            if (_demo == null) return;
            // Any other button name does nothing.
            if (button == "hit") _demo.Hit();
            else if (button == "slow") _demo.ReduceScale();
            else if (button == "reload") _demo.ReloadScene();
        }

        static partial void DescribeUnits(Dictionary<string, string> lines)
        {
            // ToList takes a snapshot before Unity's bool conversion filters out destroyed or null
            // units.
            foreach (var (key, unit) in Numbered("unit", Assets.WorldState.Units.ToList().Where(u => u)))
                lines[key] = DescribeUnit(unit);
            // Only pickups whose _canInteract value is boxed true; "is true" is false for a null
            // or non-bool value.
            foreach (var (key, interactable) in Numbered("pickup", Object.FindObjectsOfType<Interactable>().Where(i => i.Get("_canInteract") is true)))
                lines[key] = At(interactable.transform.position);
            foreach (var passage in Object.FindObjectsOfType<Passage>())
                lines[$"passage {passage.name}"] = $"{passage.State} at {At(passage.transform.position)}";
            // Every Blacksmith writes the same key; with no current state or clip the
            // null-conditionals leave just "playing ".
            foreach (var smith in Object.FindObjectsOfType<Blacksmith>())
                lines["blacksmith"] = "playing " + ((AnimancerComponent)smith.Get("_animancerComponent")).States.Current?.Clip?.name;
            // The texts are joined in field order; casting the stored Color32 to Color lets it be
            // compared with the text's Color.
            foreach (var combo in Object.FindObjectsOfType<ComboHelper>())
                lines["combo panel"] = string.Join(" | ", new[] { "_inCombat", "_delta", "_atkRng", "_cmbRng" }
                    .Select(f => (TMP_Text)combo.Get(f))
                    .Select(t => t.text + (t.color.Equals((Color)(Color32)combo.Get("_negative")) ? " (off)" : "")));
        }

        /// <summary>
        /// Persists across Describe calls, so each object keeps its number for as long as it lives,
        /// and the number is shared across kinds.
        /// </summary>
        private static readonly Dictionary<Object, int> Numbers = new Dictionary<Object, int>();
        /// <summary>
        /// Once an object has shared its name, it stays here and keeps its "#n" suffix even after
        /// the other object goes, so its key does not change.
        /// </summary>
        private static readonly HashSet<Object> ShownNumbered = new HashSet<Object>();

        /// <summary>
        /// Keys for things of one kind, so that things of one name each keep a line: a thing is
        /// numbered once another of its name is beside it, and keeps its number while it lives.
        /// </summary>
        private static IEnumerable<(string, T)> Numbered<T>(string kind, IEnumerable<T> things) where T : Object
        {
            // Destroyed objects test false and are dropped, freeing their numbers; ToList avoids
            // changing the dictionary while enumerating it.
            foreach (var gone in Numbers.Keys.Where(o => !o).ToList())
            {
                Numbers.Remove(gone);
                ShownNumbered.Remove(gone);
            }
            var list = things.ToList();
            // A new object gets the lowest number not held by a same-named object: with Gnolls
            // numbered 1 and 2 and number 1 destroyed, the next Gnoll gets 1. Range(1, Count + 1)
            // always holds a free number, since at most Count entries share the name.
            foreach (var thing in list.Where(t => !Numbers.ContainsKey(t)))
                Numbers[thing] = Enumerable.Range(1, Numbers.Count + 1).First(n => !Numbers.Any(p => p.Key.name == thing.name && p.Value == n));
            foreach (var thing in list)
            {
                // Two or more of a name in the current list mark each of them for a permanent
                // suffix.
                if (list.Count(t => t.name == thing.name) > 1) ShownNumbered.Add(thing);
                yield return (ShownNumbered.Contains(thing) ? $"{kind} {thing.name} #{Numbers[thing]}" : $"{kind} {thing.name}", thing);
            }
        }

        /// <summary>
        /// Only x and z, to one decimal; height is left out.
        /// </summary>
        private static string At(Vector3 p) => $"({p.x:0.0}, {p.z:0.0})";

        /// <summary>
        /// Position, what its health bar shows (points, armour frame, stacks, fading status text,
        /// targeted emphasis) and whether its selection marker is on.
        /// </summary>
        private static string DescribeUnit(Unit unit)
        {
            var text = $"{At(unit.Position)} health {unit.CurrentHealth:0}/{unit.MaxHealth:0}";
            if (unit.IsDead) text += " DEAD";
            var bar = unit.HealthBarSystem.HealthBar;
            // Reads the bar only when it is assigned and tracking this unit, since the unit's bar
            // system may hold a bar showing another unit.
            if (bar != null && bar.IsAssigned && bar.Tracked == unit)
            {
                text += $" | bar {((TMP_Text)bar.Get("_healthPointText")).text}";
                // Invulnerable takes precedence, so armour is shown only when invulnerability is
                // off.
                if (((GameObject)bar.Get("_invulnerableDisplay")).activeSelf) text += " invulnerable";
                else if (((GameObject)bar.Get("_protectedDisplay")).activeSelf) text += $" armor {((TMP_Text)bar.Get("_armorValue")).text}";
                foreach (var stack in new[] { "bleed", "burn", "freeze", "conduit", "poison" })
                {
                    // The stack count is the number of active child icons under the container,
                    // shown only when the container itself is active.
                    var icons = (GameObject)bar.Get($"_{stack}StacksContainer");
                    if (icons.activeSelf)
                        text += $" {stack} x{icons.transform.Cast<Transform>().Count(t => t.gameObject.activeSelf)}";
                }
                var status = ((TMP_Text)bar.Get("_statusText")).text;
                // Status text counts only while its fading group is still visible and the text is
                // non-empty.
                if (((CanvasGroup)bar.Get("_statusTextOpacity")).alpha > 0 && status != "") text += " " + status;
                if (((CanvasGroup)bar.Get("_canvasGroup")).alpha < 1) text += " (dimmed)";
            }
            if (unit.SelectionSystem.IsSelected) text += " [targeted]";
            // Units run by a NodeCanvas FSM add the current state's name.
            var ai = unit.GetComponent<FSMOwner>();
            if (ai != null) text += $" ({ai.CurrentStateName})";
            return text;
        }
    }
}
