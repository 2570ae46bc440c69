/*
 * Gives the unit a health bar taken from the shared pool. If the pool does not exist yet at
 * Initialize, assignment waits for the pool-initialized event; either way AssignHealthBar takes
 * one bar, assigns the unit and unsubscribes itself.
 */
using NorraVan.Game.Data;
using NorraVan.Game.UI.TrackedObjects.HealthBar;
using UnityEngine;

namespace NorraVan.Game.AI.Systems
{
    public class HealthBarSystem : UnitSystem
    {
        public Transform FocusPoint => _focusPoint;
        public HealthBar HealthBar => _healthBar;

        [SerializeField] private Transform _focusPoint;

        [SerializeField] private PoolSystems _poolSystems;

        private HealthBarPool _healthBarPool;
        private HealthBar _healthBar;
        
        public override void Initialize()
        {
            GetHealthBarPool();
        }

        private void GetHealthBarPool()
        {
            _healthBarPool = _poolSystems.HealthBarPool;

            // The pool is not created yet, so the bar is taken once the pool announces it is
            // ready.
            if (null == _healthBarPool)
            {
                _poolSystems.OnHealthBarPoolInitialized.AddListener(AssignHealthBar);
                return;
            }
            
            AssignHealthBar();
        }

        private void AssignHealthBar()
        {
            _healthBarPool = _poolSystems.HealthBarPool;
            _healthBar = _healthBarPool.Get();
            _healthBar.Assign(_unit);
            // Unsubscribing means a later pool event does not take a second bar for this unit.
            _poolSystems.OnHealthBarPoolInitialized.RemoveListener(AssignHealthBar);
        }
        
        private void OnDrawGizmos()
        {
            Gizmos.DrawWireSphere(_focusPoint.position, 0.1f);
        }
    }
}
