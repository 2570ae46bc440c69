/*
 * Represents the player in the world. On Awake it registers with the world state and effects
 * system, equips any weapon set in the inspector and wires up death reporting. Each LateUpdate it
 * picks a target: with keyboard and mouse, the nearest living unit within 3 units of the last
 * ground click; otherwise, the nearest living unit the trigger sensor detects. Each pick raises a
 * target-lost or target-changed channel before the new target is stored. When the controller
 * starts a new attack, FaceClosestTarget turns the player toward a target, unless the current one
 * is within 10 units.
 */
using System.Linq;
using Code.Utils;
using Qualador.Library.ChannelSystem.Channels;
using SensorToolkit;
using Sirenix.Utilities;
using NorraVan.Game.AI;
using NorraVan.Game.AI.Systems;
using NorraVan.Game.ChannelSystem.Channels;
using NorraVan.Game.Combat.Effects;
using NorraVan.Game.Data;
using NorraVan.Game.Helpers;
using NorraVan.Game.Stats;
using NorraVan.Game.Utils;
using UnityEngine;
using UnityEngine.Events;

namespace NorraVan.Game.Player
{
    public class PlayerAvatar : MonoBehaviour, IEffectApplicable
    {
        [SerializeField] 
        private UnitStats _stats;
        [SerializeField] 
        private WorldState _worldState;
        [SerializeField] 
        private Transform _cameraHook;
        [SerializeField] 
        private PlayerController _controller;
        [SerializeField] 
        private PlayerTalents _talents;
        [SerializeField] 
        private PlayerInputChannel _playerInputChannel;
        [SerializeField] 
        private EffectsSystem _effectsSystem;
        [SerializeField] 
        private AimSystem _aimSystem;

        [SerializeField]
        private UnitChannel _targetedUnitChangedChannel;
        [SerializeField]
        private VoidChannel _targetLostChannel;
        [SerializeField]
        private VoidChannel _onPlayerDeath;
        [SerializeField]
        private ChannelSystem.Channels.WeaponChannel _onWeaponEquipped;
        [SerializeField] 
        private FOVCollider _fovCollider;
        [SerializeField] 
        private TriggerSensor _triggerSensor;

        /// <summary>
        /// Current target; it is replaced on every LateUpdate and may be null.
        /// </summary>
        private Unit _target;
        
        /// <summary>
        /// When a new attack starts, a current target closer than this is kept and the player is
        /// not turned.
        /// </summary>
        private float _faceEnemyMaxRange = 10f;

        [SerializeField] 
        private Weapon _weapon;
        [SerializeField]
        private Transform _2hWeaponSocket;

        public PlayerTalents Talents => _talents;
        public Transform CameraHook => _cameraHook;
        public AimSystem AimSystem => _aimSystem;
        public Countdown DodgeCooldown => _controller.DodgeCooldown;
        public Weapon Weapon => _weapon;
        public ComboSystem ComboSystem => _controller.ComboSystem;

        public Unit TargetedUnit => _target;
        public Vector3 Position => transform.position;
        public Vector3 HeightRelativePosition(float y) => new Vector3(transform.position.x, y, transform.position.z);

        /// <summary>
        /// Introduces the player to the world state first. A weapon assigned in the inspector goes
        /// through SetWeapon, so its visual is spawned and the equip channel raised at startup.
        /// </summary>
        private void Awake()
        {
            _worldState.IntroducePlayer(this);
            _controller.OnNewAttackStarted.AddListener(FaceClosestTarget);
            _effectsSystem.Register(this);
            
            if (_weapon != null) SetWeapon(_weapon);
            _stats.OnDeath.AddListener(OnPlayerDeath);
        }

        private void OnPlayerDeath()
        {
            _onPlayerDeath.Raise();
        }

        /// <summary>
        /// Calls Clear on the socket, then puts the new weapon's prefab under it, hands it the
        /// wielder and weapon, and announces the equip.
        /// </summary>
        public void SetWeapon(Weapon weapon)
        {
            _weapon = weapon;
            _2hWeaponSocket.Clear();
            var weaponVisual = Instantiate(_weapon.Prefab, _2hWeaponSocket);
            weaponVisual.SetWielder(this, _weapon);
            _onWeaponEquipped.Raise(_weapon);
        }

        private void LateUpdate()
        {
            SelectClosestTarget();
        }

        /// <summary>
        /// Returns early when a target exists and is closer than 10 units; a target at 6 units is
        /// kept and the player is not turned. Otherwise it picks again, and LookAt aims at the
        /// target's transform, height included.
        /// </summary>
        private void FaceClosestTarget()
        {
            if (_target != null && Vector3.Distance(Position, _target.Position) < _faceEnemyMaxRange)
            {
                return;
            }
            
            SelectClosestTarget();
            if (_target == null) return;
            
            transform.LookAt(_target.transform);
        }

        /// <summary>
        /// Drops a dead or no longer detected target before picking again. In mouse mode, this
        /// means the same unit, if picked again, counts as a change and raises the changed channel
        /// again.
        /// </summary>
        private void SelectClosestTarget()
        {
            if (_target)
            {
                if (_target.IsDead || !_triggerSensor.DetectedObjects.Contains(_target.gameObject))
                {
                    _target = null;
                }
            }
            
            if (_playerInputChannel.CurrentControlScheme == ControlScheme.KeyboardAndMouse)
            {
                SelectClosestTargetByMousePosition(_playerInputChannel.LastGroundClickPosition);
            }
            else
            {
                SelectClosestTargetByDirection();
            }
        }
        
        private void SelectClosestTargetByMousePosition(Vector3 position)
        {
            // Looks at every living unit in the world state, whatever the sensor sees. With units
            // 1.2 and 2.5 from the click, the 1.2 one is chosen; with none inside 3 units the
            // target becomes null.
            var closestEnemy = _worldState.Units
                .Where(u => !u.IsDead && u.DistanceToPosition(position) < 3f)
                .OrderBy(u => u.DistanceToPosition(position))
                .FirstOrDefault();
        
            // Publishes before assigning, so the new pick is compared with the previous target.
            PublishChannelMessage(closestEnemy);
            
            _target = closestEnemy;
        }
        
        private void SelectClosestTargetByDirection()
        {
            // Only units the trigger sensor has detected count, ordered by their distance to the
            // player.
            var closestEnemy = _worldState.Units
                .Where(u => !u.IsDead && _triggerSensor.DetectedObjects.Contains(u.gameObject))
                .OrderBy(u => u.DistanceToPlayer)
                .FirstOrDefault();

            PublishChannelMessage(closestEnemy);
            
            _target = closestEnemy;
        }

        /// <summary>
        /// A null pick raises target-lost on every call, so it repeats each LateUpdate while
        /// nothing qualifies. Picking the same unit again raises nothing.
        /// </summary>
        private void PublishChannelMessage(Unit newTarget)
        {
            if (newTarget == null)
            {
                _targetLostChannel.Raise();
                return;
            }
            if (_target != newTarget)
            {
                _targetedUnitChangedChannel.Raise(newTarget);
            }
        }

        public GameObject InstantiateAsChild(GameObject visual) => Instantiate(visual, transform);

        private void OnDrawGizmos()
        {
            Gizmos.color = Color.blue;
            Gizmos.DrawWireSphere(_playerInputChannel.LastGroundClickPosition, 0.2f);

            // In the scene view, the line to the unit nearest the last click is green and the
            // lines to the others are red.
            var firstEl = true;
            
            _worldState.Units
                .OrderBy(u => u.DistanceToPosition(_playerInputChannel.LastGroundClickPosition))
                .ForEach(u =>
                { 
                 Gizmos.color = firstEl ? Color.green : Color.red;
                 if (firstEl)
                 {
                     firstEl = false;
                 }
                    Gizmos.DrawLine(_playerInputChannel.LastGroundClickPosition, u.transform.position);
                });
        }

        public PlayerAnimationController.PlayerStates PlayerState => _controller.PlayerState;
        public UnitStats Stats => _stats;
        public EffectsSystem EffectsSystem => _effectsSystem;

        /// <summary>
        /// The player always reports itself alive here; its death is signalled through the stats'
        /// OnDeath and the death channel.
        /// </summary>
        public bool IsDead => false; 
    }
}
