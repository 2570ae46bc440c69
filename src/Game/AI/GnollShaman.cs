/*
 * Runs the AcidRain ability as a timed barrage. On use, it asks the free-space detector for
 * Duration / Interval positions within Range. It queues each position above the unit at
 * _summonHeight and starts a countdown of Interval. Each time the countdown finishes, one point is
 * dequeued, a projectile pointing down is spawned there, a ground danger indicator is timed to its
 * fall, and the countdown restarts. The countdown advances only while the barrage flag is set and
 * the status system reports an active status. An interrupt or death clears the queue and the flag.
 */
using NorraVan.Game.Data;
using NorraVan.Game.Gameplay;
using NorraVan.Game.Indicator;
using NorraVan.Game.Managers;
using NorraVan.Game.Utils;
using UnityEngine;
using NorraVan.Game.Helpers;
using System.Collections.Generic;

namespace NorraVan.Game.AI {
    public class GnollShaman : MonoBehaviour {
        [SerializeField] private Unit _unit;
        [SerializeField] private WorldState _worldState;

        [SerializeField] private FreeSpaceDetection _freeSpaceDetection;

        [SerializeField] private Projectile _projectile;

        /// <summary>
        /// Height above the unit where bolts spawn, also the fall distance used by
        /// TimeToReachGround.
        /// </summary>
        [SerializeField, Range(2f, 15f)] private float _summonHeight = 8f;

        [SerializeField] private AbilityStats _abilityStats;

        /// <summary>
        /// Pending bolt spawn points, consumed one per countdown finish in the order they were
        /// found.
        /// </summary>
        Queue<Vector3> _spawnPoints = new();
        Countdown _tick;

        bool _acidRainStarted;
        private float _timeToReachGround;

        void Start() {
            _unit.CombatSystem.OnSpecialAttackUsed.AddListener(HandleSpecialAttackUse);
            // The countdown length is the ability's Interval, so bolts are spaced Interval apart.
            _tick = new Countdown(_abilityStats.Interval);

            _tick.OnFinish.AddListener(CreateAcidBolt);
            _unit.StatusSystem.OnInterrupt.AddListener(StopSpawning);
            _unit.Stats.OnDeath.AddListener(StopSpawning);
        }

        private void Update() {
            if ( _acidRainStarted && _unit.StatusSystem.IsStatusActive ) {
                _tick.Tick();
            }
        }

        void HandleSpecialAttackUse(SpecialAbility specialAbility) {
            if ( specialAbility.Name == "AcidRain" ) {
                AcidRain();
            }
        }

        private void AcidRain() {
            var positions = _freeSpaceDetection.GetPositions(new FreeSpaceDetectionSettings {
                NumberOfPositions = (int)(_abilityStats.Duration / _abilityStats.Interval),
                MaxRange = _abilityStats.Range,
            });

            foreach ( var position in positions ) {
                // Detector positions are added to the unit's position, so they act as offsets,
                // then lifted by _summonHeight.
                _spawnPoints.Enqueue(_unit.Position + position + new Vector3(0, _summonHeight, 0));
            }

            _tick.Start();
            _acidRainStarted = true;
        }

        void CreateAcidBolt() {
            // Covers a countdown that finishes after StopSpawning has cleared the barrage.
            if ( !_acidRainStarted ) {
                return;
            }

            // With the queue empty, the countdown is not restarted, so no more bolts are produced.
            if ( _spawnPoints.Count == 0 ) {
                return;
            }

            var point = _spawnPoints.Dequeue();
            CreateAcidRainBolt(point);

            _tick.Start();
        }

        void StopSpawning() {
            _spawnPoints.Clear();
            _acidRainStarted = false;
        }

        private void CreateAcidRainBolt(Vector3 position) {
            Projectile projectile = SpawnerManager.Instance.CreateProjectile(_projectile, new ProjectileSpawnSettings {
                Position = position,
                Rotation = Quaternion.Euler(90, 0, 0),
                Owner = _unit,
            });

            projectile.Configure(new ProjectileSettings {
                Damage = _abilityStats.Damage,
                Type = _abilityStats.DamageType,
                Speed = _projectile.Speed,
            });

            CreateDangerIndicator(position);
        }

        private void CreateDangerIndicator(Vector3 position) {
            DangerIndicator indicator = SpawnerManager.Instance.Create(SpawnerManager.Instance.DangerIndicator, new CommonSpawnSettings {
                Position = new Vector3(position.x, 0, position.z)
            });

            indicator.Configure(new AreaDangerIndicatorSettings {
                Owner = _unit,
                Size = _abilityStats.Area,
                Time = TimeToReachGround,
                DestroyOnEnd = true,
            });

            indicator.Show();
        }

        /// <summary>
        /// Fall time is _summonHeight divided by projectile speed, for example 8 / 16 = 0.5
        /// seconds. It is computed on first use and cached, with 0 meaning not yet computed.
        /// </summary>
        float TimeToReachGround {
            get {
                if ( _timeToReachGround == 0 ) {
                    _timeToReachGround = _summonHeight / _projectile.Speed;
                }

                return _timeToReachGround;
            }
        }
    }
}
