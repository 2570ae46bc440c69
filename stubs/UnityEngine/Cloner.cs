// Stand-in for UnityEngine (Unity engine): Instantiate's clone — a new instance of each component, serialized fields copied,
// references inside the clone pointed at the clones. Plain replacement so the game's code runs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.Events;

namespace UnityEngine
{
    internal static class Cloner
    {
        static readonly Dictionary<Type, FieldInfo[]> _fields = new Dictionary<Type, FieldInfo[]>();
        static readonly Type[] _coreTypes = { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(ScriptableObject) };

        public static Object Clone(Object original, Transform parent, bool worldPositionStays, Vector3? position, Quaternion? rotation)
        {
            if (!original)
                throw new ArgumentException("The Object you want to instantiate is null.");
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            if (original is ScriptableObject so) {
                var copy = (ScriptableObject)New(so.GetType());
                map[so] = copy;
                CopyFields(so, copy, map);
                copy.name = so.name + "(Clone)";
                Engine.ScriptableCreated(copy);
                return copy;
            }
            var source = original as GameObject ?? ((Component)original).gameObject;
            var root = CloneTree(source.transform, map);
            foreach (var pair in map.ToList())
                if (pair.Key is Component c && !(c is Transform))
                    CopyFields(c, pair.Value, map);
            root.gameObject.name = source.name + "(Clone)";
            if (parent != null)
                root.SetParent(parent, worldPositionStays);
            if (position.HasValue)
                root.SetPositionAndRotation(position.Value, rotation.Value);
            Engine.AddClone(root.gameObject);
            return (Object)map[original];
        }

        // Builds the copy of the hierarchy (not yet alive), each component a fresh instance of its type.
        static Transform CloneTree(Transform t, Dictionary<object, object> map)
        {
            var src = t.gameObject;
            var go = new GameObject(src.name, true, t.GetType()) { tag = src.tag, layer = src.layer, _activeSelf = src._activeSelf };
            map[src] = go;
            map[t] = go.transform;
            go.transform.CopyFrom(t);
            foreach (var c in src._components.Where(c => !(c is Transform) && !c._destroyed)) {
                var copy = go.Attach(c.GetType());
                if (c is Behaviour b)
                    ((Behaviour)copy)._enabled = b._enabled;
                map[c] = copy;
            }
            foreach (Transform child in t)
                CloneTree(child, map).SetParent(go.transform, false);
            return go.transform;
        }

        static object New(Type type) =>
            type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) != null
                ? Activator.CreateInstance(type, true)
                : RuntimeHelpers.GetUninitializedObject(type);

        static bool IsStub(Type t) => t.Assembly == typeof(Object).Assembly;

        // Unity's rule for the game's types: public or [SerializeField], not static/readonly, of a serializable type.
        // The stand-ins' own types keep all their serializable state (any field), as Unity's built-in components do.
        static FieldInfo[] Fields(Type type)
        {
            if (_fields.TryGetValue(type, out var found))
                return found;
            var list = new List<FieldInfo>();
            for (var t = type; t != null && !_coreTypes.Contains(t); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (IsStub(t) && (Serializable(f.FieldType) || f.FieldType == typeof(object))
                        || (f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsInitOnly
                            && !f.IsDefined(typeof(NonSerializedAttribute)) && Serializable(f.FieldType))
                        list.Add(f);
            return _fields[type] = list.ToArray();
        }

        static bool Serializable(Type t)
        {
            if (t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t))
                return true;
            if (t.IsArray)
                return t.GetArrayRank() == 1 && Serializable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
                return Serializable(t.GetGenericArguments()[0]);
            return t.IsClass && !typeof(Delegate).IsAssignableFrom(t) && (IsStub(t) || Plain(t));
        }

        // A [Serializable] class of the game's own (not a framework collection).
        static bool Plain(Type t) => t.IsDefined(typeof(SerializableAttribute), false) && (t.Namespace == null || !t.Namespace.StartsWith("System"));

        static void CopyFields(object src, object dst, Dictionary<object, object> map)
        {
            foreach (var f in Fields(src.GetType()))
                f.SetValue(dst, Copy(f.GetValue(src), map));
        }

        static object Copy(object v, Dictionary<object, object> map)
        {
            if (v == null || v is string || v is Delegate)
                return v;
            var type = v.GetType();
            if (v is Object o)
                return map.TryGetValue(o, out var mapped) ? mapped : o;
            if (type.IsValueType)
                return type.IsPrimitive || type.IsEnum ? v : CopyStruct(v, map);
            if (map.TryGetValue(v, out var done))
                return done;
            switch (v) {
                case Array a:
                    var arr = Array.CreateInstance(type.GetElementType(), a.Length);
                    map[v] = arr;
                    for (int i = 0; i < a.Length; i++)
                        arr.SetValue(Copy(a.GetValue(i), map), i);
                    return arr;
                case IList list when type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>):
                    var l = (IList)Activator.CreateInstance(type);
                    map[v] = l;
                    foreach (var item in list)
                        l.Add(Copy(item, map));
                    return l;
                case UnityEventBase e:
                    var ev = (UnityEventBase)New(type);
                    map[v] = ev;
                    ev._calls = e._calls.Select(d => d.Target is Object t && map.TryGetValue(t, out var nt)
                        ? Delegate.CreateDelegate(d.GetType(), nt, d.Method) : d).ToList();
                    return ev;
            }
            if (!Plain(type) && !IsStub(type))
                return v;
            var copy = New(type);
            map[v] = copy;
            CopyFields(v, copy, map);
            return copy;
        }

        static object CopyStruct(object v, Dictionary<object, object> map)
        {
            var fields = Fields(v.GetType());
            if (fields.All(f => f.FieldType.IsValueType && (f.FieldType.IsPrimitive || f.FieldType.IsEnum)))
                return v;
            var copy = RuntimeHelpers.GetUninitializedObject(v.GetType());
            foreach (var f in v.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                f.SetValue(copy, fields.Contains(f) ? Copy(f.GetValue(v), map) : f.GetValue(v));
            return copy;
        }
    }
}
