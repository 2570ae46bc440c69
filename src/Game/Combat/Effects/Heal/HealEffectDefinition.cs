/*
 * A Unity asset listed in the create menu whose CreateEffect builds a HealEffect bound to this
 * definition.
 */
using UnityEngine;

namespace NorraVan.Game.Combat.Effects.Heal
{
    [CreateAssetMenu(menuName = "Game/Effects/Heal")]
    public class HealEffectDefinition : Data.EffectDefinition
    {
        public override Effect CreateEffect(IEffectApplicable unit, Stats.UnitStats owner)
        {
            return new HealEffect(this, unit, owner);
        }
    }
}
