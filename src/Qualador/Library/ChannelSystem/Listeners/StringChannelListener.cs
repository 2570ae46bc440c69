using Qualador.Library.ChannelSystem.Channels;
using UnityEngine.Events;

namespace Qualador.Library.ChannelSystem.Listeners {
    /// <summary>
    /// Binds a string channel to an inspector-wired response.
    /// </summary>
    public class StringChannelListener : BaseChannelListener<string, StringChannel, UnityEvent<string>> { }
}
