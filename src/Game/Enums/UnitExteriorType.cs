/*
 * Material kinds a unit's exterior can have, such as flesh or stone.
 */
using UnityEngine;

namespace NorraVan.Game.Enums
{
    public enum UnitExteriorType
    { 
        Flesh,
        Wood,
        Stone,
        PlateArmor,
        Plant
    }
}
