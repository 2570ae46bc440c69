/*
 * Names a scene through a Levels enum value and records whether that scene requires the player.
 * SceneName uses the enum member's name, so the scene has to carry that exact name.
 */
using NorraVan.Game.Enums;
using UnityEngine;

namespace NorraVan.Game.Data.Level
{
    [CreateAssetMenu(fileName = "Level", menuName = "Game/Data/Level", order = 1)]
    public class SceneLevel : ScriptableObject
    {
        [SerializeField]
        private Levels _level;

        [SerializeField]
        private bool _requirePlayer;

        public string SceneName => _level.ToString();
        public bool IsPlayerRequired => _requirePlayer;
    }
}
