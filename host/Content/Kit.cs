using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace NorraVan.Host.Content
{
    /// <summary>
    /// What the Unity inspector does for a scene or prefab: makes objects and sets their
    /// serialized fields by name.
    /// </summary>
    public static class Kit
    {
        private const BindingFlags FieldFlags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        /// <summary>
        /// Sets a field (private ones and those of base classes included), as the inspector would.
        /// </summary>
        public static T Set<T>(this T target, string field, object value)
        {
            Field(target, field).SetValue(target, value);
            return target;
        }

        public static object Get(this object target, string field) => Field(target, field).GetValue(target);

        private static FieldInfo Field(object target, string field)
        {
            for (var type = target.GetType(); type != null; type = type.BaseType)
            {
                var info = type.GetField(field, FieldFlags | BindingFlags.DeclaredOnly);
                if (info != null) return info;
            }

            throw new MissingFieldException(target.GetType().Name, field);
        }

        public static T Asset<T>(string name) where T : ScriptableObject
        {
            var asset = ScriptableObject.CreateInstance<T>();
            asset.name = name;
            return asset;
        }

        public static GameObject Make(string name, Transform parent = null, Vector3 position = default, int layer = 0)
        {
            var go = new GameObject(name) { layer = layer };
            if (parent != null) go.transform.SetParent(parent, false);
            go.transform.position = position;
            return go;
        }

        public static T Add<T>(this GameObject go) where T : Component => go.AddComponent<T>();

        public static List<T> List<T>(params T[] items) => new List<T>(items);
    }
}
