using Qualador.Library.ChannelSystem.Channels;
using UnityEngine.Events;

namespace Qualador.Library.ChannelSystem.Listeners {
    /// <summary>
    /// Binds a float channel to an inspector-wired response.
    /// </summary>
    public class FloatChannelListener : BaseChannelListener<float, FloatChannel, UnityEvent<float>> { }
}
