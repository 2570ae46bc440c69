/*
 * Makes a tentacle unit damage the player with its Whip ability's damage and type when the ability
 * is used and the player is within the ability's Area.
 */
using NorraVan.Game.Data;
using NorraVan.Game.Indicator;
using UnityEngine;

namespace NorraVan.Game.AI {
    public class DevilishVineTentacle : MonoBehaviour {
        [SerializeField] private Unit _unit;

        DangerIndicator _dangerIndicator;

        private void Start() {
            _unit.CombatSystem.OnSpecialAttackUsed.AddListener(HandleSpecialAttackUse);
        }

        private void HandleSpecialAttackUse(SpecialAbility specialAbility) {
            if ( specialAbility.Name == "Whip" ) {
                Whip(specialAbility);
            }
        }

        void Whip(SpecialAbility specialAbility) {
            // Inclusive check, so a player exactly Area away is still hit. Damage is applied at
            // use time, not on a later attack event.
            if ( _unit.DistanceToPlayer <= specialAbility.Stats.Area ) {
                _unit.DealDamageToPlayer(specialAbility.Stats.Damage, specialAbility.Stats.DamageType);
            }
        }
    }
}
