/*
 * Memberless marker attribute, usable only on structs and classes.
 */
using System;
using UnityEngine;

namespace NorraVan.Core
{
    [AttributeUsage(AttributeTargets.Struct | AttributeTargets.Class)]
    public class ManageableDataAttribute : Attribute
    {
    }
}
