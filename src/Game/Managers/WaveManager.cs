/*
 * Runs enemy waves in the level. Each scene load collects the spawn points and can start a
 * countdown; when the countdown ends, three units are spawned through SpawnerManager and a combat
 * music loop starts on the player. With _clearAllBeforeNextWave, the wave ends once SpawnerManager
 * tracks no live units, which raises OnWaveDefeated and stops the music; unless waves start
 * manually, it also begins the next countdown. Without that flag, the countdown restarts right
 * after each spawn.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FMOD.Studio;
using FMODUnity;
using Sirenix.OdinInspector;
using NorraVan.Game.AI;
using NorraVan.Game.Helpers;
using NorraVan.Game.Level;
using NorraVan.Game.Utils;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using Random = UnityEngine.Random;

namespace NorraVan.Game.Managers
{
    public class WaveManager : Singleton<WaveManager>
    {
        private List<SpawnPoint> _spawnPoints = new List<SpawnPoint>();

        private GameObject _unitSpawnContainer;
        
        [SerializeField] private List<Unit> _unitPrefabs;
        [SerializeField] private bool _startEachWaveManually;
        [SerializeField] private bool _clearAllBeforeNextWave = true;
        [SerializeField] private float _timeBetweenWaves;
        [SerializeField] private bool _startSpawnOnSceneLoad;
        
        [SerializeField] private WorldState _worldState;

        private Countdown _waveCountdown;
        private int _currentWave = 1;
        private bool _waveInProgress;

        private SpawnerManager _spawnerManager;

        public int CurrentWave => _currentWave;
        
        public Countdown Countdown => _waveCountdown;
        
        public UnityEvent OnWaveDefeated = new UnityEvent();

        public UnityEvent OnCountdownStarted = new UnityEvent();

        private List<Unit> _spawnedUnits = new List<Unit>();

        [SerializeField] private EventReference _combatLoopEventReference;
        private EventInstance _combatLoop;

        protected override void Awake()
        {
            base.Awake();

            _waveCountdown = new Countdown(_timeBetweenWaves);
            _waveCountdown.OnFinish.AddListener(StartWave);
            _combatLoop = RuntimeManager.CreateInstance(_combatLoopEventReference);
            
            // The auto-advance listener is wired only once here, so changing these flags at
            // runtime does not add or remove it.
            if (_clearAllBeforeNextWave && !_startEachWaveManually)
            {
                OnWaveDefeated.AddListener(StartWaveCountdown);
            }

            // This handler runs for every scene loaded, including additive ones, and refreshes the
            // spawn points each time.
            SceneManager.sceneLoaded += OnSceneLoaded;
        }

        private void Start()
        {
            _spawnerManager = Singleton<SpawnerManager>.Instance;
        }
        
        private void LateUpdate()
        {
            // The countdown advances only through this Tick, once per frame while it is running.
            if (_waveCountdown.IsRunning)
            {
                _waveCountdown.Tick();
            }

            CheckIfAllEnemiesInWaveAreDead();
        }

        private void StartWave()
        {
            RunNextWave();

            RuntimeManager.AttachInstanceToGameObject(_combatLoop, _worldState.PlayerAvatar.transform, false);
            _combatLoop.start();
        }
        
        private void StartWaveCountdown()
        {
            _waveCountdown.Start();
            OnCountdownStarted.Invoke();
        }
        
        private void CheckIfAllEnemiesInWaveAreDead()
        {
            // The count covers every unit SpawnerManager has created and not yet pruned, not only
            // the units of this wave.
            if (!_clearAllBeforeNextWave || !_waveInProgress || _spawnerManager.SpawnedUnitsCount != 0)
            {
                return;
            }
            
            OnWaveDefeated.Invoke();
            
            // Clearing _waveInProgress makes this fire once per wave, rather than every frame
            // while no units remain.
            _waveInProgress = false;
            _combatLoop.stop(STOP_MODE.ALLOWFADEOUT);
        }

        public void InitializeSpawner() 
            => StartWaveCountdown();

        public void StartNextWave()
        {
            if (!_startEachWaveManually)
            {
                return;
            }
            
            StartWaveCountdown();
        }
        
        private void RunNextWave()
        {
            // The counter starts at 1 and is incremented before spawning, so CurrentWave reads 2
            // during the first wave.
            _currentWave++;
            SpawnUnitsInWave();

            if (!_clearAllBeforeNextWave)
            {
                StartWaveCountdown();
            }
        }

        private void SpawnUnitsInWave()
        {
            foreach (var unused in Enumerable.Range(0, 3))
            {
                // Each of the three units picks its own random spawn point, so several units can
                // share one point.
                var point = _spawnPoints.GetRandom();

                _spawnerManager.CreateUnit(
                    point.HasSpecificUnitList 
                        ? point.SpecificUnitList.GetRandom() 
                        : _unitPrefabs.GetRandom(),
                    new UnitSpawnSettings
                    {
                        Position = point.Position
                    });
            }

            // This is set after CreateUnit has already added the units to SpawnerManager's list,
            // so the following LateUpdate check does not see an empty count.
            _waveInProgress = true;
        }

        private void OnSceneLoaded(Scene scene, LoadSceneMode mode)
        {
            _spawnPoints = FindObjectsOfType<SpawnPoint>().ToList();

            if (_startSpawnOnSceneLoad)
            {
                InitializeSpawner();
            }
        }
    }
}
