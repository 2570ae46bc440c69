/*
 * A Unity asset listed in the create menu that builds a ProtectedEffect. ArmorBuff is the Armor
 * ability stat, applied per stack as a percent armor modifier.
 */
using UnityEngine;

namespace NorraVan.Game.Combat.Effects.Protected
{
    [CreateAssetMenu(menuName = "Game/Effects/Protected")]
    public class ProtectedEffectDefinition : Data.EffectDefinition
    {
        public override Effect CreateEffect(IEffectApplicable unit, Stats.UnitStats owner)
        {
            return new ProtectedEffect(this, unit, owner);
        }

        public float ArmorBuff => _abilityStats.Get("Armor");
    }
}
