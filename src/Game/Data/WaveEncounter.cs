/*
 * A reusable group of encounter elements spawned together; its rating and unit count are sums over
 * the elements, and pack generation compares this rating against the budget that remains.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NorraVan.Game.AI;
using UnityEngine;

namespace NorraVan.Game.Data {
    [CreateAssetMenu(menuName = "Game/Encounters/Wave encounter")]
    public class WaveEncounter : ScriptableObject {
        [SerializeField] private List<WaveEncounterElement> _elements;

        public List<WaveEncounterElement> Elements => _elements;
        public float CombatRating => _elements.Sum(element => element.CombatRating);
        public float Count => _elements.Sum(element => element.Count);
    }
}
