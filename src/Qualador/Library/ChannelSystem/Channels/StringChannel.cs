using UnityEngine;

namespace Qualador.Library.ChannelSystem.Channels {
    /// <summary>
    /// Channel asset carrying string values.
    /// </summary>
    [CreateAssetMenu(menuName = "Qualador/Channel System/String", fileName = "Channel_String")]
    public class StringChannel : BaseChannel<string> { }
}
