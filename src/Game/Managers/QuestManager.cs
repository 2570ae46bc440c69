/*
 * Keeps the active quests and a progress record for every objective that belongs to them.
 * ProgressObjective advances an objective until it reaches its maximum, at which point the
 * objective is completed. Each objective completion triggers a check that finishes the quest once
 * all its objectives are marked completed, and the quest's objectives leave tracking when the
 * quest's own completion event fires.
 */
using System.Collections.Generic;
using System.Linq;
using NorraVan.Game.ChannelSystem.Events;
using NorraVan.Game.ChannelSystem.Types;
using NorraVan.Game.Data.Objectives;
using NorraVan.Game.Utils;
using UnityEngine;

namespace NorraVan.Game.Managers
{
    public class QuestManager : Singleton<QuestManager>
    {
        public readonly UnityQuestEvent OnQuestStarted = new();

        public bool HasQuests => _quests.Count > 0;

        private List<Quest> _quests = new();
        private Dictionary<Objective, ObjectiveState> _objectives = new();

        public class ObjectiveState
        {
            public bool Completed;
            public float Value;
        }

        public void AddQuest(Quest quest)
        {
            _quests.Add(quest);
            quest.Objectives.ForEach(o =>
            {
                o.OnComplete.AddListener(objective => CheckQuestCompleted(quest));
                // Dictionary.Add throws if the objective is already tracked, so one objective
                // cannot be in two active quests at once.
                _objectives.Add(o, new ObjectiveState { Completed = false, Value = 0f });
            });
            OnQuestStarted.Invoke(quest);
            quest.OnComplete.AddListener(RemoveQuestObjectives);
        }

        public ObjectiveValue? ProgressObjective(Objective objective, float progress)
        {
            if (_objectives.TryGetValue(objective, out var state))
            {
                // Progress is capped at MaxValue. With MaxValue 10, a value of 8 and progress of
                // 5, the state becomes 10, the objective is completed and null is returned instead
                // of a value; an untracked objective also returns null.
                state.Value = Mathf.Min(objective.MaxValue, state.Value + progress);
                var response = new ObjectiveValue { Objective = objective, Value = state.Value };
                if (state.Value >= objective.MaxValue)
                {
                    objective.Complete();
                    return null;
                }

                return response;
            }

            return null;
        }

        public void CompleteObjective(Objective objective)
        {
            if (_objectives.TryGetValue(objective, out var state))
                state.Completed = true;
        }

        private void RemoveQuestObjectives(Quest quest) => quest.Objectives.ForEach(o => { _objectives.Remove(o); });

        private void CheckQuestCompleted(Quest quest)
        {
            // An objective missing from the dictionary counts as not completed, so the quest stays
            // open.
            if (quest.Objectives.All(o => _objectives.TryGetValue(o, out var state) && state.Completed))
            {
                quest.Complete();
                _quests.Remove(quest);
            }
        }
    }
}
