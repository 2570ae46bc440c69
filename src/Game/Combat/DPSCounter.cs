/*
 * Produces a rolling damage-per-second figure. Push adds each damage Amount into a bucket, and
 * Tick advances a countdown created with 1. Each time that countdown finishes, the bucket becomes
 * one sample, and the average of recent non-zero samples is published through OnDpsChanged. Tick
 * has to be called regularly, or the figure never updates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Code.Utils;
using NorraVan.Game.Combat;
using NorraVan.Game.Helpers;
using UnityEngine.Events;

namespace NorraVan.Game.Combat
{
    public class DpsCounter
    {
        private ObservableValue<float> _dps = new ObservableValue<float>();
        public UnityEvent<float> OnDpsChanged => _dps.OnValueChanged;

        private List<float> _lastDps = new List<float>();
        private float _bucket;
        /// <summary>
        /// Runs from the constructor onward and is restarted after every recalculation, so samples
        /// are taken back to back.
        /// </summary>
        private Countdown _counter = new Countdown(1);

        public DpsCounter()
        {
            _dps.Value = 0;
            _counter.OnFinish.AddListener(RecalculateDps);
            _counter.Start();
        }

        public void Push(Damage damage)
        {
            _bucket += damage.Amount;
        }

        public void Tick()
        {
            _counter.Tick();
        }

        private void RecalculateDps()
        {
            // Holds at most 30 samples, and the oldest one is dropped first.
            _lastDps.Add(_bucket);
            if (_lastDps.Count > 30)
            {
                _lastDps.RemoveAt(0);
            }

            // Zero samples are left out, so idle periods do not drag the figure down. For samples
            // 0, 12, 0 and 18, only 12 and 18 are averaged, which gives 15.0.
            var sliced = _lastDps.Where(d => d > 0).ToList();

            _dps.Value = !sliced.Any() ? 0 : (float)Math.Round(sliced.Average(), 1);

            // Clearing the bucket before restarting keeps each sample limited to one period's
            // damage.
            _bucket = 0;
            _counter.Start();
        }
    }
}
