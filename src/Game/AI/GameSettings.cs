/*
 * Editor-created settings asset holding one toggle, ShowHealthPoints, on by default.
 */
using UnityEngine;

namespace NorraVan.Game.AI {
    [CreateAssetMenu(menuName = "Game/Data/GameSettings")]
    public class GameSettings : ScriptableObject {
        public bool ShowHealthPoints = true;
    }
}
