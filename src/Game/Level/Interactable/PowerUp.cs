/*
 * Interactable that offers the player up to three random talents. On interaction it filters the
 * talent storage down to talents the player has not acquired and can learn. It shuffles them,
 * takes them in order, and raises the power-up channel with itself so listeners can read the
 * choices. With fewer than three candidates, the later slots keep their earlier values. With none,
 * the power-up removes itself at once.
 */
using System.Collections.Generic;
using System.Linq;
using MoreMountains.Feedbacks;
using ParadoxNotion;
using NorraVan.Game.AI;
using NorraVan.Game.ChannelSystem.Channels;
using NorraVan.Game.Data;
using NorraVan.Game.Data.Storage;
using NorraVan.Game.Managers;
using NorraVan.Game.Player;
using UnityEngine;

namespace NorraVan.Game.Level.Interactable
{
    public class PowerUp : Interactable
    {
        [SerializeField] private GameObject _lootObject;
        [SerializeField] private PowerUpChannel _powerUpChannel;
        [SerializeField] private WorldState _worldState;
        [SerializeField] private TalentStorage _talentStorage;
        [SerializeField] private MMF_Player _feedbacks;

        private TalentDefinition _talent1;
        private TalentDefinition _talent2;
        private TalentDefinition _talent3;

        public TalentDefinition Talent1 => _talent1;
        public TalentDefinition Talent2 => _talent2;
        public TalentDefinition Talent3 => _talent3;
        private PlayerTalents Talents => _worldState.PlayerAvatar.Talents;

        
        private bool RollTalents()
        {
            var availableTalents = _talentStorage.All
                .Where(t => !Talents.Acquired.Contains(t))
                .Where(t => Talents.CanLearn(t))
                .ToList();

            if (availableTalents.Any())
            {
                // Shuffling before queuing makes the first three dequeued talents a random pick;
                // for example, five candidates yield three filled slots.
                availableTalents.Shuffle(); 
                var queue = new Queue<TalentDefinition>(availableTalents);
                _talent1 = queue.Dequeue();

                if (queue.Count > 0)
                    _talent2 = queue.Dequeue();

                if (queue.Count > 0)
                    _talent3 = queue.Dequeue();
                return true;
            }
            // No talents are left, so the loot is retired without raising the channel.
            DestroyWhenSelected();
            return false;
        }

        protected override void Handle()
        {
            if (RollTalents())
            {
                _powerUpChannel.Raise(this);
            }
        }

        /// <summary>
        /// Plays the pickup feedback, hides the loot object and unregisters from the interactable
        /// manager rather than destroying this object.
        /// </summary>
        public void DestroyWhenSelected()
        {
            _feedbacks.PlayFeedbacks();
            _lootObject.SetActive(false);
            Managers.InteractableManager.Instance.Remove(this);
        }
    }
}
