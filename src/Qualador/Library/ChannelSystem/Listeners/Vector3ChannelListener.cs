using Qualador.Library.ChannelSystem.Channels;
using UnityEngine;
using UnityEngine.Events;

namespace Qualador.Library.ChannelSystem.Listeners {
    /// <summary>
    /// Binds a Vector3 channel to an inspector-wired response.
    /// </summary>
    public class Vector3ChannelListener : BaseChannelListener<Vector3, Vector3Channel, UnityEvent<Vector3>> { }
}
