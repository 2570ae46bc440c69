/*
 * Editor-created burn asset whose CreateEffect builds a BurnEffect from this definition, the
 * affected unit and the applier's stats.
 */
using NorraVan.Game.Combat.Effects;
using NorraVan.Game.Data;
using UnityEngine;

namespace NorraVan.Game.Combat.Effects.Burn {
    [CreateAssetMenu(menuName = "Game/Effects/Burn")]
    public class BurnEffectDefinition : EffectDefinition {
        public override Effect CreateEffect(IEffectApplicable unit, Stats.UnitStats owner) {
            return new BurnEffect(this, unit, owner);
        }
    }
}
