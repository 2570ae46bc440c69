/*
 * Fires the passage's exit event when the player leaves this trigger, and only while the passage
 * is Available; if a scene level is set, that exit loads the next scene.
 */
using NorraVan.Game.AI;
using NorraVan.Game.Player;
using UnityEngine;

namespace NorraVan.Game.Gameplay.Level
{
    public class PassageExit : MonoBehaviour
    {
        [SerializeField] private Passage _passage;

        private void OnTriggerExit(Collider other)
        {
            if (_passage.State != PassageState.Available)
            {
                return;
            }
            
            if (!_passage.IsPlayer(other))
            {
                return;
            }
            
            _passage.OnPassageExit.Invoke();
        }
    }
}
