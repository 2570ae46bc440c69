/*
 * Pairs a WaveEncounterElement with a WavePackSpawn in one value.
 */
using Pathfinding.Legacy;
using NorraVan.Game.Gameplay.Level;
using NorraVan.Game.Gameplay.Level.Patrol;
using UnityEngine;

namespace NorraVan.Game.Data 
{
    public struct EncounterBuffer
    {        
        public WaveEncounterElement Element;
        public WavePackSpawn Spawn;
    }   
}
