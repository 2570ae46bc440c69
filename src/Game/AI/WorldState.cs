/*
 * Shared data asset that holds the current player avatar, the observable list of units, the
 * stackable effect definitions and the stack-applied channel. Units and tasks use it to find the
 * player and each other. The player is set through IntroducePlayer, which also notifies listeners.
 */
using NorraVan.Game.Combat;
using NorraVan.Game.ChannelSystem.Channels;
using NorraVan.Game.Enums;
using NorraVan.Game.Player;
using NorraVan.Game.Stats;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Rendering;

namespace NorraVan.Game.AI
{
    [CreateAssetMenu(menuName = "Game/Data/" + nameof(WorldState))]
    public class WorldState : ScriptableObject
    {
        public UnityEvent<PlayerAvatar> OnPlayerAvatarIntroduced = new UnityEvent<PlayerAvatar>();
        private PlayerAvatar _playerAvatar;

        /// <summary>
        /// Readonly, so callers always get the same list instance.
        /// </summary>
        private readonly ObservableList<Unit> _units = new ObservableList<Unit>();
        
        public StackableEffectDefinitions StackableEffectDefinitions;

        [SerializeField]
        private UnitEffectChannel _onStackApplied;

        public PlayerAvatar PlayerAvatar => _playerAvatar;

        /// <summary>
        /// False until IntroducePlayer is called, and again after the avatar object is destroyed,
        /// because destroyed Unity objects compare equal to null.
        /// </summary>
        public bool IsPlayerLoaded => _playerAvatar != null;

        public ObservableList<Unit> Units => _units;

        public UnitEffectChannel OnStackApplied => _onStackApplied;

        public void IntroducePlayer(PlayerAvatar playerAvatar)
        {
            // Stored before the event fires, so listeners that read PlayerAvatar see the new
            // avatar.
            _playerAvatar = playerAvatar;
            OnPlayerAvatarIntroduced.Invoke(_playerAvatar);
        }
    }
}
