/*
 * Shares the health bar pool between objects: Set stores the pool before raising
 * OnHealthBarPoolInitialized, so listeners can read HealthBarPool from inside their handler.
 */
using NorraVan.Game.UI.TrackedObjects.HealthBar;
using UnityEngine;
using UnityEngine.Events;

namespace NorraVan.Game.Data

{
    [CreateAssetMenu(menuName = "Game/Data/PoolSystems")]
    public class PoolSystems : ScriptableObject
    {
        public HealthBarPool HealthBarPool { get; private set; }

        public UnityEvent OnHealthBarPoolInitialized = new();

        public void Set(HealthBarPool pool)
        {
            HealthBarPool = pool;
            OnHealthBarPoolInitialized.Invoke();
        }
    }
}
