using Qualador.Library.ChannelSystem.Channels;
using UnityEngine;
using UnityEngine.Events;

namespace Qualador.Library.ChannelSystem.Listeners {
    /// <summary>
    /// Component that listens to a channel while enabled and passes each raised value to its
    /// inspector-wired response.
    /// </summary>
    public abstract class BaseChannelListener<T, TChannel, TEvent> : MonoBehaviour, IChannelListener<T>
        where TChannel : BaseChannel<T>
        where TEvent : UnityEvent<T>, new() {
        [SerializeField] private TChannel _channel;
        [SerializeField] private TEvent _response = new TEvent();

        private void OnEnable() {
            _channel.RegisterListener(this);
        }

        private void OnDisable() {
            _channel.UnregisterListener(this);
        }

        public void OnEventRaised(T item) {
            _response.Invoke(item);
        }
    }
}
