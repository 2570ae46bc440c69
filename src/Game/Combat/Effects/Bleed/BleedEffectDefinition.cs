/*
 * Editor-created bleed asset whose CreateEffect builds a BleedEffect bound to this definition, the
 * affected unit and the applier's stats.
 */
using UnityEngine;
using NorraVan.Game.Combat.Effects;
using NorraVan.Game.Data;
using NorraVan.Game.Stats;

namespace NorraVan.Game.Combat.Effects.Bleed {
    [CreateAssetMenu(menuName = "Game/Effects/Bleed")]
    public class BleedEffectDefinition : EffectDefinition {
        public override Effect CreateEffect(IEffectApplicable unit, UnitStats owner) {
            return new BleedEffect(this, unit, owner);
        }
    }
}
