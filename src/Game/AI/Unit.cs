/*
 * Holds a game unit together by owning its movement, patrol, vision, combat, status, animation,
 * selection, effects and health-bar systems. Awake registers the unit with each system, and the
 * properties expose them so AI tasks reach everything through one object. The unit joins the
 * shared world state's unit list and leaves it on destroy. It also forwards protection and
 * interruption as status strings. On death it disables its collider and destroys itself after five
 * seconds. Each frame it refreshes its distance to the player and, while alive, heals itself by 5
 * every 2 seconds.
 */
using System;
using System.Collections.Generic;
using Animancer;
using NorraVan.Game.AI.Systems;
using NorraVan.Game.Combat;
using NorraVan.Game.Combat.Effects;
using NorraVan.Game.Data;
using NorraVan.Game.Enums;
using NorraVan.Game.Enums.Tags;
using NorraVan.Game.Managers;
using NorraVan.Game.Stats;
using UnityEngine;
using UnityEngine.Events;

namespace NorraVan.Game.AI
{
    public class Unit : MonoBehaviour, IEffectApplicable
    {
        /// <summary>
        /// When set, the pathfinding, graph and physics components listed in RenderUnitView stay
        /// visible in the inspector.
        /// </summary>
        [SerializeField]
        private bool _extendedView;

        [SerializeField]
        private UnitTag _tags;

        [SerializeField]
        private UnitExteriorType _exteriorType;

        [SerializeField]
        private MoveSystem _moveSystem;

        [SerializeField]
        private PatrolSystem _patrolSystem;

        [SerializeField]
        private VisionSystem _visionSystem;

        [SerializeField]
        private CombatSystem _combatSystem;

        [SerializeField]
        private StatusSystem _statusSystem;

        [SerializeField]
        private AnimationSystem _animationSystem;

        [SerializeField]
        private SelectionSystem _selectionSystem;

        [SerializeField]
        private EffectsSystem _effectsSystem;

        [SerializeField]
        private HealthBarSystem _healthBarSystem;

        /// <summary>
        /// A ScriptableObject asset, so every unit referencing the same asset shares its unit list
        /// and player avatar.
        /// </summary>
        [SerializeField]
        private WorldState _worldState;


        [SerializeField]
        private UnitStats _stats;

        [SerializeField]
        private Collider _collider;

        [SerializeField]
        private float _combatRating = 0.5f;


        public MoveSystem MoveSystem => _moveSystem;

        public PatrolSystem PatrolSystem => _patrolSystem;

        public VisionSystem VisionSystem => _visionSystem;

        public CombatSystem CombatSystem => _combatSystem;

        public StatusSystem StatusSystem => _statusSystem;

        public AnimationSystem AnimationSystem => _animationSystem;

        public SelectionSystem SelectionSystem => _selectionSystem;

        public EffectsSystem EffectsSystem => _effectsSystem;

        public HealthBarSystem HealthBarSystem => _healthBarSystem;

        public UnitStats Stats => _stats;

        public UnitExteriorType ExteriorType => _exteriorType;

        public WorldState Brain => _worldState;

        public Vector3 Position => transform.position;

        public UnitTag Tags => _tags;

        public float CombatRating => _combatRating;

        public UnityEvent OnAttackStarted = new UnityEvent();

        public UnityEvent OnAttackPrepared = new UnityEvent();

        public UnityEvent OnAttackPerformed = new UnityEvent();

        public UnityEvent OnAttackFinished = new UnityEvent();

        public UnityEvent<string> OnNewStatus = new UnityEvent<string>();

        /// <summary>
        /// A variable that holds whether or not this unit is dead.
        /// </summary>
        public bool IsDead => _stats.Health == 0;

        /// <summary>
        /// A variable holding whether this unit can be tracked or not.
        /// </summary>
        public bool CanBeTracked => !IsDead;


        public float CurrentHealth => _stats.Health;

        public float MaxHealth => _stats.MaxHealth.Value;

        /// <summary>
        /// Current health divided by maximum health; for example, 30 of 120 gives 0.25.
        /// </summary>
        public float HealthPercentage => CurrentHealth / MaxHealth;


        /// <summary>
        /// The distance to the player, updated every frame.
        /// </summary>
        public float DistanceToPlayer { get; private set; }


        /// <summary>
        /// The main size (radius) of this unit.
        /// </summary>
        public float Size => _moveSystem.Radius + 0.5f;


        /* LOGIC */

        public float DistanceToPosition(Vector3 position)
        {
            // A straight-line distance that ignores navigation paths.
            return Vector3.Distance(transform.position, position);
        }


        /// <summary>
        /// Performs initial setup within the Unit.
        /// </summary>
        private void Awake()
        {
            // Each system receives its unit in Awake, which runs before any Start on loaded
            // objects.
            _moveSystem.Register(this);
            _patrolSystem.Register(this);
            _visionSystem.Register(this);
            _combatSystem.Register(this);
            _statusSystem.Register(this);
            _animationSystem.Register(this);
            _selectionSystem.Register(this);
            // The effects system is given this unit in both arguments; Unit also implements
            // IEffectApplicable.
            _effectsSystem.Register(this, this);
            _healthBarSystem.Register(this);

            // Paired with the removal in OnDestroy.
            _worldState.Units.Add(this);

            // Death is raised by the stats, and the unit reacts only by disposing of its body.
            _stats.OnDeath.AddListener(DisposeBody);
            _stats.OnInvulnerableGained.AddListener(stats => OnNewStatus.Invoke("PROTECTED"));
            _statusSystem.OnInterrupt.AddListener(() => OnNewStatus.Invoke("INTERRUPTED"));

            RenderUnitView();
        }

        private void RenderUnitView()
        {
            // Each type is looked up on this object, and any that is missing is skipped.
            var components = new List<Type>
            {
                typeof(Pathfinding.Seeker), typeof(AIAgent), typeof(BoxCollider), typeof(NodeCanvas.StateMachines.FSMOwner),
                typeof(Rigidbody), typeof(NodeCanvas.Framework.Blackboard), typeof(Pathfinding.AIPath)
            };
            components.ForEach(t =>
            {
                var component = GetComponent(t);
                if (component != null)
                {
                    // Hiding affects only the inspector; the components keep working.
                    component.hideFlags = _extendedView ? HideFlags.None : HideFlags.HideInInspector;
                }
            });


        }

        public void DealDamageToPlayer(float overwriteDamage = 0f, DamageType type = DamageType.Physical)
        {
            // Damage goes from this unit's stats to the world state's player avatar, with
            // overwriteDamage and type passed on unchanged.
            _stats.DealDamage(
                Brain.PlayerAvatar,
                overwriteDamage,
                type
            );
        }

        /// <summary>
        /// Updates the distance to the player and regenerates health while alive.
        /// </summary>
        private void Update()
        {
            // Computed before the death check, so it keeps updating on a dead body; it needs the
            // player avatar to have been introduced.
            DistanceToPlayer = Vector3.Distance(Position, _worldState.PlayerAvatar.Position);

            if (IsDead)
            {
                return;
            }

            // This regenerates 5 health every 2 seconds, about 2.5 per second; the timer resets to
            // a flat 2, so time overshot below zero is dropped.
            _timer -= Time.deltaTime;
            if (_timer < 0)
            {
                _timer = 2;
                _stats.Heal(new Heal { Amount = 5 });

            }


        }


        /// <summary>
        /// Disposes the body by disabling the collider and destroying the game object after a delay.
        /// </summary>
        private void DisposeBody()
        {
            // The collider switches off at once, so the body stops taking part in collisions and
            // raycasts while it stays in the scene for 5 more seconds.
            _collider.enabled = false;
            Destroy(gameObject, 5f);
        }

        public void OnDestroy()
        {
            // Also runs when the scene unloads, which keeps the shared list from holding destroyed
            // units.
            _worldState.Units.Remove(this);
        }

        public GameObject InstantiateAsChild(GameObject visual)
        {
            // The instance is parented to this unit, so it moves with it and is destroyed with it.
            return Instantiate(visual, transform);
        }

        /// <summary>
        /// Seconds left until the next regeneration tick.
        /// </summary>
        float _timer = 2;
    }
}
