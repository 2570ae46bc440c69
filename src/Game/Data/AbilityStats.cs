/*
 * Holds the numeric tuning of one ability as an editable asset: damage and its type, duration,
 * interval, area, range and a list of named extra values, all exposed read-only.
 */
using System.Collections.Generic;
using NorraVan.Game.Combat;
using UnityEngine;

namespace NorraVan.Game.Data
{
    [CreateAssetMenu(menuName = "Game/Ability Stat")]
    public class AbilityStats : ScriptableObject
    {
        [SerializeField] private float _damage;
        [SerializeField] private DamageType _damageType;
        [SerializeField] private float _duration;
        [SerializeField] private float _interval;
        [SerializeField] private float _area;
        [SerializeField] private float _range;
        [SerializeField] private List<AbilityStat> _customStats;
        
        public float Damage => _damage;
        public DamageType DamageType => _damageType;
        public float Duration => _duration;
        public float Interval => _interval;
        public float Area => _area;
        public float Range => _range;
        public List<AbilityStat> Custom => _customStats;

        /// <summary>
        /// Returns the Value of the first custom stat whose Name equals key, using List.Find; the
        /// string comparison is case-sensitive.
        /// </summary>
        public float Get(string key)
        {
            return _customStats.Find(s => s.Name == key).Value;
        }
    }
}
