/*
 * Opens a timed frenzy window when the talent's skill is used, and plays the light and vortex
 * particles until the countdown's OnFinish stops them. During the window, each damage passed to
 * OnDamageDealt may apply bleed, with the avatar as the source. Damage aimed at the player avatar
 * itself is skipped. Update ticks the countdown only while it is running.
 */
using System;
using NorraVan.Game.AI;
using NorraVan.Game.Combat.Effects.Bleed;
using NorraVan.Game.Gameplay.VFX;
using NorraVan.Game.Helpers;
using NorraVan.Game.Managers;
using UnityEngine;

namespace NorraVan.Game.Combat.Talents
{
    public class CrimsonFrenzyTalent : Talent
    {
        [SerializeField]
        private NorraVan.Game.Data.AbilityStats _abilityStats;

        [SerializeField]
        private WorldState _worldState;

        [SerializeField]
        private BleedEffectDefinition _bleedEffect;

        [SerializeField]
        private NorraVan.Game.Gameplay.VFX.StatusIndicator _aura;

        [SerializeField]
        private ParticleSystem _light;

        [SerializeField]
        private ParticleSystem _vortex;

        private Countdown _effectCountdown;
        private float _triggerChance;

        protected override void InitPower()
        {
            _talentDefinition.OnSkillUsed.AddListener(Use);

            // Attaches the aura to the player's stats, then moves it under the shared VFX
            // container.
            _aura.AttachTo(_player.Stats);
            _aura.transform.parent = VFXManager.Instance.Container;

            // Stopped at initialisation so that they show only during an active window.
            _light.Stop();
            _vortex.Stop();

            // Built once with the ability's Duration. A later Use restarts the same countdown.
            _effectCountdown = new Countdown(_abilityStats.Duration);
            _effectCountdown.OnFinish.AddListener(() => { _light.Stop(); _vortex.Stop(); });

            _triggerChance = _abilityStats.Get("ChanceToApply");
        }

        public void Use()
        {
            _effectCountdown.Start();
            _light.Play();
            _vortex.Play();
        }

        private void Update()
        {
            if (!_effectCountdown.IsRunning)
            {
                return;
            }

            _effectCountdown.Tick();
        }

        public void OnDamageDealt(Damage damage)
        {
            if (!_effectCountdown.IsRunning)
            {
                return;
            }

            if (damage.TargetUnit == _worldState.PlayerAvatar.Stats)
            {
                return;
            }

            // With a ChanceToApply of 0.25, bleed is applied when the roll falls below 0.25, which
            // is roughly one qualifying hit in four.
            var r = UnityEngine.Random.value;

            if (_triggerChance > r)
            {
                damage.TargetUnit.EffectsSystem.Apply(
                    _bleedEffect,
                    _worldState.PlayerAvatar.Stats
                );
            }
        }
    }
}
