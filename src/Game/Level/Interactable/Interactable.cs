/*
 * Base for world objects the player can use. Each one registers with the interactable manager on
 * Start and, unless marked manual, is used automatically once the player is within 1.5 units. Use
 * lets Handle run once and then notifies OnInteract listeners; re-enabling the component allows
 * another use.
 */
using EPOOutline;
using FMODUnity;
using NorraVan.Game.Player;
using NorraVan.Game.UI;
using NorraVan.Game.Utils;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace NorraVan.Game.Level.Interactable
{
    public abstract class Interactable : MonoBehaviour
    {
        [SerializeField] private Outlinable _outline;

        [SerializeField] private bool _manualInteract;
        
        private bool _canInteract;
        
        public UnityEvent<Interactable> OnInteract = new UnityEvent<Interactable>();

        protected PlayerAvatar _player;

        /// <summary>
        /// Needs SetReference to have been called first, since Update reads this every frame for
        /// interactables that are not manual.
        /// </summary>
        public float Distance => Vector3.Distance(_player.transform.position, transform.position);

        private void OnEnable()
        {
            _canInteract = true;
        }

        private void Start()
        {
            HideOutline();
            Singleton<Managers.InteractableManager>.Instance.Add(this);
            _canInteract = gameObject.activeSelf;
            
            OnInteractableReady();
        }

        protected virtual void OnInteractableReady()
        {
        }

        private void Update()
        {
            AutomaticInteract();
        }

        private void AutomaticInteract()
        {
            if (_manualInteract)
            {
                return;
            }

            // The distance is in world units, from the player's transform to this object's, so a
            // player 1.5 units away or closer triggers the use.
            if (Distance > 1.5f)
            {
                return;
            }
            
            Use();
        }

        public void SetReference(PlayerAvatar player)
        {
            _player = player;
        }

        public void ShowOutline() => _outline.enabled = true;
        public void HideOutline() => _outline.enabled = false;

        public void Use()
        {
            if (!_canInteract)
            {
                return;
            }

            // The flag is cleared before Handle, so a use triggered from inside Handle or its
            // listeners returns early instead of running twice.
            _canInteract = false;
            
            Handle();
            OnInteract.Invoke(this);
        }
        
        protected abstract void Handle();
    }
}
