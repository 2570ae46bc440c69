/*
 * Holds the list of wave encounters that WavedEncounter picks from at random when it fills a
 * pack's combat rating pool.
 */
using System.Collections.Generic;
using NorraVan.Game.AI;
using UnityEngine;

namespace NorraVan.Game.Data {
    [CreateAssetMenu(menuName = "Game/Data/Biome Enemies")]
    public class BiomeEnemies : ScriptableObject {
        public List<WaveEncounter> Enemies => _enemies;

        [SerializeField] private List<WaveEncounter> _enemies = new();
    }
}
