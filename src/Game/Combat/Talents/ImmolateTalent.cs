/*
 * Keeps a burning aura around the player that grows with each IncreaseRange call and shrinks once
 * those calls stop. The first call activates it at MinArea and starts both the burst countdown and
 * the sound loop; each later call adds 1, up to Area. While the aura is active, Update ticks both
 * countdowns. Each burst burns the units within half the current size and restarts. Once more than
 * Duration passes without a call, the size drops by 1 per cooldown period until it reaches
 * MinArea, and then the aura switches off. _currentSize acts as a diameter.
 */
using System.Linq;
using NorraVan.Game.AI;
using NorraVan.Game.Combat.Effects.Burn;
using NorraVan.Game.Gameplay.VFX;
using NorraVan.Game.Helpers;
using NorraVan.Game.Managers;
using NorraVan.Game.Utils;
using UnityEngine;

namespace NorraVan.Game.Combat.Talents
{
    public class ImmolateTalent : Talent
    {
        [SerializeField]
        private GameObject _areaDisplay;

        [SerializeField]
        private GameObject _auraDisplay;

        [SerializeField]
        private WorldState _worldState;

        [SerializeField]
        private NorraVan.Game.Gameplay.VFX.StatusIndicator _statusIndicator;

        [SerializeField]
        private FMODUnity.EventReference _immolateSfx;


        /// <summary>
        /// These defaults are overwritten from the stats in InitPower.
        /// </summary>
        private float _minSize = 2f;
        private float _maxSize = 10f;

        private float _currentSize;
        private FMOD.Studio.EventInstance _auraLoop;

        [SerializeField]
        private BurnEffectDefinition _burnEffect;

        [SerializeField]
        private NorraVan.Game.Data.AbilityStats _abilityStats;

        private Countdown _cooldown;
        private Countdown _burst;

        private bool _isActive;
        /// <summary>
        /// Reset by IncreaseRange, and it only accumulates while the aura is active.
        /// </summary>
        private float _timeSinceLastAttack;

        protected override void InitPower()
        {
            _minSize = _abilityStats.Get("MinArea");
            _maxSize = _abilityStats.Area;

            _burst = new Countdown(_abilityStats.Interval);
            _cooldown = new Countdown(_abilityStats.Duration);

            _burst.OnFinish.AddListener(DealDamage);
            _cooldown.OnFinish.AddListener(ReduceRange);

            _statusIndicator.AttachTo(_player.Stats);
            _statusIndicator.transform.parent = VFXManager.Instance.Container;

            // Created once and attached to the avatar. It is then started and stopped, not
            // recreated.
            _auraLoop = FMODUnity.RuntimeManager.CreateInstance(_immolateSfx);
            FMODUnity.RuntimeManager.AttachInstanceToGameObject(_auraLoop, _worldState.PlayerAvatar.transform);
        }

        private void Update()
        {
            if (_isActive)
            {
                _timeSinceLastAttack += Time.deltaTime;

                _burst.Tick();
                _cooldown.Tick();

                // While the cooldown is idle, a reduction is attempted every frame. ReduceRange
                // decides whether one actually happens.
                if (!_cooldown.IsRunning)
                {
                    ReduceRange();
                }
            }
        }

        public void IncreaseRange(Unit unit)
        {
            _timeSinceLastAttack = 0;
            if (!_isActive)
            {
                _auraDisplay.SetActive(true);
                _areaDisplay.SetActive(true);
                SetSize(_minSize);
                _burst.Start();
                _isActive = true;
                _auraLoop.start();

                return;
            }

            // With MinArea 2 and Area 10, the sizes run 2, 3, 4 and so on, and stay at 10.
            SetSize(Mathf.Min(_currentSize + 1f, _maxSize));
        }

        private void ReduceRange()
        {
            if (!_isActive)
            {
                return;
            }

            // With a Duration of 3, shrinking waits until more than 3 has passed since the last
            // IncreaseRange.
            if (_timeSinceLastAttack <= _abilityStats.Duration)
            {
                return;
            }

            if (_cooldown.IsRunning)
            {
                // A running cooldown limits shrinking to one step per cooldown period.
                return;
            }

            // From size 5 with a minimum of 2, the steps go 4, 3, 2, and reaching 2 turns the aura
            // off.
            SetSize(Mathf.Max(_currentSize - 1f, _minSize));
            _cooldown.Start();

            if (_currentSize <= _minSize)
            {
                _isActive = false;
                _auraLoop.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);

                _burst.Stop();
                _areaDisplay.SetActive(false);
                _auraDisplay.SetActive(false);
            }
        }

        private void DealDamage()
        {
            // Compares against the radius, so a size of 6 burns the units within 3 of the player.
            _worldState.Units.Where(u => u.DistanceToPlayer <= _currentSize / 2f).ToList()
                .ForEach(u => { u.EffectsSystem.Apply(_burnEffect, _player.Stats); });

            // Restarting only while active lets the bursts end after deactivation.
            if (_isActive)
            {
                _burst.Start();
            }
        }

        private void SetSize(float newSize)
        {
            _currentSize = newSize;
            _areaDisplay.transform.localScale = new Vector3(newSize, 1, newSize);
        }

        void OnDrawGizmos()
        {
            // Nothing is drawn before the first SetSize.
            if (_currentSize == 0)
            {
                return;
            }

            var units = _worldState.Units.Where(u => u.DistanceToPlayer <= _currentSize / 2f).ToList();
            Gizmos.color = Color.yellow;
            Gizmos.DrawSphere(transform.position, _currentSize / 2f);
            units.ForEach(u => { Gizmos.DrawLine(u.Position, transform.position); });
        }
    }
}
