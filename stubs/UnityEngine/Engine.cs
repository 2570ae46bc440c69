// Stand-in for UnityEngine (Unity engine): the frame loop, lifecycle messages, timers and scene bookkeeping (stand-in only, not Unity API). Plain replacement so the game's code runs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        /// <summary>Unscaled length of one frame in seconds.</summary>
        public static float FrameTime = 1f / 30f;
        /// <summary>Raised once a frame after Update and coroutines, with Time.deltaTime set (packages advance here).</summary>
        public static event Action Ticked;
        /// <summary>Scene builders by name: LoadScene runs the builder; objects created while it runs belong to that scene.</summary>
        public static readonly Dictionary<string, Action> SceneBuilders = new Dictionary<string, Action>();

        sealed class Timer { public MonoBehaviour Target; public string Method; public float At, Rate; }

        static readonly List<GameObject> _objects = new List<GameObject>();
        static readonly List<Component> _toStart = new List<Component>();
        static readonly List<Coroutine> _coroutines = new List<Coroutine>();
        static readonly List<Timer> _timers = new List<Timer>();
        static readonly List<(Object obj, float at)> _toDestroy = new List<(Object, float)>();
        static readonly List<ScriptableObject> _deferredAssets = new List<ScriptableObject>();
        static readonly Dictionary<(Type, string, int), MethodInfo> _methods = new Dictionary<(Type, string, int), MethodInfo>();
        static int _assetDepth;

        /// <summary>Clears all objects (they then compare equal to null, without messages), scenes, timers and time (for tests).</summary>
        public static void Reset()
        {
            foreach (var go in _objects) {
                go._destroyed = true;
                go._components.ForEach(c => c._destroyed = true);
            }
            _objects.Clear();
            _toStart.Clear();
            _coroutines.Clear();
            _timers.Clear();
            _toDestroy.Clear();
            _deferredAssets.Clear();
            _assetDepth = 0;
            Ticked = null;
            Time.time = Time.deltaTime = 0f;
            Time.frameCount = 0;
            Time.timeScale = 1f;
            SceneManager.ResetScenes();
            Physics.Reset();
        }

        /// <summary>Runs one frame: Start, Update, coroutines and Invoke timers, Ticked, LateUpdate,
        /// trigger sync, the destroys that are due, then queued scene loads/unloads and their events.</summary>
        public static void Step()
        {
            Time.frameCount++;
            Time.deltaTime = FrameTime * Time.timeScale;
            Time.time += Time.deltaTime;

            RunStarts();
            ForEachRunning("Update");
            foreach (var co in _coroutines.ToList())
                TickCoroutine(co);
            _coroutines.RemoveAll(c => c._done);
            RunTimers();
            Ticked?.Invoke();
            ForEachRunning("LateUpdate");
            Physics.SyncTriggers();
            foreach (var d in _toDestroy.Where(d => d.at <= Time.time).ToList()) {
                _toDestroy.Remove(d);
                if (d.obj)
                    DestroyNow(d.obj);
            }
            SceneManager.ProcessQueue();
        }

        /// <summary>Within this scope new GameObjects are prefab assets (never awakened, in no scene, only for
        /// Instantiate); ScriptableObjects created in it get Awake/OnEnable when the scope ends.</summary>
        public static IDisposable Assets()
        {
            _assetDepth++;
            return new Scope(() => {
                if (--_assetDepth > 0)
                    return;
                var list = _deferredAssets.ToList();
                _deferredAssets.Clear();
                foreach (var so in list)
                    ScriptableCreated(so);
            });
        }

        sealed class Scope : IDisposable
        {
            readonly Action _end;
            public Scope(Action end) => _end = end;
            public void Dispose() => _end();
        }

        /// <summary>Runs the RuntimeInitializeOnLoadMethod(AfterSceneLoad) static methods of the assemblies
        /// (the host calls it once, after the first scene loads).</summary>
        public static void RunAfterSceneLoad(params Assembly[] assemblies)
        {
            foreach (var m in assemblies.SelectMany(a => a.GetTypes())
                .SelectMany(t => t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                .Where(m => m.GetCustomAttribute<RuntimeInitializeOnLoadMethodAttribute>()?.loadType == RuntimeInitializeLoadType.AfterSceneLoad))
                m.Invoke(null, null);
        }

        /// <summary>Calls the method of that name on every component of the object (private and base-class
        /// methods included; taking the arguments, or none). Returns whether any component had it.</summary>
        public static bool SendMessageToAll(GameObject go, string method, params object[] args)
        {
            args ??= new object[0];
            bool found = false;
            foreach (var c in go._components.ToList()) {
                if (c._destroyed)
                    continue;
                var m = FindMethod(c.GetType(), method, args.Length) ?? (args.Length > 0 ? FindMethod(c.GetType(), method, 0) : null);
                if (m == null)
                    continue;
                found = true;
                Call(c, m, m.GetParameters().Length == 0 ? null : args);
            }
            return found;
        }

        // ---- messages ----

        static MethodInfo FindMethod(Type type, string name, int argc)
        {
            if (_methods.TryGetValue((type, name, argc), out var found))
                return found;
            MethodInfo m = null;
            for (var t = type; t != null && m == null && t != typeof(Component); t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == argc && !x.IsGenericMethodDefinition);
            return _methods[(type, name, argc)] = m;
        }

        static void Call(object target, MethodInfo m, object[] args)
        {
            try {
                var r = m.Invoke(target, args);
                if (r is IEnumerator e && target is MonoBehaviour mb)
                    StartCoroutine(mb, e);
            } catch (TargetInvocationException ex) {
                Debug.LogException(ex.InnerException ?? ex);
            }
        }

        internal static void Message(object target, string name)
        {
            var m = FindMethod(target.GetType(), name, 0);
            if (m != null)
                Call(target, m, null);
        }

        static void RunStarts()
        {
            bool progress = true;
            while (progress) {
                progress = false;
                foreach (var c in _toStart.ToList()) {
                    if (c._destroyed) {
                        _toStart.Remove(c);
                    } else if (c.Runs && !c._started) {
                        c._started = progress = true;
                        _toStart.Remove(c);
                        Message(c, "Start");
                    }
                }
            }
        }

        static void ForEachRunning(string message)
        {
            foreach (var go in _objects.ToList())
                foreach (var c in go._components.ToList())
                    if (c._started && !c._destroyed && c.Runs)
                        Message(c, message);
        }

        // ---- objects and lifecycle ----

        internal static void Register(GameObject go)
        {
            if (_assetDepth > 0) {
                go._asset = true;
                return;
            }
            go._scene = SceneManager.SceneForNewObjects();
            Add(go);
        }

        internal static void AddClone(GameObject root)
        {
            var parent = root.transform.parent?.gameObject;
            bool asset = _assetDepth > 0 || (parent != null && parent._asset);
            var scene = asset ? null : parent?._scene ?? SceneManager.SceneForNewObjects();
            foreach (var t in root.transform.SelfAndDescendants()) {
                t.gameObject._asset = asset;
                t.gameObject._scene = scene;
                if (!asset)
                    Add(t.gameObject);
            }
            Awaken(root);
        }

        // Objects made while a scene builds come to life when the builder is done (SceneManager wakes them).
        static void Add(GameObject go)
        {
            _objects.Add(go);
            if (!SceneManager.Defer(go))
                go._live = true;
        }

        static bool Live(GameObject go) => go._live && !go._destroyed;

        internal static IEnumerable<GameObject> LiveObjects(bool includeInactive) =>
            _objects.Where(g => !g._destroyed && (includeInactive || g.activeInHierarchy));

        internal static IEnumerable<Component> LiveComponents(bool includeInactive) =>
            LiveObjects(includeInactive).SelectMany(g => g._components).Where(c => !c._destroyed);

        internal static void ComponentAdded(Component c)
        {
            if (Live(c.gameObject) && c.gameObject.activeInHierarchy)
                Activate(c);
        }

        static void Activate(Component c)
        {
            if (c._destroyed || !c.gameObject.activeInHierarchy)
                return;
            if (!c._awoken) {
                c._awoken = true;
                _toStart.Add(c);
                Message(c, "Awake");
            }
            if (c.Runs && c is Behaviour)
                Message(c, "OnEnable");
        }

        static void Deactivate(Component c)
        {
            if (c._awoken && c is Behaviour b && b._enabled)
                Message(c, "OnDisable");
            if (c is MonoBehaviour mb)
                StopCoroutines(mb);
        }

        // Objects of the subtree whose activeInHierarchy follows go's.
        static IEnumerable<GameObject> Affected(GameObject go) =>
            new[] { go }.Concat(go.transform._children.ToList().Where(t => t.gameObject._activeSelf).SelectMany(t => Affected(t.gameObject)));

        internal static void ActiveChanged(GameObject go, bool nowActive)
        {
            if (!Live(go))
                return;
            foreach (var g in Affected(go).ToList())
                foreach (var c in g._components.ToList())
                    if (nowActive)
                        Activate(c);
                    else
                        Deactivate(c);
        }

        // Wakes a whole hierarchy that has just come to life (a built scene, an Instantiate clone).
        internal static void Awaken(GameObject root)
        {
            if (Live(root) && root.activeInHierarchy)
                ActiveChanged(root, true);
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (!b._awoken || b._destroyed || !b.gameObject.activeInHierarchy || !Live(b.gameObject))
                return;
            Message(b, b._enabled ? "OnEnable" : "OnDisable");
        }

        internal static void ScriptableCreated(ScriptableObject so)
        {
            if (_assetDepth > 0) {
                _deferredAssets.Add(so);
                return;
            }
            Message(so, "Awake");
            Message(so, "OnEnable");
        }

        internal static void QueueDestroy(Object obj, float at) => _toDestroy.Add((obj, at));

        internal static void DestroyNow(Object obj)
        {
            switch (obj) {
                case GameObject go:
                    var all = go.transform.SelfAndDescendants().Select(t => t.gameObject).ToList();
                    foreach (var g in all)
                        if (g.activeInHierarchy)
                            foreach (var c in g._components.ToList())
                                Deactivate(c);
                    foreach (var g in all) {
                        foreach (var c in g._components.ToList())
                            Gone(c);
                        g._destroyed = true;
                        _objects.Remove(g);
                    }
                    go.transform.parent?._children.Remove(go.transform);
                    break;
                case Transform:
                    Debug.LogError("Destroying a Transform is not allowed.");
                    break;
                case Component c:
                    if (c.Runs)
                        Deactivate(c);
                    Gone(c);
                    c.gameObject._components.Remove(c);
                    break;
                default:
                    Message(obj, "OnDisable");
                    Message(obj, "OnDestroy");
                    obj._destroyed = true;
                    break;
            }
        }

        static void Gone(Component c)
        {
            if (c._awoken)
                Message(c, "OnDestroy");
            c._destroyed = true;
            if (c is MonoBehaviour mb) {
                StopCoroutines(mb);
                CancelInvoke(mb);
            }
        }

        internal static void MoveToScene(GameObject go, SceneData scene)
        {
            foreach (var t in go.transform.SelfAndDescendants())
                if (!t.gameObject._asset)
                    t.gameObject._scene = scene;
        }

        // ---- coroutines and timers ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine(owner, routine);
            if (!owner.gameObject.activeInHierarchy) {
                Debug.LogError($"Coroutine couldn't be started because the game object '{owner.name}' is inactive!");
                return co;
            }
            _coroutines.Add(co);
            Guard(co, co.Run);
            return co;
        }

        static void TickCoroutine(Coroutine co)
        {
            if (co._owner._destroyed)
                co.Stop();
            else
                Guard(co, co.Tick);
        }

        static void Guard(Coroutine co, Action step)
        {
            try {
                step();
            } catch (Exception ex) {
                co.Stop();
                Debug.LogException(ex);
            }
        }

        static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (var co in _coroutines)
                if (ReferenceEquals(co._owner, owner))
                    co.Stop();
        }

        internal static void AddInvoke(MonoBehaviour target, string method, float time, float rate) =>
            _timers.Add(new Timer { Target = target, Method = method, At = Time.time + time, Rate = rate });

        static void CancelInvoke(MonoBehaviour target) => _timers.RemoveAll(t => t.Target == (object)target);

        static void RunTimers()
        {
            foreach (var t in _timers.Where(t => t.At <= Time.time).ToList()) {
                if (!_timers.Contains(t))
                    continue;
                if (t.Rate > 0f)
                    t.At += t.Rate;
                else
                    _timers.Remove(t);
                if (!t.Target._destroyed)
                    Message(t.Target, t.Method);
            }
        }
    }
}
