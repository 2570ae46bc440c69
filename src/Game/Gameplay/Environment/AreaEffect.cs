/*
 * Base for trigger volumes that apply an effect to units passing through. Awake creates the unit
 * list before calling the subclass Initialize, and Unity's trigger callbacks then add or remove
 * units and call the subclass hooks. A unit is admitted only if it is not already listed and
 * CheckUnit accepts it. Colliders that carry a player avatar only switch a player-inside flag.
 */
using System.Collections.Generic;
using NorraVan.Game.Gameplay.Environment;
using NorraVan.Game.AI;
using NorraVan.Game.Player;
using UnityEngine;

namespace NorraVan.Game.Gameplay.Environment
{
    public abstract class AreaEffect : MonoBehaviour
    {
        private List<Unit> _affectedUnits;
        private bool _playerInside;

        public List<Unit> AffectedUnits => _affectedUnits;
        public bool IsPlayerInside => _playerInside;

        private void Awake()
        {
            _affectedUnits = new List<Unit>();
            Initialize();
        }

        protected abstract void Initialize();

        public abstract void Play();
        public abstract void End();

        protected abstract bool CheckUnit(Unit unit);
        public abstract void AffectUnit(Unit unit);
        public abstract void UnitLeave(Unit unit);
        


        private void OnTriggerEnter(Collider other)
        {
            // If a Unit is already listed or is rejected by CheckUnit, control falls to the else
            // branch, so that collider can still set the player flag.
            if (other.TryGetComponent(out Unit u) && !_affectedUnits.Contains(u) && CheckUnit(u))
            {
                _affectedUnits.Add(u);
                AffectUnit(u);
            }
            else if (other.TryGetComponent(out PlayerAvatar p))
            {
                _playerInside = true;
            }
        }

        private void OnTriggerExit(Collider other)
        {
            if (other.TryGetComponent(out Unit u) && _affectedUnits.Contains(u))
            {
                _affectedUnits.Remove(u);
                UnitLeave(u);
            }
            else if (other.TryGetComponent(out PlayerAvatar p))
            {
                _playerInside = false;
            }
        }
    }
}
