/*
 * Instantiates units, projectiles, health-orb drops and other prefabs, parents each under one of
 * three scene containers and tracks live units. Units are scaled by the player's acquired talent
 * count and get a death listener that may spawn a health-orb drop spawner. The tracked list is
 * pruned every LateUpdate, and its count is what the wave logic reads to tell whether enemies
 * remain.
 */
using System.Collections.Generic;
using System.Linq;
using NorraVan.Game.AI;
using NorraVan.Game.Combat;
using NorraVan.Game.Gameplay;
using NorraVan.Game.Indicator;
using NorraVan.Game.Level;
using NorraVan.Game.Level.Interactable;
using NorraVan.Game.Utils;
using UnityEngine;

namespace NorraVan.Game.Managers
{
    public class SpawnerManager : Singleton<SpawnerManager>
    {
        [Range(0,1), SerializeField] private float _healthOrbDropChance = 0.3f;
        
        [SerializeField] private WorldState _worldState;
        
        private List<Unit> _spawnedUnits = new List<Unit>();
        
        private GameObject _unitSpawnContainer;
        private GameObject _projectileSpawnContainer;
        private GameObject _miscSpawnContainer;
        
        [SerializeField] private HealthOrbPickup _healthOrbPickup;
        [SerializeField] private DropSpawner _healthOrbDropSpawner;
        
        [SerializeField] private DangerIndicator _dangerIndicator;
        
        public DangerIndicator DangerIndicator => _dangerIndicator;
        
        public int SpawnedUnitsCount => _spawnedUnits.Count;

        /// <summary>
        /// Create calls need Start to have run first, because parenting reads these containers.
        /// </summary>
        private void Start()
        {
            _unitSpawnContainer = new GameObject("---Unit Spawner Container---");
            _miscSpawnContainer = new GameObject("---Misc Spawner Container---");
            _projectileSpawnContainer = new GameObject("---Projectile Spawner Container---");
        }

        private void LateUpdate()
        {
            // A destroyed unit compares equal to null in Unity, so !u drops those as well as units
            // flagged dead.
            _spawnedUnits.RemoveAll(u => !u || u.IsDead);
        }

        public Projectile CreateProjectile(Projectile prefab, ProjectileSpawnSettings settings)
        {
            var projectile = Instantiate(prefab, settings.Position, settings.Rotation);
            HandleNewProjectile(projectile, settings);

            return projectile;
        }

        private void HandleNewProjectile(Projectile projectile, ProjectileSpawnSettings settings)
        {
            projectile.SetOwner(settings.Owner);
            AttachToContainer(projectile);
        }
        
        public Unit CreateUnit(Unit prefab, UnitSpawnSettings settings)
        {
            var newUnit = Instantiate(prefab, settings.Position, Quaternion.identity);
            HandleNewUnit(newUnit, settings);

            return newUnit;
        }

        public T Create<T>(T prefab, CommonSpawnSettings settings) where T : Component
        {
            var newObject = Instantiate(prefab, settings.Position, Quaternion.identity);
            // HandleNewObject takes a Component, so every object from this method goes to the misc
            // container, even when T is a Unit or a Projectile.
            HandleNewObject(newObject, settings);

            return newObject;
        }
        
        private void HandleNewUnit(Unit newUnit, UnitSpawnSettings settings)
        {
            // Unit strength scales with the number of talents the player has acquired at the
            // moment of spawning.
            newUnit.Stats.ApplyLevelScaling(_worldState.PlayerAvatar.Talents.Acquired.Count);
            
            _spawnedUnits.Add(newUnit);
            // The lambda reads newUnit.Position when the death event fires, so the drop appears
            // where the unit died, not where it spawned.
            newUnit.Stats.OnDeath.AddListener(() => CreateDropSpawnerForHealthOrb(newUnit.Position));
            AttachToContainer(newUnit);
        }

        private void HandleNewObject(Component newObject, CommonSpawnSettings settings)
        {
            AttachToContainer(newObject);
        }

        private void CreateDropSpawnerForHealthOrb(Vector3 position)
        {
            // Random.value lies in 0..1, so a drop happens only when it is below the chance. With
            // 0.3, about 30% of deaths drop an orb, and with 0 none do.
            if (_healthOrbDropChance <= Random.value)
            {
                return;
            }
            
            var dropSpawner = Instantiate(_healthOrbDropSpawner, position, Quaternion.identity);
            AttachToContainer(dropSpawner);
        }

        public void SpawnHealthOrb(Vector3 position)
        {
            var orb = Instantiate(_healthOrbPickup, position, Quaternion.identity);
            AttachToContainer(orb);
        }

        private void AttachToContainer(Unit unit)
        {
            // Setting transform.parent keeps the world position and rotation given to Instantiate.
            unit.transform.parent = _unitSpawnContainer.transform;
        }

        private void AttachToContainer(Projectile projectile)
        {
            projectile.transform.parent = _projectileSpawnContainer.transform;
        }
        
        private void AttachToContainer(Component generic)
        {
            generic.transform.parent = _miscSpawnContainer.transform;
        }
    }
}
