/*
 * Applies the obsidian scales effect to the player once, during initialisation, with the player's
 * stats as the source.
 */
using NorraVan.Game.Combat.Effects.ObsidianScales;
using UnityEngine;

namespace NorraVan.Game.Combat.Talents
{
    public class ObsidianScaleTalent : Talent
    {
        [SerializeField]
        private ObsidianScalesEffectDefinition _obsidianScales;

        protected override void InitPower()
        {
            _player.EffectsSystem.Apply(_obsidianScales, _player.Stats);
        }
    }
}
