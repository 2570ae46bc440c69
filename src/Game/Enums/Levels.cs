/*
 * Enumerates levels: MainMenu, UI, AuglenHub and InvasionOfAuglen, in that order.
 */
using NorraVan;

namespace NorraVan.Game.Enums
{
    public enum Levels
    {
        MainMenu,
        UI,
        AuglenHub,
        InvasionOfAuglen
    }
}
