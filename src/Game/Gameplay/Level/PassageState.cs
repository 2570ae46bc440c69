/*
 * Passage availability states and, for a state, the foreground and background materials and
 * whether it is a trigger.
 */
using System;
using Sirenix.OdinInspector;
using UnityEngine;

namespace NorraVan.Game.Gameplay.Level
{
    public enum PassageState
    {
        Unavailable,
        Blocked,
        Available
    }

    [Serializable]
    public struct PassageStateConfig
    { 
        public Material Foreground;
        public Material Background;
        public bool IsTrigger;
    }
}
