/*
 * Base lifecycle for timed status effects on a unit. A subclass constructor stores its definition
 * and then calls Initialize, which runs creation, builds the lifetime, first-stack and tick
 * countdowns, and then runs start. Outside code must call Tick to advance the countdowns. The tick
 * countdown restarts and calls OnEffectTick each time it finishes. The end of the lifetime sets
 * IsFinished, stops both countdowns and calls OnEffectExpire. With IndividualTtl every stack has
 * its own countdown.
 */
using NorraVan.Game.Helpers;
using NorraVan.Game.Stats;
using System.Collections.Generic;
using NorraVan.Game.Data;

namespace NorraVan.Game.Combat.Effects
{
    public abstract class Effect
    {
        private Countdown _ttlCountdown;
        private Countdown _tickCountdown;
        protected IEffectApplicable _unit;
        protected UnitStats _owner;

        /// <summary>
        /// With IndividualTtl the count is the number of live stack timers. Otherwise it is the
        /// plain counter, which starts at 1 and changes only through AddStack.
        /// </summary>
        public int Stacks
        {
            get
            {
                if (Data.Stacks.Type != StackType.IndividualTtl)
                {
                    return _stacks;
                }

                return _stackCounters.Count;
            }
        }

        private int _stacks = 1;
        private List<Countdown> _stackCounters = new();
        private List<Countdown> _removeCounter = new();

        /// <summary>
        /// Subclasses return their definition's data. Initialize reads it, so the definition must
        /// be stored before Initialize is called.
        /// </summary>
        protected abstract EffectData Data { get; }
        public List<Countdown> StackTimers => _stackCounters;

        protected Effect(IEffectApplicable unit, UnitStats owner)
        {
            _unit = unit;
            _owner = owner;
        }

        public bool IsFinished { get; private set; }

        public void AddStack()
        {
            // For IndividualTtl the new timer is the new stack; _stacks is raised as well, but
            // Stacks does not read it in that mode.
            CreateStackCounter();
            _stacks++;
            // Adding a stack restarts the overall lifetime, if it has one.
            Refresh();
            OnStackApplied();
        }

        private void MarkStackToRemove(Countdown counter)
        {
            // The timer is only queued here and taken out of the list after the loop in Tick, so
            // the list is not changed while it is being walked; OnStackExpired runs there.
            _removeCounter.Add(counter);
        }

        public void Refresh()
        {
            // With an infinite lifetime _ttlCountdown is never created.
            _ttlCountdown?.Restart();
        }

        protected void Initialize()
        {
            // OnEffectCreated runs before any countdown exists, so with IndividualTtl Stacks is
            // still 0 there, and it is 1 by the time OnEffectStarted runs.
            OnEffectCreated();
            PrepareCountdown();
            OnEffectStarted();
        }

        protected EffectTtl TimeToLive => Data.TimeToLive;

        private void CreateStackCounter()
        {
            if (Data.Stacks.Type == StackType.IndividualTtl)
            {
                // Each stack lives for the full effect duration, counted from the moment it is
                // added.
                Countdown counter = new Countdown(Data.TimeToLive.Duration);
                counter.Start();
                counter.OnFinish.AddListener(() => { MarkStackToRemove(counter); });
                _stackCounters.Add(counter);
            }
        }

        private void PrepareCountdown()
        {
            if (!TimeToLive.IsInfinite)
            {
                _ttlCountdown = new Countdown(TimeToLive.Duration);
                _ttlCountdown.OnFinish.AddListener(ExpiredEvent);
                _ttlCountdown.Start();
            }

            CreateStackCounter();

            // The tick countdown is built even for an infinite lifetime, so such an effect keeps
            // ticking for as long as Tick is called.
            _tickCountdown = new Countdown(TimeToLive.TickTime);
            _tickCountdown.OnFinish.AddListener(RunNextTick);
            _tickCountdown.Start();
        }

        public void Tick()
        {
            if (Data.Stacks.Type == StackType.IndividualTtl)
            {
                _stackCounters.ForEach(s => { s.Tick(); });
                // OnStackExpired fires only when Remove actually takes the timer out of the list.
                _removeCounter.ForEach(s => { if (_stackCounters.Remove(s)) OnStackExpired(); });
            }

            if (!TimeToLive.IsInfinite)
            {
                _ttlCountdown.Tick();
            }

            _tickCountdown.Tick();
        }

        private void RunNextTick()
        {
            _tickCountdown.Start();
            OnEffectTick();
        }

        protected virtual void OnEffectCreated()
        {
        }

        protected virtual void OnEffectStarted()
        {
        }

        protected virtual void OnEffectExpire()
        {
        }
        
        protected virtual void OnEffectTick()
        {
        }

        protected virtual void OnStackApplied()
        {
        }

        protected virtual void OnStackExpired()
        {
        }

        public virtual void OnEffectRemove()
        {
        }

        private void ExpiredEvent()
        {
            IsFinished = true;
            _ttlCountdown.Stop();
            _tickCountdown.Stop();
            OnEffectExpire();
        }
    }
}
