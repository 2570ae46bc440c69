/*
 * Ground-stomp area driven by a talent's stats. Play starts the VFX, a stomp sound and a looping
 * FMOD sound. Every interval it then deals Earth damage to all living units in the area, until the
 * duration runs out and End stops the loop, visuals and ticks. AddTime lets further stomps extend
 * the quake while the player stands inside.
 */
using FMOD.Studio;
using FMODUnity;
using NorraVan.Game.AI;
using NorraVan.Game.Combat;
using NorraVan.Game.Data;
using NorraVan.Game.Gameplay.VFX;
using NorraVan.Game.Helpers;
using UnityEngine;
using UnityEngine.VFX;

namespace NorraVan.Game.Gameplay.Environment
{
    public class EarthquakeAreaEffect: AreaEffect
    {
        [SerializeField] private VFXObject _vfxObject;
        [SerializeField] private VFXObject _aftershockVfxObject;
        [SerializeField] private WorldState _worldState;
        [SerializeField] private TalentDefinition _talent;
        [SerializeField] private EventReference _stompSfx;
        [SerializeField] private EventReference _loopSfx;

        private EventInstance _effectLoop;

        private Countdown _tickCountdown;
        private Countdown _durationCountdown;

        private AbilityStats _abilityStats => _talent.Stats;

        protected override void Initialize()
        {
            // Both countdowns and the VFX scale read the talent's AbilityStats, so Area sets the
            // uniform scale of the main and aftershock visuals.
            _durationCountdown = new Countdown(_abilityStats.Duration);
            _tickCountdown = new Countdown(_abilityStats.Interval);

            // The loop instance is created once and attached to this transform so its sound
            // follows the object; Play starts it and End stops it with a fade-out.
            _effectLoop = RuntimeManager.CreateInstance(_loopSfx);
            RuntimeManager.AttachInstanceToGameObject(_effectLoop, transform);

            _vfxObject.transform.localScale = Vector3.one * _abilityStats.Area;
            _aftershockVfxObject.transform.localScale = Vector3.one * _abilityStats.Area;
        }

        public override void Play()
        {
            _vfxObject.Play();
            RuntimeManager.PlayOneShot(_stompSfx, transform.position);
            _effectLoop.start();

            _durationCountdown.Start();
            _tickCountdown.Start();

            // Listeners are added after the countdowns start: finishing the duration calls End,
            // and finishing a tick calls Damage.
            _durationCountdown.OnFinish.AddListener(End);
            _tickCountdown.OnFinish.AddListener(Damage);
        }

        public override void End()
        {
            _effectLoop.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
            _vfxObject.Stop();
            // Stopping the tick countdown ends the Damage cycle, but the object itself is not
            // destroyed here.
            _tickCountdown.Stop();
        }

        private void Damage()
        {
            // Hits every unit currently in AffectedUnits, skipping any that has died since
            // entering.
            AffectedUnits.ForEach(u =>
            {
                if (u.IsDead)
                {
                    return;
                }

                _worldState.PlayerAvatar.Stats.DealDamage(u, new Damage
                {
                    Value = _abilityStats.Damage, Type = DamageType.Earth,
                    Origin = _talent.DisplayName
                });
            });
            // Restarted after each tick so damage repeats until End stops it.
            _tickCountdown.Start();
        }

        private void Update()
        {
            _durationCountdown.Tick();
            _tickCountdown.Tick();
        }

        public void AddTime(float time)
        {
            // Only while the player is inside does this replay the aftershock and stomp and
            // lengthen the remaining duration by time.
            if (!IsPlayerInside) {
                return;
            }

            _aftershockVfxObject.Play();
            RuntimeManager.PlayOneShot(_stompSfx, transform.position);
            _durationCountdown.AddTime(time);
        }

        /// <summary>
        /// Entering the area applies nothing; units are damaged only by the periodic Damage pass.
        /// </summary>
        public override void AffectUnit(Unit unit)
        {
        }

        public override void UnitLeave(Unit unit)
        {
        }

        protected override bool CheckUnit(Unit unit)
        {
            return !unit.IsDead;
        }
    }
}
