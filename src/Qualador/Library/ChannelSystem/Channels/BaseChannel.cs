using System.Collections.Generic;
using UnityEngine;

namespace Qualador.Library.ChannelSystem.Channels {
    /// <summary>
    /// Channel asset: passes each raised value to its registered listeners in registration order.
    /// Raise works on a copy of the list, so a listener may unregister itself (or register another)
    /// while it is being called.
    /// </summary>
    public abstract class BaseChannel<T> : ScriptableObject {
        private readonly List<IChannelListener<T>> _listeners = new List<IChannelListener<T>>();

        public void Raise(T item) {
            foreach (var listener in _listeners.ToArray()) {
                listener.OnEventRaised(item);
            }
        }

        /// <summary>
        /// A listener already registered is not added twice.
        /// </summary>
        public void RegisterListener(IChannelListener<T> listener) {
            if (!_listeners.Contains(listener)) {
                _listeners.Add(listener);
            }
        }

        public void UnregisterListener(IChannelListener<T> listener) {
            _listeners.Remove(listener);
        }
    }
}
