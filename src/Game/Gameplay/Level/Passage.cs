/*
 * Drives a level passage through three states. Each state maps to a config of foreground and
 * background materials and to whether the collider is a trigger. Separate enter and exit trigger
 * components read State and fire the public events. When a scene level is assigned, Awake
 * subscribes scene loading to the exit event. Start applies the config for the serialized state
 * unless that state is Unavailable, and SetState reapplies it only on a real change.
 */
using NorraVan.Game.AI;
using NorraVan.Game.Data.Level;
using UnityEngine;
using UnityEngine.Events;
using NorraVan.Game.Managers;
using NorraVan.Game.UI;
using NorraVan.Game.Utils;

namespace NorraVan.Game.Gameplay.Level
{
    public class Passage : MonoBehaviour
    {
        [SerializeField] private PassageState _state;
        [SerializeField] private SceneLevel _sceneLevel;
        [SerializeField] private PassageStateConfig _unavailableConfig;
        [SerializeField] private PassageStateConfig _blockedConfig;
        [SerializeField] private PassageStateConfig _availableConfig;
        [SerializeField] private Renderer _foregroundRenderer;
        [SerializeField] private Renderer _backgroundRenderer;
        [SerializeField] private BoxCollider _collider;
        [SerializeField] private WorldState _worldState;
        
        
        public readonly UnityEvent OnPassageExit = new();
        public readonly UnityEvent OnPassageEnter = new();

        public PassageState State => _state;

        public bool IsPlayer(Collider other)
        {
            // Compares game objects, so a collider on a child object of the avatar does not count
            // as the player.
            return other.gameObject == _worldState.PlayerAvatar.gameObject;
        }
        
        private void Awake()
        {
            if (_sceneLevel != null)
            {
                OnPassageExit.AddListener(LoadScene);
            }
        }

        private void LoadScene()
        {
            Singleton<SceneLoadManager>.Instance.Load(_sceneLevel);
        }
        

        private void Start()
        {
            // An Unavailable start is skipped, so the renderers and collider keep whatever the
            // scene set up for that state.
            if (_state != PassageState.Unavailable)
            {
                HandleStateChange();
            }
        }

        public void SetState(PassageState state)
        {
            // Setting the current state again does nothing, so repeated Block or Unlock calls do
            // not reassign materials or the trigger flag.
            if (_state == state)
            {
                return;
            }

            _state = state;
            HandleStateChange();
        }

        private void HandleStateChange()
        {
            var config = GetConfig();
            _foregroundRenderer.material = config.Foreground;
            _backgroundRenderer.material = config.Background;
            _collider.isTrigger = config.IsTrigger;
        }

        public void Block()
        {
            SetState(PassageState.Blocked);
        }

        public void Unlock()
        {
            SetState(PassageState.Available);
        }

        public void Disable()
        {
            SetState(PassageState.Unavailable);
        }

        private PassageStateConfig GetConfig()
        {
            // A state value outside the three named ones falls back to the unavailable config.
            return _state switch
            {
                PassageState.Unavailable => _unavailableConfig,
                PassageState.Blocked => _blockedConfig,
                PassageState.Available => _availableConfig,
                _ => _unavailableConfig
            };
        }
    }
}
