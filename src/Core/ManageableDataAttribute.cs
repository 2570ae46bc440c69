using System;
using UnityEngine;

namespace NorraVan.Core
{
    /// <summary>
    /// Marker with no data, allowed on structs only.
    /// </summary>
    [AttributeUsage(AttributeTargets.Struct)]
    public class ManageableDataAttribute : Attribute
    {
    }
}
