/*
 * Tells the player why a passage cannot be used: when the player avatar enters this trigger, it
 * raises a notification string for the Unavailable or Blocked state. The passage's enter event is
 * invoked on every player entry, whatever the state, including Available.
 */
using Qualador.Library.ChannelSystem.Channels;
using NorraVan.Game.AI;
using UI.Scripts.UI.HUD;
using UnityEngine;

namespace NorraVan.Game.Gameplay.Level
{
    public class PassageEnter : MonoBehaviour
    {
        [SerializeField] private Passage _passage;
        [SerializeField] private BoxCollider _collider;
        [SerializeField] private StringChannel _notification;

        [SerializeField] private string _blockNotification = "This passage is blocked";
        private readonly string _disabledNotification = "You’re not ready to venture this way yet.";

        private void OnTriggerEnter(Collider other)
        {
            if (!_passage.IsPlayer(other))
            {
                return;
            }

            if (_passage.State == PassageState.Unavailable)
            {
                _notification.Raise(_disabledNotification);
            }

            if (_passage.State == PassageState.Blocked)
            {
                _notification.Raise(_blockNotification);
            }
            
            _passage.OnPassageEnter.Invoke();
        }
    }
}
