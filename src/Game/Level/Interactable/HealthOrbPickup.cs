/*
 * Plays the orb visual once the base class reports it ready and times it out after _timeToLive
 * seconds. When used, it plays feedbacks, heals the player by a fraction of max health and spawns
 * a heal status effect on the player. It then tears the orb down the same way the timeout does.
 */
using MoreMountains.Feedbacks;
using NorraVan.Game.Combat;
using NorraVan.Game.Combat.Effects.Heal;
using NorraVan.Game.Gameplay.VFX;
using NorraVan.Game.Utils;
using UnityEngine;

namespace NorraVan.Game.Level.Interactable
{
    public class HealthOrbPickup : Interactable
    {
        [SerializeField] private HealEffectDefinition _healEffect;
        [SerializeField, Range(1,10)] private float _timeToLive = 1f;

        [SerializeField] private VFXObject _vfx;

        [SerializeField] private MMF_Player _feedbacks;

        protected override void OnInteractableReady()
        {
            _vfx.Play();
            // The orb's visual and registration are removed after _timeToLive seconds, collected
            // or not, and it stops interacting; the GameObject is not destroyed here.
            Invoke(nameof(DestroyVfx), _timeToLive);
        }

        protected override void Handle()
        {
            _feedbacks.PlayFeedbacks();
            
            // The heal amount is max health times the definition's RestoreHealthPercentage stat:
            // max health 200 and a stat of 0.25 give 50.
            _player.Stats.Heal(new Heal
            {
                Amount = _player.Stats.MaxHealth.Value * _healEffect.Stats.Get("RestoreHealthPercentage")
            });
            
            // The indicator lives for the heal's duration plus 3 seconds, for example 8 seconds
            // for a 5-second heal, after which VFXManager destroys it.
            Singleton<Managers.VFXManager>.Instance.CreateVFX(Managers.StatusIndicatorVFX.Heal, new Managers.VFXSettings
                {
                    Position = _player.Position,
                    TimeToLive = _healEffect.Duration + 3f,
                })
                .AttachTo(_player.Stats);

            DestroyVfx();
        }

        private void DestroyVfx()
        {
            _vfx.Dispose();
            Singleton<Managers.InteractableManager>.Instance.Remove(this);
            enabled = false;
        }

        private void PlayOneShot(FMODUnity.EventReference sound, Vector3 worldPosition)
        {
            FMODUnity.RuntimeManager.PlayOneShot(sound, worldPosition);
        }
    }
}
