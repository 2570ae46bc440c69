// Stand-in for ParadoxNotion (NodeCanvas' base library): task attributes and the list Shuffle extension. Plain replacement so the game's code runs.
using System;
using System.Collections.Generic;

namespace ParadoxNotion
{
    public static class ListExtensions
    {
        /// <summary>Shuffles in place with UnityEngine.Random, so a seeded run repeats.</summary>
        public static IList<T> Shuffle<T>(this IList<T> list)
        {
            for (int i = list.Count - 1; i > 0; i--)
            {
                int j = UnityEngine.Random.Range(0, i + 1);
                (list[i], list[j]) = (list[j], list[i]);
            }
            return list;
        }
    }
}

namespace ParadoxNotion.Design
{
    /// <summary>The task's name in the editor.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class NameAttribute : Attribute
    {
        public NameAttribute(string name)
        {
        }
    }

    /// <summary>The task's menu category in the editor.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class CategoryAttribute : Attribute
    {
        public CategoryAttribute(string category)
        {
        }
    }
}
