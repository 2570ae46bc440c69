/*
 * Base for units that shield allies. Protect applies the configured effect definition to the first
 * unit in the world state that is alive, within the effect's Area, not this tank, not tagged as a
 * tank, and not already carrying that effect.
 */
using NorraVan.Game.Data;
using NorraVan.Game.Enums.Tags;
using System.Linq;
using UnityEngine;

namespace NorraVan.Game.AI {
    public class Tank : MonoBehaviour {
        [SerializeField] private Unit _unit;
        [SerializeField] private WorldState _worldState;

        [SerializeField] private EffectDefinition _effectDefinition;

        protected EffectDefinition EffectDefinition => _effectDefinition;

        protected Unit Unit => _unit;
        protected WorldState WorldState => _worldState;

        /// <summary>
        /// The protection radius comes from the effect definition's Area stat.
        /// </summary>
        protected float ProtectionRadius => _effectDefinition.Stats.Area;

        protected bool OutOfProtectionRange(Unit u) {
            // Strict greater-than, so a unit exactly at the radius is still in range.
            return Vector3.Distance(_unit.Position, u.Position) > ProtectionRadius;
        }

        protected bool IsMyself(Unit u) {
            return u == _unit;
        }

        protected bool IsTank(Unit u) {
            return u.Tags.Has(UnitTag.Tank);
        }

        /// <summary>
        /// A unit that already has this effect definition, from this or any other tank, is skipped,
        /// so the same effect is not applied twice.
        /// </summary>
        protected bool IsProtectedByOtherTank(Unit u) {
            return u.EffectsSystem.Has(_effectDefinition);
        }

        protected bool CanBeProtected(Unit u) {
            return !u.IsDead && !OutOfProtectionRange(u) && !IsMyself(u) && !IsTank(u) && !IsProtectedByOtherTank(u);
        }

        protected void Protect() {
            if ( _unit.IsDead ) {
                return;
            }

            // Takes the first match in WorldState.Units order, not the nearest; the result is null
            // when nothing qualifies.
            Unit target = _worldState.Units.Where(CanBeProtected).FirstOrDefault();

            // Unity's object-to-bool conversion is false for null or destroyed units.
            if ( target ) {
                target.EffectsSystem.Apply(_effectDefinition, _unit.Stats);
            }
        }
    }
}
