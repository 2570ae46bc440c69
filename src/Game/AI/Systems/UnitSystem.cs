/*
 * Base class for a unit's component systems. Register stores the unit, runs the subclass's
 * Initialize, raises OnSystemRegistered and then marks the system registered. ExecWhenRegistered
 * runs an action at once if the system is registered and otherwise defers it to that event.
 */
using UnityEngine;
using UnityEngine.Events;

namespace NorraVan.Game.AI.Systems
{
    public abstract class UnitSystem : MonoBehaviour
    {
        public UnityEvent OnSystemRegistered = new();
        public delegate void PerformWhenRegistered();
        protected Unit _unit;

        public abstract void Initialize();
        public bool IsRegistered{ get; private set; }

        public void Register(Unit unit)
        {
            _unit = unit;
            Initialize();
            OnSystemRegistered.Invoke();
            // This is set after the event, so an ExecWhenRegistered call from Initialize or from a
            // listener still sees false and subscribes instead of running.
            IsRegistered = true;
        }

        public void ExecWhenRegistered(PerformWhenRegistered performOnInitialize)
        {
            if (IsRegistered)
            {
                performOnInitialize.Invoke();
                return;
            }
        
            // Deferred actions stay subscribed, so calling Register again would run them again.
            OnSystemRegistered.AddListener(() => { performOnInitialize.Invoke(); });
        }
    }
}
