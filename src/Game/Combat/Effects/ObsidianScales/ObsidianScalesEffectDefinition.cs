/*
 * A Unity asset listed in the create menu that builds an ObsidianScalesEffect. DamageBumpTime is
 * the span each caught chunk of damage is spread over; dividing it by the tick time gives its
 * ticks.
 */
using UnityEngine;

namespace NorraVan.Game.Combat.Effects.ObsidianScales
{
    [CreateAssetMenu(menuName = "Game/Effects/Obsidian Scales")]
    public class ObsidianScalesEffectDefinition : Data.EffectDefinition
    {
        public override Effect CreateEffect(IEffectApplicable unit, Stats.UnitStats owner)
        {
            return new ObsidianScalesEffect(this, unit, owner);
        }

        public float DamageBumpTime => _abilityStats.Get("DamageBumpTime");
    }
}
