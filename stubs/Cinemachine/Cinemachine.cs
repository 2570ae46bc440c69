// Stand-in for Cinemachine: the virtual camera and its transposer hold their values. Plain replacement so the game's code runs.
using UnityEngine;

namespace Cinemachine
{
    public class CinemachineVirtualCamera : MonoBehaviour
    {
        public Transform m_Follow;
        public Transform m_LookAt;

        /// <summary>The pipeline stages are components under the camera, as Cinemachine keeps them.</summary>
        public T GetCinemachineComponent<T>() where T : CinemachineComponentBase => GetComponentInChildren<T>();
    }

    public abstract class CinemachineComponentBase : MonoBehaviour
    {
    }

    public class CinemachineTransposer : CinemachineComponentBase
    {
        public Vector3 m_FollowOffset = new(0f, 0f, -10f);
    }
}
