/*
 * A UnitSystem whose Initialize override does nothing.
 */
using NorraVan.Game.Enums;
using UnityEngine;

namespace NorraVan.Game.AI.Systems
{
    public class VisionSystem : UnitSystem
    {
        public override void Initialize()
        {
        }
    }
}
