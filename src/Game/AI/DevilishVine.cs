/*
 * Drives a caster unit's two special abilities through its combat system. When Fireball is used,
 * the vine turns toward the player; when that ability's event fires, it launches a configured
 * projectile from the fire point. SummonTentacle spawns a tentacle unit at a free spot on the side
 * facing the player and records it. Start subscribes to both combat events and defers registering
 * a summon condition until the combat system has registered, so the combat system can refuse
 * SummonTentacle once the tentacle count reaches _maxTentacles.
 */
using System.Collections.Generic;
using NorraVan.Game.Combat;
using NorraVan.Game.Data;
using NorraVan.Game.Gameplay;
using NorraVan.Game.Managers;
using NorraVan.Game.Utils;
using UnityEngine;

namespace NorraVan.Game.AI {
    public class DevilishVine : MonoBehaviour {
        [SerializeField] private Unit _unit;

        [SerializeField] private Transform _firePoint;
        [SerializeField] private Projectile _projectile;

        [SerializeField] private Unit _tentacleUnit;
        [SerializeField] private FreeSpaceDetection _freeSpaceDetection;
        [SerializeField] private WorldState _worldState;

        [SerializeField] private float _spawnRadius = 5f;
        /// <summary>
        /// Upper bound checked by CanSummonMoreTentacles; with the default of 2, a third summon is
        /// refused while two are recorded.
        /// </summary>
        [SerializeField] private int _maxTentacles = 2;

        [SerializeField] private float _damage = 20f;
        [SerializeField] private float _speed = 15f;
        [SerializeField] private DamageType _type = DamageType.Fire;

        /// <summary>
        /// Each tentacle spawned by TentacleSpawn is recorded here, and its count is compared
        /// against _maxTentacles.
        /// </summary>
        private List<Unit> _summonedTentacles = new();


        private void Start() {
            _unit.CombatSystem.OnSpecialAttackUsed.AddListener(HandleSpecialAttackUse);
            _unit.CombatSystem.OnSpecialAttackEvent.AddListener(HandleSpecialAttackEvent);

            // Conditions are added through ExecWhenRegistered rather than directly, so
            // AddSpecialAttackCondition runs only once the combat system reports it is registered.
            _unit.CombatSystem.ExecWhenRegistered(AddConditions);
        }

        private void AddConditions() {
            _unit.CombatSystem.AddSpecialAttackCondition("SummonTentacle", CanSummonMoreTentacles);
        }

        private bool CanSummonMoreTentacles() {
            return _summonedTentacles.Count < _maxTentacles;
        }

        private void HandleSpecialAttackUse(SpecialAbility specialAttackData) {
            if ( specialAttackData.Name == "Fireball" ) {
                // Passes the vine's own height to the player position lookup before turning. The
                // fireball later spawns with the vine's rotation, so this turn sets its direction.
                _unit.CombatSystem.RotateToTarget(_worldState.PlayerAvatar.HeightRelativePosition(transform.position.y));
                return;
            }
        }

        private void HandleSpecialAttackEvent(SpecialAbility specialAttackData) {
            switch ( specialAttackData.Name ) {
                case "Fireball":
                    ShootFireball();
                    break;
                case "SummonTentacle":
                    TentacleSpawn();
                    break;
            }
        }

        /// <summary>
        /// Spawns at _firePoint with the vine's current rotation, then sets damage, type and speed
        /// from this component's serialized fields.
        /// </summary>
        void ShootFireball() {
            Projectile projectile = SpawnerManager.Instance.CreateProjectile(_projectile, new ProjectileSpawnSettings {
                Position = _firePoint.position,
                Rotation = transform.rotation,
                Owner = _unit,
            });

            projectile.Configure(new ProjectileSettings {
                Damage = _damage,
                Type = _type,
                Speed = _speed,
            });
        }

        private void TentacleSpawn() {
            Unit tentacle = SpawnerManager.Instance.CreateUnit(_tentacleUnit, new UnitSpawnSettings {
                Position = GetFreePosition()
            });

            _summonedTentacles.Add(tentacle);
        }

        /// <summary>
        /// Places the detector _spawnRadius along the direction to the player and asks it for one
        /// of 10 candidates that has 2 units of clear space. Example: with the player 10 units east
        /// and a radius of 5, the detector moves 5 units east before searching between 0.5 and 5.
        /// If the player stands on the vine, the normalized direction is zero and the detector
        /// stays on the vine.
        /// </summary>
        private Vector3 GetFreePosition() {
            Vector3 playerDirection = _worldState.PlayerAvatar.Position - transform.position;
            Vector3 directionScaled = playerDirection.normalized * _spawnRadius;

            _freeSpaceDetection.transform.position = transform.position + directionScaled;

            _freeSpaceDetection.SelectNotCollidingPoint(new FreeSpaceDetectionSettings {
                MinRange = 0.5f,
                MaxRange = _spawnRadius,
                NumberOfPositions = 10,
                RequiredSpace = 2f,
            });

            // Read after SelectNotCollidingPoint, which picks the point this property returns.
            return _freeSpaceDetection.SelectedInWorldPosition;
        }

        private void Update() {

        }
    }

    
}
