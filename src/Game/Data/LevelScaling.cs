/*
 * Maps a talent count to a StatIncrease from an ordered list, clamping counts past the end to the
 * last entry.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace NorraVan.Game.Data
{
    [CreateAssetMenu(menuName = "Game/Level Scaling")]
    public class LevelScaling : ScriptableObject
    {
        [SerializeField] private List<StatIncrease> _scale = new();

        /// <summary>
        /// Appends the current last entry again, or a new StatIncrease when the list is empty.
        /// </summary>
        private void AddLevel()
        {
            StatIncrease fixedStats = _scale.Count > 0 ? _scale.Last() : new StatIncrease();
            _scale.Add(fixedStats);
        }

        /// <summary>
        /// The count is one-based: with three entries, 2 returns _scale[1] and 5 returns the last
        /// entry; 0 or an empty list yields a new StatIncrease.
        /// </summary>
        public StatIncrease Get(int numOfTalents)
        {
            if (_scale.Count == 0 || numOfTalents == 0)
            {
                return new StatIncrease();
            }
            
            if (numOfTalents > _scale.Count)
            {
                return _scale.Last();
            }
            
            return _scale[numOfTalents - 1];
        }

    }
}
