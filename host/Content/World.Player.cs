/*
 * Adds the screen lines for the player, the UI texts and the quests. DescribePlayer lists loaded
 * scenes and, while the avatar is active, its position, stats, dodge, camera height and talents.
 * DescribeUI keys every visible canvas text by hierarchy path, skipping health bars, whose content
 * goes on the units' lines. DescribeQuests reads the QuestManager's objectives and appends the
 * last combat log entries and the dps value.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Cinemachine;
using NorraVan.Game.Data.Objectives;
using NorraVan.Game.Managers;
using NorraVan.Game.UI.TrackedObjects.HealthBar;
using NorraVan.Game.Utils;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace NorraVan.Host.Content
{
    /// <summary>
    /// Screen lines of the player, the UI texts and the quests and combat log.
    /// </summary>
    public static partial class World
    {
        static partial void DescribePlayer(Dictionary<string, string> lines)
        {
            // Lists every loaded scene, including additive ones, in load order.
            lines["scenes"] = string.Join(", ", Enumerable.Range(0, SceneManager.sceneCount).Select(i => SceneManager.GetSceneAt(i).name));
            var player = Assets.WorldState.PlayerAvatar;
            // Without an active avatar only the scenes and player lines are written.
            if (player == null || !player.gameObject.activeInHierarchy)
            {
                lines["player"] = "not in the level";
                return;
            }

            var p = player.Position;
            // eulerAngles.y lies in [0, 360), so rounding 359.6 gives 360 and the % 360 turns it
            // into 0.
            lines["player"] = $"at ({p.x:0.0}, {p.z:0.0}) facing {Mathf.RoundToInt(player.transform.eulerAngles.y) % 360}°, " +
                $"health {player.Stats.Health:0}/{player.Stats.MaxHealth.Value:0}, {player.PlayerState}, " +
                $"weapon {(player.Weapon ? player.Weapon.Name : "none")}, target {(player.TargetedUnit ? player.TargetedUnit.name : "none")}";
            lines["dodge"] = player.DodgeCooldown.IsRunning ? $"cooling down, {player.DodgeCooldown.TimeLeft:0.0}s left" : "ready";
            // The first virtual camera found is used; a missing camera or transposer skips the
            // line.
            var transposer = Object.FindObjectOfType<CinemachineVirtualCamera>()?.GetCinemachineComponent<CinemachineTransposer>();
            if (transposer != null) lines["camera height"] = transposer.m_FollowOffset.y.ToString("0.0");
            Assets.DescribeTalents(lines);
        }

        /// <summary>
        /// Every visible text of a canvas (health bars are the units' lines), the control-scheme
        /// icon and the popups' cursor.
        /// </summary>
        static partial void DescribeUI(Dictionary<string, string> lines)
        {
            // Keys are hierarchy paths, so each text keeps its own line, unless two texts share a
            // path.
            foreach (var text in Object.FindObjectsOfType<TMP_Text>())
                if (!string.IsNullOrEmpty(text.text) && Visible(text.transform))
                    lines[Path(text.transform)] = Plain(text.text);

            foreach (var toggle in Object.FindObjectsOfType<ControllerChangeToggle>())
                lines["control scheme icon"] = ((Image)toggle.Get("_keybindIcon")).sprite?.name ?? "none";

            foreach (var card in Object.FindObjectsOfType<PowerSelectionCardUI>().Where(c => c.ActiveRow))
                lines["popup cursor"] = ((TMP_Text)card.Get("_name")).text;
            foreach (var row in Object.FindObjectsOfType<UIAbilityManagementRow>())
            {
                var choices = (List<UIAbilityManagementChoice>)row.Get("_choices");
                lines[Path(row.transform)] = $"equipped {(row.CurrentTalent ? row.CurrentTalent.DisplayName : "none")}" +
                    (row.ActiveRow ? " (cursor)" : "") + "; choices: " + string.Join(", ", choices.Select(c => $"{c.Talent.DisplayName} ({c.State})"));
            }
        }

        private static bool Visible(Transform t)
        {
            // The text counts only if some ancestor, or the text itself, has a Canvas; any
            // HealthBar or fully transparent CanvasGroup on the way up hides it.
            var onCanvas = false;
            for (; t != null; t = t.parent)
            {
                if (t.GetComponent<HealthBar>() || (t.GetComponent<CanvasGroup>()?.alpha ?? 1) <= 0) return false;
                onCanvas |= t.GetComponent<Canvas>();
            }
            return onCanvas;
        }

        /// <summary>
        /// The text without its rich-text tags.
        /// </summary>
        private static string Plain(string text) => Regex.Replace(text, "<.*?>", "");

        /// <summary>
        /// Joins names from the root down, such as "Canvas/Panel/Title".
        /// </summary>
        private static string Path(Transform t) => t.parent == null ? t.name : Path(t.parent) + "/" + t.name;

        static partial void DescribeQuests(Dictionary<string, string> lines)
        {
            var quests = Singleton<QuestManager>.Current;
            if (quests != null)
            {
                // Objective states by objective; an objective with no state is reported as its
                // quest being complete.
                var states = (Dictionary<Objective, QuestManager.ObjectiveState>)quests.Get("_objectives");
                foreach (var quest in (List<Quest>)quests.Get("_quests"))
                foreach (var objective in quest.Objectives)
                {
                    states.TryGetValue(objective, out var state);
                    // No state gives "quest complete", a completed one "done", a single action "to
                    // do", and otherwise progress such as "2/3".
                    lines[$"quest {quest.QuestName} - {objective.ObjectiveName}"] = state == null ? "quest complete" : state.Completed ? "done"
                        : objective.IsSingleAction ? "to do" : $"{state.Value:0}/{objective.MaxValue:0}";
                }
            }

            // Shows the last three entries; with fewer than three, the skip count is negative and
            // all entries are kept.
            if (CombatLog.Count > 0) lines["combat log"] = string.Join(" | ", CombatLog.Skip(CombatLog.Count - 3));
            // Written on every read, even when zero.
            lines["dps"] = _dps.ToString("0.0");
        }
    }
}
