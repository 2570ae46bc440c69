using System.Collections.Generic;
using Code.Utils;
using NorraVan.Game.AI;
using NorraVan.Game.ChannelSystem.Channels;
using NorraVan.Game.ChannelSystem.Types;
using NorraVan.Game.Data;
using NorraVan.Game.Player;
using UnityEngine;

namespace NorraVan.Game.Gameplay
{
    /// <summary>
    /// The wielded weapon and its blade trigger. While the combo's damage window is open, each
    /// living unit overlapping the blade is hit once per swing: the first one of a swing is the
    /// direct hit and takes the weapon's Damage, later ones take Damage times AreaDamagePercent.
    /// </summary>
    public class WeaponHandler : MonoBehaviour
    {
        [SerializeField] private UnitChannel _onDirectHit;
        [SerializeField] private UnitPositionChannel _onHit;

        private PlayerAvatar _wielder;
        private Weapon _weapon;
        private readonly List<Collider> _touching = new List<Collider>();
        private readonly List<Unit> _hitThisSwing = new List<Unit>();
        private float _lastDelta;

        public void SetWielder(PlayerAvatar wielder, Weapon weapon)
        {
            _wielder = wielder;
            _weapon = weapon;
        }

        private void OnTriggerEnter(Collider other)
        {
            if (!_touching.Contains(other))
            {
                _touching.Add(other);
            }
        }

        private void OnTriggerExit(Collider other)
        {
            _touching.Remove(other);
        }

        /// <summary>
        /// Overlaps are kept from the trigger messages and checked every frame, so a unit already
        /// touching the blade when the window opens is hit too.
        /// </summary>
        private void Update()
        {
            if (_wielder == null)
            {
                return;
            }

            var combo = _wielder.ComboSystem;
            if (!combo.CanDamage)
            {
                _hitThisSwing.Clear();
                _lastDelta = 0;
                return;
            }

            // Delta going back means the next attack started inside an open window: a new swing.
            if (combo.Delta < _lastDelta)
            {
                _hitThisSwing.Clear();
            }
            _lastDelta = combo.Delta;

            _touching.RemoveAll(c => c == null);
            for (int i = 0; i < _touching.Count; i++)
            {
                var other = _touching[i];
                if (other.TryGetComponent(out Unit unit) && !unit.IsDead && !_hitThisSwing.Contains(unit))
                {
                    Hit(unit, other, combo.KnockBackForce);
                }
            }
        }

        private void Hit(Unit unit, Collider other, float knockBackForce)
        {
            var isDirectHit = _hitThisSwing.Count == 0;
            _hitThisSwing.Add(unit);
            // A weapon without area damage strikes only the first unit of a swing.
            if (!isDirectHit && _weapon.AreaDamagePercent <= 0)
            {
                return;
            }

            if (_weapon.CanKnockback && knockBackForce > 0)
            {
                unit.StatusSystem.Knockback(knockBackForce);
            }

            // Through the player's stats, so power scaling, crits, armor and the damage channels
            // apply as for any player damage.
            _wielder.Stats.DealDamage(unit, isDirectHit ? _weapon.Damage : _weapon.Damage * _weapon.AreaDamagePercent);

            _onHit.Raise(new UnitPosition
            {
                Unit = unit,
                Position = other.ClosestPoint(transform.position),
                Direction = _wielder.Position.Direction(unit.Position)
            });

            if (isDirectHit)
            {
                _onDirectHit.Raise(unit);
            }
        }
    }
}
