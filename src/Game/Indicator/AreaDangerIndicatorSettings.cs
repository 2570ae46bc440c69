/*
 * Settings for an area danger indicator: its size, time, owning unit and whether to destroy it at
 * the end.
 */
using NorraVan.Game.AI;
using NorraVan.Game.Managers;
using UnityEngine;
using UnityEngine.Serialization;
using WalldoffStudios.Indicators;

namespace NorraVan.Game.Indicator
{
    public struct AreaDangerIndicatorSettings
    {
        public float Size;
        public float Time;
        public Unit Owner;
        public bool DestroyOnEnd;
    }
}
