/*
 * On each critical hit by the player avatar, plays the bleed sound at this talent's position and
 * applies bleed to the struck unit, with the avatar as the source. The listener is added once, in
 * InitPower.
 */
using NorraVan.Game.AI;
using NorraVan.Game.Combat.Effects.Bleed;
using NorraVan.Game.Helpers;
using NorraVan.Game.Stats;
using UnityEngine;

namespace NorraVan.Game.Combat.Talents
{
    public class DeepWoundsTalent : Talent
    {
        [SerializeField]
        private WorldState _worldState;

        [SerializeField]
        private NorraVan.Game.Data.AbilityStats _abilityStats;

        [SerializeField]
        private BleedEffectDefinition _bleedEffect;

        [SerializeField]
        private FMODUnity.EventReference _bleedSfx;

        protected override void InitPower()
        {
            _worldState.PlayerAvatar.Stats.OnCriticalHitDealt.AddListener(ApplyBleedEffect);
        }

        private void ApplyBleedEffect(NorraVan.Game.Stats.UnitStats stats)
        {
            FMODUnity.RuntimeManager.PlayOneShot(_bleedSfx, transform.position);
            stats.EffectsSystem.Apply(_bleedEffect, _worldState.PlayerAvatar.Stats);
        }
    }
}
