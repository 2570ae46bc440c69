/*
 * Spawn settings that carry only a position.
 */
using UnityEngine;
using CodeMonkey.Utils;
using NorraVan.Game.AI;
using NorraVan.Game.Indicator;

namespace NorraVan.Game.Managers
{
    public struct CommonSpawnSettings
    {
        public Vector3 Position;       
    }

}
