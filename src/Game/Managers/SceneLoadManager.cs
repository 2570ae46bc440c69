/*
 * Switches between additively loaded level scenes behind a fading overlay while a separate UI
 * scene stays loaded. Load fades out the UI and fades in the overlay, then InternalLoad either
 * loads the first level directly or unloads the current one. The sceneUnloaded handler then loads
 * the stored next level, and the sceneLoaded handler places the player and fades back in. The
 * player avatar is created once, hidden during every transition and shown again only in levels
 * that require it.
 */
using Cinemachine;
using DG.Tweening;
using NorraVan.Game.Data.Level;
using NorraVan.Game.Player;
using NorraVan.Game.UI.Common;
using NorraVan.Game.Utils;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

namespace NorraVan.Game.Managers
{
    public class SceneLoadManager : Singleton<SceneLoadManager>
    {
        [SerializeField] private PlayerAvatar _playerPrefab;
        [SerializeField] private CinemachineVirtualCamera _virtualCamera;
        [SerializeField] private Camera _camera;
        [SerializeField] private CanvasGroup _loadSceneCanvasGroup;
        [SerializeField] private SceneLevel _ui;
        [SerializeField] private SceneLevel _initialLevel;

        /// <summary>
        /// _currentLevel is the level loaded or being loaded; _sceneToLoad holds the next level
        /// while the current one unloads.
        /// </summary>
        private SceneLevel _currentLevel;
        private SceneLevel _sceneToLoad;

        private PlayerAvatar _playerAvatar;
        private GameUI _gameUI;

        public UnityEvent<SceneLevel> OnSceneLoaded = new UnityEvent<SceneLevel>();

        public Camera MainCamera => _camera;

        private void OnEnable()
        {
            SceneManager.sceneLoaded += SceneLoaded;
            SceneManager.sceneUnloaded += SceneUnloaded;
        }

        private void OnDisable()
        {
            SceneManager.sceneLoaded -= SceneLoaded;
            SceneManager.sceneUnloaded -= SceneUnloaded;
        }

        protected override void Awake()
        {
            // Both scene loads finish in a later frame, after OnEnable has subscribed the handlers
            // that react to them.
            LoadUI();
            Load(_initialLevel);
        }

        private void LoadUI() => SceneManager.LoadScene(_ui.SceneName, LoadSceneMode.Additive);

        private void FadeOutScene(SceneLevel sceneLevel)
        {
            // The overlay reaches full opacity in 0.4 seconds before any scene is unloaded or
            // loaded, which hides the swap.
            DOVirtual.Float(0f, 1f, 0.4f, value => _loadSceneCanvasGroup.alpha = value)
                .SetEase(Ease.InOutSine)
                .OnComplete(() => InternalLoad(sceneLevel));
        }

        private void FadeInScene()
        {
            if (_currentLevel.IsPlayerRequired)
            {
                ActivatePlayerInScene();
            }

            // OnSceneLoaded fires only after the overlay has faded out over 0.5 seconds and the UI
            // fade-in has begun.
            DOVirtual.Float(1f, 0f, 0.5f, value => _loadSceneCanvasGroup.alpha = value)
                .SetEase(Ease.InOutSine)
                .OnComplete(() => 
                {
                    SmoothUIVisibility(0f, 1f);
                    OnSceneLoaded.Invoke(_currentLevel);    
                });
        }

        private void InternalLoad(SceneLevel sceneLevel)
        {
            if (sceneLevel.IsPlayerRequired)
            {
                EnsurePlayerExists();
            }

            // The player is deactivated on every load, including loads into levels that need no
            // player; ActivatePlayerInScene shows it again.
            DeactivatePlayer();
            
            if (_currentLevel != null)
            {
                SceneManager.UnloadSceneAsync(_currentLevel.SceneName);
                _sceneToLoad = sceneLevel;
            
                return;
            }

            _currentLevel = sceneLevel;
            SceneManager.LoadScene(_currentLevel.SceneName, LoadSceneMode.Additive);
        }

        public void Load(SceneLevel sceneLevel)
        {
            SmoothUIVisibility(1f,0f);
            FadeOutScene(sceneLevel);
        }

        private void SceneUnloaded(Scene scene)
        {
            if (_currentLevel.SceneName != scene.name)
            {
                return;
            }

            if (_sceneToLoad == null)
            {
                Debug.LogError("There is no scene to load");
                return;
            }

            // The next level becomes current before it loads, so SceneLoaded recognises it by name
            // and starts the fade-in.
            _currentLevel = _sceneToLoad;
            SceneManager.LoadScene(_currentLevel.SceneName, LoadSceneMode.Additive);
        }

        private void SceneLoaded(Scene scene, LoadSceneMode mode)
        {
            if (scene.name == _ui.SceneName)
            {
                HandleUIScene();

                return;
            }
            
            // This is null until the first level load has been carried out, so level scenes loaded
            // before then are ignored.
            if (_currentLevel == null)
            {
                return;
            }

            if (scene.name != _currentLevel.SceneName)
            {
                return;
            }

            FadeInScene();
        }

        private void HandleUIScene()
        {
            _gameUI = FindObjectOfType<GameUI>();
            _gameUI.Visibility(0f);
        }

        private void EnsurePlayerExists()
        {
            if (_playerAvatar != null)
            {
                return;
            }

            _playerAvatar = Instantiate(_playerPrefab);
        }

        private void DeactivatePlayer()
        {
            if (_playerAvatar == null)
            {
                return;
            }

            _playerAvatar.gameObject.SetActive(false);
        }

        private void ActivatePlayerInScene()
        {
            // Uses a PlayerSpawnPoint found in any loaded scene. Without one, the player stays
            // inactive and the camera keeps its previous target.
            var playerSpawnPoint = FindObjectOfType<PlayerSpawnPoint>();
            
            if (playerSpawnPoint == null)
            {
                Debug.LogError("No player spawn point, but player is set to be required in the scene!");
                return;
            }

            _virtualCamera.m_Follow = _playerAvatar.CameraHook;
            _virtualCamera.m_LookAt = _playerAvatar.CameraHook;

            _playerAvatar.transform.position = playerSpawnPoint.transform.position;
            _playerAvatar.transform.rotation = playerSpawnPoint.transform.rotation;
            
            _playerAvatar.gameObject.SetActive(true);
        }

        private void SmoothUIVisibility(float from, float to)
        {
            // The UI scene reports loaded only in a later frame, so the first Load from Awake
            // skips this fade.
            if (_gameUI == null)
            {
                return;
            }

            DOVirtual.Float(from, to, 0.2f, value => _gameUI.Visibility(value));
        }
    }
}
