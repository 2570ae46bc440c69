// Stand-in for UnityEngine (Unity engine): Object base — lifetime, Destroy, Instantiate, lookups. Plain replacement so the game's code runs.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Only None and HideInInspector exist in this stub, while Unity's HideFlags also has values
    /// such as HideInHierarchy, DontSave and NotEditable.
    /// </summary>
    public enum HideFlags { None = 0, HideInInspector = 2 }

    public class Object
    {
        static int _nextId;
        readonly int _id = ++_nextId;
        internal bool _destroyed;

        string _name;
        public string name
        {
            get => this is Component c && c._gameObject != null ? c._gameObject.name : _name;
            set { if (this is Component c && c._gameObject != null) c._gameObject.name = value; else _name = value; }
        }
        public HideFlags hideFlags { get; set; }

        public int GetInstanceID() => _id;
        public override string ToString() => $"{name} ({GetType().Name})";

        static bool Alive(Object o) => !ReferenceEquals(o, null) && !o._destroyed;
        public static implicit operator bool(Object o) => Alive(o);
        public static bool operator ==(Object a, Object b) =>
            ReferenceEquals(a, b) || (!Alive(a) && !Alive(b));
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object other) =>
            other is Object o ? this == o : other == null && !Alive(this);
        public override int GetHashCode() => _id;

        public static void Destroy(Object obj, float t = 0f)
        {
            if (Alive(obj))
                Engine.QueueDestroy(obj, Time.time + t);
        }

        public static T Instantiate<T>(T original) where T : Object => (T)Cloner.Clone(original, null, false, null, null);
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays = false) where T : Object =>
            (T)Cloner.Clone(original, parent, worldPositionStays, null, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object =>
            (T)Cloner.Clone(original, null, true, position, rotation);

        public static T FindObjectOfType<T>(bool includeInactive = false) where T : Object =>
            FindObjectsOfType<T>(includeInactive).FirstOrDefault();

        public static T[] FindObjectsOfType<T>(bool includeInactive = false) where T : Object =>
            Engine.LiveComponents(includeInactive).OfType<T>().ToArray();
    }
}
