/*
 * Empty marker attribute, flagged with Odin Inspector's IncludeMyAttributes.
 */
using System;
using Sirenix.OdinInspector;

namespace NorraVan.Game.Helpers
{
    [IncludeMyAttributes]
    public class PropertyOnly : Attribute
    {

    }
}
