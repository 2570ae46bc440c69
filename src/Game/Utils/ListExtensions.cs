using System;
using System.Collections.Generic;
using UnityEngine.Rendering;

namespace NorraVan.Game.Utils
{
  public static class ListExtensions
  {
    /// <summary>
    /// A random element drawn with UnityEngine.Random, so a seeded run repeats it; an empty list
    /// gives default (null for objects).
    /// </summary>
    public static T GetRandom<T>(this IList<T> list)
    {
      if (list.Count == 0)
      {
        return default;
      }
      return list[UnityEngine.Random.Range(0, list.Count)];
    }

    /// <summary>
    /// Removes the matching items one by one through Remove, so ItemRemoved fires for each.
    /// Returns how many were removed.
    /// </summary>
    public static int RemoveAll<T>(this ObservableList<T> list, Predicate<T> match)
    {
      var matching = new List<T>();
      foreach (var item in list)
      {
        if (match(item))
        {
          matching.Add(item);
        }
      }
      foreach (var item in matching)
      {
        list.Remove(item);
      }
      return matching.Count;
    }
  }
}
