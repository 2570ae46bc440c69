/*
 * Registering in OnEnable and unregistering in OnDisable means only an enabled component gets
 * raises; each raise drops the empty NoPayload and invokes the inspector-wired response.
 */
using Qualador.Library.ChannelSystem.Channels;
using UnityEngine;
using UnityEngine.Events;

namespace Qualador.Library.ChannelSystem.Listeners {
    /// <summary>
    /// Listens to a VoidChannel while enabled; its response takes no argument.
    /// </summary>
    public class VoidChannelListener : MonoBehaviour, IChannelListener<NoPayload> {
        [SerializeField] private VoidChannel _channel;
        [SerializeField] private UnityEvent _response = new UnityEvent();

        private void OnEnable() {
            // The channel skips a listener already registered, so re-enabling never adds it twice.
            _channel.RegisterListener(this);
        }

        private void OnDisable() {
            _channel.UnregisterListener(this);
        }

        public void OnEventRaised(NoPayload item) {
            _response.Invoke();
        }
    }
}
