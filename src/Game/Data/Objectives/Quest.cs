/*
 * Groups a named, ordered list of objectives. Complete only raises OnComplete, so progress
 * tracking is left to listeners and the QuestManager.
 */
using System.Collections.Generic;
using NorraVan.Game.ChannelSystem.Events;
using NorraVan.Game.Managers;
using NorraVan.Game.Utils;
using UnityEngine;

namespace NorraVan.Game.Data.Objectives
{
    [CreateAssetMenu(menuName = "Game/Quests/Quest")]
    public class Quest : ScriptableObject
    {
        [SerializeField]
        private string _questName;

        [SerializeField]
        private List<Objective> _objectives = new List<Objective>();

        public string QuestName => _questName;

        /// <summary>
        /// Returns the serialized list itself, so edits made through it change the asset's list.
        /// </summary>
        public List<Objective> Objectives => _objectives;

        public readonly UnityQuestEvent OnComplete = new UnityQuestEvent();

        public void Complete()
        {
            OnComplete.Invoke(this);
        }

        /// <summary>
        /// True when the list holds at least one objective.
        /// </summary>
        private bool HasAtLeastOneObjective(List<Objective> objectives)
        {
            return objectives.Count > 0;
        }
    }
}
