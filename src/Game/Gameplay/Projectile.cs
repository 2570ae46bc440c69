using NorraVan.Game.AI;
using NorraVan.Game.Combat;
using NorraVan.Game.Player;
using UnityEngine;

namespace NorraVan.Game.Gameplay
{
    /// <summary>
    /// Flies along its forward at Speed. Touching the player deals Damage of Type for the owner
    /// and destroys it; touching the terrain destroys it too.
    /// </summary>
    public class Projectile : MonoBehaviour
    {
        private const int TerrainLayer = 3;

        [SerializeField] private float _speed = 10f;

        private Unit _owner;
        private float _damage;
        private DamageType _type;
        private bool _spent;

        public float Speed => _speed;

        public void SetOwner(Unit owner)
        {
            _owner = owner;
        }

        public void Configure(ProjectileSettings settings)
        {
            _damage = settings.Damage;
            _type = settings.Type;
            _speed = settings.Speed;
        }

        private void Update()
        {
            transform.position += transform.forward * (_speed * Time.deltaTime);
        }

        /// <summary>
        /// Destroy lands at the end of the frame, so _spent keeps a second touch in the same frame
        /// from hitting again.
        /// </summary>
        private void OnTriggerEnter(Collider other)
        {
            if (_spent)
            {
                return;
            }

            if (other.TryGetComponent(out PlayerAvatar _))
            {
                // An owner already destroyed deals nothing; the bolt still breaks on the player.
                if (_owner != null)
                {
                    _owner.DealDamageToPlayer(_damage, _type);
                }
                _spent = true;
                Destroy(gameObject);
            }
            else if (other.gameObject.layer == TerrainLayer)
            {
                _spent = true;
                Destroy(gameObject);
            }
        }
    }
}
