/*
 * Describes one objective by name, type and maximum value. Complete and Progress hand the
 * objective to the QuestManager singleton first and raise their events afterwards. OnComplete is
 * always invoked after the manager call. OnProgress fires only when the manager returns a non-null
 * result, and it carries that result's Value.
 */
using NorraVan.Game.ChannelSystem.Events;
using NorraVan.Game.ChannelSystem.Types;
using NorraVan.Game.Managers;
using NorraVan.Game.Utils;
using UnityEngine;

namespace NorraVan.Game.Data.Objectives
{
    [CreateAssetMenu(menuName = "Game/Quests/Objective")]
    public class Objective : ScriptableObject
    {
        [SerializeField]
        private string _objectiveName;

        [SerializeField]
        private ObjectiveType _objectiveType;

        [SerializeField]
        private float _maxValue;

        public string ObjectiveName => _objectiveName;
        public ObjectiveType ObjectiveType => _objectiveType;
        public float MaxValue => _maxValue;

        /// <summary>
        /// Shared by everything that holds this same asset, so listeners added anywhere receive
        /// every completion.
        /// </summary>
        public readonly UnityObjectiveEvent OnComplete = new UnityObjectiveEvent();
        public readonly UnityObjectiveValueEvent OnProgress = new UnityObjectiveValueEvent();
        public void Complete()
        {
            Singleton<QuestManager>.Instance.CompleteObjective(this);
            OnComplete.Invoke(this);
        }

        public void Progress(float progress)
        {
            var obj = Singleton<QuestManager>.Instance.ProgressObjective(this, progress);

            if (obj != null)
            {
                OnProgress.Invoke(obj.Value);
            }
        }

        public bool IsSingleAction => _objectiveType == ObjectiveType.SingleAction;

        /// <summary>
        /// Single-action objectives pass regardless. Other types pass only when the serialized
        /// _maxValue is above zero.
        /// </summary>
        private bool HasValueWhenNotSingleAction(float maxValue)
        {
            if (IsSingleAction)
            {
                return true;
            }

            return _maxValue > 0;
        }
    }
}
