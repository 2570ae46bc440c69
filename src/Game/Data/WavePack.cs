/*
 * Defines one spawn batch within a wave: either a fixed list of encounters or a combat rating
 * budget that encounters are drawn against at spawn time, together with where they spawn.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace NorraVan.Game.Data {
    [Serializable]
    public class WavePack {
        [SerializeField] private WavePackSpawn _wavePackSpawn;
        [SerializeField] private bool _predefinedEncounter;
        [SerializeField] private List<WaveEncounter> _encounters;
        [SerializeField] private float _combatRatingPool = 1;

        public WavePackSpawn SpawnPoint => _wavePackSpawn;
        public List<WaveEncounter> Encounters => _encounters;
        public bool PredefinedEncounter => _predefinedEncounter;
        public float CombatRatingPool => _combatRatingPool;
        
        /// <summary>
        /// Predefined packs report the sum of their encounters; generated packs report their
        /// budget, because their content is not chosen yet.
        /// </summary>
        public float CombatRating => _predefinedEncounter 
            ? _encounters.Sum(encounter => encounter.CombatRating) 
            : _combatRatingPool;
        
        /// <summary>
        /// Generated packs report 0, because their unit count is known only after generation.
        /// </summary>
        public float Count => _predefinedEncounter
            ? Encounters.Sum(encounter => encounter.Count)
            : 0;
    }
}
