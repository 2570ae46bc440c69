using UnityEngine;

namespace Qualador.Library.ChannelSystem.Channels {
    /// <summary>
    /// Channel asset carrying Vector3 values.
    /// </summary>
    [CreateAssetMenu(menuName = "Qualador/Channel System/Vector3", fileName = "Channel_Vector3")]
    public class Vector3Channel : BaseChannel<Vector3> { }
}
