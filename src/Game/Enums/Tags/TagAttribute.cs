/*
 * Bit-flag tags; Boss uses 1 << 31, the int sign bit, so its value is negative.
 */
using System;

namespace NorraVan.Game.Enums.Tags
{
    [Flags]
    public enum UnitTag
    {
        Tank = 1 << 0,

        Boss = 1 << 31,
    }

    [Flags]
    public enum TalentTag
    {
        Active = 1 << 0,       
    }
}
