using UnityEngine;

namespace Qualador.Library.ChannelSystem.Channels {
    /// <summary>
    /// The empty value a VoidChannel passes to its listeners.
    /// </summary>
    public struct NoPayload { }

    /// <summary>
    /// Channel asset for signals that carry no value.
    /// </summary>
    [CreateAssetMenu(menuName = "Qualador/Channel System/Void", fileName = "Channel_Void")]
    public class VoidChannel : BaseChannel<NoPayload> {
        public void Raise() => Raise(default(NoPayload));
    }
}
