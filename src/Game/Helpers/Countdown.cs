/*
 * Plain timer object that its owner advances by calling Tick once per frame, subtracting
 * Time.deltaTime only while Running. It is created Stopped at full duration. Start and Pause
 * switch state without touching the time, while Stop, and Interrupt through it, reset the time to
 * the full duration. Tick raises a per-second event whenever the whole-second part of the
 * remaining time changes. On reaching zero it resets to Stopped at full time before raising the
 * finish event.
 */
using UnityEngine;
using UnityEngine.Events;

namespace NorraVan.Game.Helpers
{
    public class Countdown
    {
        private float _duration;
        private float _currentTime;
        private CountdownState _state;
        /// <summary>
        /// Starts at 0, so with a duration of 5 the first tick to 4.98 raises second 4.
        /// </summary>
        private int _lastRaisedSecond = 0;

        private enum CountdownState
        {
            Stopped,
            Running,
            Paused
        }

        public float TimeLeft => _currentTime;
        public bool IsRunning => _state == CountdownState.Running;
        public bool ReadyToStart => _state == CountdownState.Stopped;

        public UnityEvent OnStart = new();
        public UnityEvent OnFinish = new();
        public UnityEvent OnInterrupt = new();
        public UnityEvent<int> OnSecondPassed = new();

        /// <summary>
        /// Fraction of time left: with a duration of 2 and 0.5 left it is 0.25.
        /// </summary>
        public float Progress => _currentTime / _duration;

        public Countdown(float duration)
        {
            SetDuration(duration);
        }

        public void SetDuration(float duration)
        {
            _duration = _currentTime = duration;
        }

        public void Start()
        {
            _state = CountdownState.Running;
            OnStart.Invoke();
        }

        /// <summary>
        /// Resuming means calling Start again, which keeps the remaining time but raises the start
        /// event once more.
        /// </summary>
        public void Pause()
        {
            _state = CountdownState.Paused;
        }

        public void SetTime(float newTime)
        {
            _currentTime = newTime;
        }

        public void AddTime(float add)
        {
            _currentTime += add;
        }

        public void ReduceTime(float reduce)
        {
            _currentTime -= reduce;
        }

        public void Interrupt()
        {
            // Only a running timer raises the interrupt event and resets; a paused timer stays
            // paused with its time kept.
            if (_state != CountdownState.Running)
            {
                return;
            }

            OnInterrupt.Invoke();
            Stop();
        }

        public void Stop()
        {
            _state = CountdownState.Stopped;
            _currentTime = _duration;
            _lastRaisedSecond = 0;
        }

        public void Restart()
        {
            Stop();
            Start();
        }

        public void Tick()
        {
            if (_state != CountdownState.Running)
            {
                return;
            }

            _currentTime -= Time.deltaTime;

            // The int cast truncates toward zero, so going from 1.02 to 0.98 raises second 0.
            if (_lastRaisedSecond != (int)_currentTime)
            {
                _lastRaisedSecond = (int)_currentTime;
                OnSecondPassed.Invoke(_lastRaisedSecond);
            }

             
            // The time can overshoot below zero by up to one frame, and the reset discards that
            // remainder.
            if (_currentTime <= 0)
            {
                _state = CountdownState.Stopped;
                _currentTime = _duration;
                OnFinish.Invoke();
            }
        }
    }
}
