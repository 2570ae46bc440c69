/*
 * An empty component that adds nothing beyond its presence on a GameObject.
 */
using UnityEngine;

namespace NorraVan
{
    public class PlayerSpawnPoint : MonoBehaviour
    {
    }
}
