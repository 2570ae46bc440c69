/*
 * One leader unit with optional followers that spawn around it and follow it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NorraVan.Game.AI;
using UnityEngine;

namespace NorraVan.Game.Data {
    [CreateAssetMenu(menuName = "Game/Encounters/Wave encounter Element")]
    public class WaveEncounterElement : ScriptableObject {
        [SerializeField] private Unit _unit;
        [SerializeField] private bool _hasFollowers;
        [SerializeField] private List<Follower> _followers = new();

        public Unit Unit => _unit;
        public bool HasFollowers => _hasFollowers;
        public List<Follower> Followers => _followers;
        
        /// <summary>
        /// Followers count only when the flag is set: a leader rated 3 with two followers rated 1
        /// gives 5, or 3 with the flag off even if the list is filled.
        /// </summary>
        public float CombatRating => _unit.CombatRating + (!_hasFollowers 
            ? 0 
            : _followers.Sum(f => f.Unit.CombatRating));
        
        /// <summary>
        /// The leader plus its followers; for example, two followers give 3.
        /// </summary>
        public float Count => 1 + (!_hasFollowers ? 0 : _followers.Count);
    }
}
