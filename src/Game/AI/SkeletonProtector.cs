/*
 * Tank variant that answers the Protect ability's event by applying the tank's protection effect
 * to one eligible unit.
 */
using NorraVan.Game.Data;
using UnityEngine.Events;

namespace NorraVan.Game.AI {
    public class SkeletonProtector : Tank {
        void Start() {
            Unit.CombatSystem.OnSpecialAttackEvent.AddListener(HandleSpecialAttackEvent);
        }

        private void HandleSpecialAttackEvent(SpecialAbility specialAbility) {
            if ( specialAbility.Name == "Protect" ) {
                Protect();
            }
        }
    }
}
