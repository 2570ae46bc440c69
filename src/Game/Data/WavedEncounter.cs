/*
 * Runs an encounter in a scene as a series of waves. StartWave spawns every pack of the current
 * wave, using either fixed encounters or ones drawn at random from the biome list to fill a combat
 * rating budget. Each element's leader counts toward a cap on live enemies; elements over the cap
 * wait in a buffer, and one of them spawns each time a leader dies. When no spawned unit is alive
 * and the buffer is empty, the wave ends: the next wave starts at once, or the encounter finishes.
 */
using System.Collections.Generic;
using System.Linq;
using NorraVan.Game.AI;
using NorraVan.Game.Gameplay.Level.Patrol;
using NorraVan.Game.Managers;
using NorraVan.Game.Utils;
using UnityEngine;
using UnityEngine.Events;
using Random = System.Random;

namespace NorraVan.Game.Data {
    public class WavedEncounter : MonoBehaviour {
        [SerializeField] private string _encounterName;
        [SerializeField] private List<Wave> _waves = new();
        [SerializeField] private BiomeEnemies _biomeEnemies;
        /// <summary>
        /// Limits only leaders; followers spawn regardless of this cap.
        /// </summary>
        [SerializeField] private int _maxEnemies = 5;
        
        /// <summary>
        /// Index of the wave that is running or next to run; once it reaches the wave count, the
        /// encounter is finished.
        /// </summary>
        private int _currentWaveIndex;
        private bool _isFinished;
        private bool _inProgress;

        /// <summary>
        /// _units tracks every spawned unit for wave completion; _enemies holds only the leaders,
        /// for the cap.
        /// </summary>
        private List<Unit> _units = new();
        private List<Unit> _enemies = new();

        /// <summary>
        /// Elements held back by the cap, each stored with its spawn.
        /// </summary>
        private List<EncounterBuffer> _buffer = new();
        private SpawnerManager _spawnerManager;

        private CalculateOffsetPosition _offsetPositionCalculator; 
        
        public readonly UnityEvent OnWaveComplete = new();
        public readonly UnityEvent OnFinished = new();

        public string EncounterName => _encounterName;
        public int WaveNumber => _currentWaveIndex + 1;
        public int TotalWaves => _waves.Count;

        /// <summary>
        /// Spawning needs the spawner manager cached here, so StartWave must not run before Start.
        /// </summary>
        private void Start() {
            _offsetPositionCalculator = new CalculateOffsetPosition();
            _spawnerManager = Singleton<SpawnerManager>.Instance;
        }

        public void StartWave() {
            if (_inProgress || _isFinished ) return; // the encounter has already started

            SpawnWave();
            // Set only after spawning; CheckWaveStatus ignores deaths while this is false.
            _inProgress = true;
        }

        private void SpawnWave() {
            _waves[_currentWaveIndex].Packs.ForEach(SpawnPack);
        }

        /// <summary>
        /// Generated packs draw new random encounters each time they spawn.
        /// </summary>
        private void SpawnPack(WavePack pack) {
            List<WaveEncounter> encounters = pack.PredefinedEncounter
                ? pack.Encounters
                : GeneratePackEncounters(pack.CombatRatingPool);
                
            encounters.ForEach(encounter => SpawnEncounter(encounter, pack.SpawnPoint));
        }

        /// <summary>
        /// Fills the budget greedily at random, and each pick must fit the rating that remains.
        /// With a budget of 5 and encounters rated 2 and 4, picking 4 leaves 1, nothing fits, and
        /// the list stops at 4; picking 2 twice also leaves 1. A budget of 0 or less returns an
        /// empty list.
        /// </summary>
        private List<WaveEncounter> GeneratePackEncounters(float combatRating) {
            // A new System.Random on each call; Next(n) returns an index from 0 to n-1.
            Random random = new();
            List<WaveEncounter> encounters = new();
            float currentRating = 0;

            while (currentRating < combatRating) {
                List<WaveEncounter> possibleEncounters = _biomeEnemies.Enemies
                    .Where(e => e.CombatRating <= (combatRating - currentRating)).ToList();

                if (!possibleEncounters.Any()) break;
                    
                WaveEncounter encounter = possibleEncounters[random.Next(possibleEncounters.Count)];
                encounters.Add(encounter);
                currentRating += encounter.CombatRating;
            }

            return encounters;
        }

        private void SpawnEncounter(WaveEncounter encounter, WavePackSpawn spawnPoint) {
            encounter.Elements.ForEach(element => CreateEncounterElement(element, spawnPoint));
        }

        /// <summary>
        /// The cap check counts live leaders only; at or above the cap, the element is deferred
        /// together with its spawn.
        /// </summary>
        private void CreateEncounterElement(WaveEncounterElement element, WavePackSpawn spawnPoint) {
            EncounterBuffer buffer = new() {
                Element = element,
                Spawn = spawnPoint
            };    

            if (_enemies.Count >= _maxEnemies) {
                _buffer.Add(buffer);
                return;
            }

            SpawnEncounterElement(buffer);
        }

        /// <summary>
        /// The leader spawns at the spawn point and patrols the path if there is one; each follower
        /// spawns at its offset from the leader and then follows it at that offset.
        /// </summary>
        private void SpawnEncounterElement(EncounterBuffer buffer) {
            Vector3 position = buffer.Spawn.SpawnPoint.Position;
            Unit unit = _spawnerManager.CreateUnit(buffer.Element.Unit, new UnitSpawnSettings {
                Position = position
            });
            ObserveUnit(unit, true);

            if (buffer.Spawn.HasPatrolPath)
                unit.PatrolSystem.Patrol(new FollowPathPatrol(buffer.Spawn.PatrolPath));

            if (buffer.Element.HasFollowers) {
                buffer.Element.Followers.ForEach(follower => {
                    Unit followerUnit = _spawnerManager.CreateUnit(follower.Unit, new UnitSpawnSettings {
                        Position = _offsetPositionCalculator.CalculatePosition(unit.transform, follower.Offset)
                    });
                    followerUnit.PatrolSystem.Patrol(new FollowUnitPatrol(unit, follower.Offset));
                    ObserveUnit(followerUnit, false);
                });
            }
        }
        
        /// <summary>
        /// Leaders register CheckBuffer before CheckWaveStatus, so when a leader dies any buffered
        /// element spawns first, and the wave check then finds those new units alive.
        /// </summary>
        private void ObserveUnit(Unit unit, bool contributeToMaxUnits) {
            if (contributeToMaxUnits) {
                unit.Stats.OnDeath.AddListener(CheckBuffer);
                _enemies.Add(unit);
            }
            
            unit.Stats.OnDeath.AddListener(CheckWaveStatus);
            _units.Add(unit);
        }
        
        /// <summary>
        /// Removes dead or destroyed leaders, then spawns one buffered element; with integer
        /// bounds, Range excludes the upper one, so the index is always valid.
        /// </summary>
        private void CheckBuffer() {
            _enemies.RemoveAll(en => en == null || en.IsDead);
            if (_buffer.Count == 0) return;
            
            int randomEncounter = UnityEngine.Random.Range(0, _buffer.Count);
            SpawnEncounterElement(_buffer[randomEncounter]);
            _buffer.RemoveAt(randomEncounter);
        }
        
        /// <summary>
        /// Ignored while no wave is running. A wave completes only when no unit is alive and
        /// nothing is buffered. The index then advances: after the last wave OnFinished fires,
        /// otherwise OnWaveComplete fires and the next wave spawns at once.
        /// </summary>
        private void CheckWaveStatus() {
            if (!_inProgress) return;
            
            _units.RemoveAll(u => u == null || u.IsDead);
            if (_units.Count > 0 || _buffer.Count > 0) return;
            
            _units.Clear();
            _inProgress = false;
            
            _currentWaveIndex++;
            
            if (_currentWaveIndex >= _waves.Count) {
                _isFinished = true;
                OnFinished.Invoke();
                return;
            }
            
            OnWaveComplete.Invoke();
            StartWave();
        }
    }
}
