/*
 * Tracks interactable objects, outlines only the one nearest the player within a fixed radius each
 * frame, and uses that nearest one when the interact input fires. Remove only queues an object;
 * the queue is applied at the start of the next Update, where the object leaves the list and its
 * GameObject is destroyed five seconds later. Entries that Unity has already destroyed are purged
 * there too.
 */
using System.Collections.Generic;
using System.Linq;
using NorraVan.Game.AI;
using NorraVan.Game.Data;
using NorraVan.Game.Level.Interactable;
using NorraVan.Game.Utils;
using UnityEngine;

namespace NorraVan.Game.Managers
{
    public class InteractableManager : Singleton<InteractableManager>
    {
        [SerializeField] private WorldState _worldState;
        [SerializeField] private PlayerInputChannel _playerInputChannel;
        [SerializeField] private float _minDistance = 5f;

        private Player.PlayerAvatar PlayerAvatar => _worldState.PlayerAvatar;
        private List<Interactable> _interactables = new();
        private List<Interactable> _interactablesToRemove = new();

        private void Start() => _playerInputChannel.OnPerformInteract.AddListener(Interact);

        // The input channel outlives the manager, so the listener goes with it.
        private void OnDestroy() => _playerInputChannel.OnPerformInteract.RemoveListener(Interact);

        private void Interact()
        {
            var interactables = FindInteractablesInRange();
            if (interactables.Any())
                interactables.First().Use();
        }

        public void Add(Interactable interactable)
        {
            // Each interactable receives the player avatar from the world state at the moment it
            // is added.
            interactable.SetReference(PlayerAvatar);
            _interactables.Add(interactable);
        }

        public void Remove(Interactable interactable) => _interactablesToRemove.Add(interactable);

        private void RemoveInteractables()
        {
            _interactables.RemoveAll(i => i == null);
            _interactablesToRemove.ForEach(i =>
            {
                _interactables.Remove(i);
                Destroy(i.gameObject, 5f);
            });
            
            _interactablesToRemove.Clear();
        }

        private void Update()
        {
            RemoveInteractables();
            if (_interactables.Count == 0) return;
            var interactables = FindInteractablesInRange();
            
            // When nothing is in range, every tracked interactable hides its outline, so outlines
            // clear as soon as the player walks away.
            if (!interactables.Any())
            {
                _interactables.ForEach(i => i.HideOutline());
                return;
            }

            var closestElement = interactables.First();
            _interactables.ForEach(i =>
            {
                if (i == closestElement)
                    i.ShowOutline();
                else
                    i.HideOutline();
            });
        }

        /// <summary>
        /// Returns interactables within _minDistance (inclusive), nearest first. The query is lazy
        /// and is re-evaluated on each enumeration. For example, with distances 6, 2 and 4 and the
        /// default radius of 5, it yields the 2 and then the 4.
        /// </summary>
        private IOrderedEnumerable<Interactable> FindInteractablesInRange() => _interactables
            .Where(i => i != null && i.Distance <= _minDistance)
            .OrderBy(i => i.Distance);
    }
}
