// Stand-in for Odin Inspector (Sirenix): the editor attribute and the collection extension the game uses. Plain replacement so the game's code runs.
using System;
using System.Collections.Generic;

namespace Sirenix.OdinInspector
{
    /// <summary>Editor-only: lets an attribute class carry inspector attributes; no effect at run time.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class IncludeMyAttributesAttribute : Attribute
    {
    }
}

namespace Sirenix.Utilities
{
    public static class LinqExtensions
    {
        public static IEnumerable<T> ForEach<T>(this IEnumerable<T> source, Action<T> action)
        {
            foreach (T item in source)
                action(item);
            return source;
        }
    }
}
