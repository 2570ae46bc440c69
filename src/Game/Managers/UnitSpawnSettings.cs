/*
 * Unit spawn settings, holding just a position.
 */
using UnityEngine.Pool;
using UnityEngine;
using NorraVan.Game.AI.Systems;
using NorraVan.Game.AI;

namespace NorraVan.Game.Managers
{
    public struct UnitSpawnSettings
    {
            public Vector3 Position;
    }
}
