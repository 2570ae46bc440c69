/*
 * A Unity asset listed in the create menu that builds a ConduitEffect bound to itself.
 * AdditionalDamage is the StormDamage ability stat, which the effect adds as a fraction of Storm
 * damage.
 */
using UnityEngine;

namespace NorraVan.Game.Combat.Effects.Conduit
{
    [CreateAssetMenu(menuName = "Game/Effects/Conduit")]
    public class ConduitEffectDefinition : Data.EffectDefinition
    {
        public override Effect CreateEffect(IEffectApplicable unit, Stats.UnitStats owner)
        {
            return new ConduitEffect(this, unit, owner);
        }

        public float AdditionalDamage => _abilityStats.Get("StormDamage");
    }
}
