/*
 * Abstract component whose subclasses each implement one player detection test.
 */
using UnityEngine;

namespace NorraVan.Game.AI.Senses
{
    public abstract class HitDetection : MonoBehaviour
    {
        public abstract bool DetectPlayer();
    }
}
