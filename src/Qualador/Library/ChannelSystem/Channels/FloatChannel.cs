using UnityEngine;

namespace Qualador.Library.ChannelSystem.Channels {
    /// <summary>
    /// Channel asset carrying float values.
    /// </summary>
    [CreateAssetMenu(menuName = "Qualador/Channel System/Float", fileName = "Channel_Float")]
    public class FloatChannel : BaseChannel<float> { }
}
