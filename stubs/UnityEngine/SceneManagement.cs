// Stand-in for UnityEngine.SceneManagement (Unity engine): scenes built by the host's builders, loaded and unloaded at the end of the frame. Plain replacement so the game's code runs.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Unity's AsyncOperation has isDone, progress and a completed event, but this one has none of
    /// them.
    /// </summary>
    public class AsyncOperation : YieldInstruction { }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    internal sealed class SceneData
    {
        public string Name;
        public bool Loaded = true;
    }

    /// <summary>
    /// Unity's Scene also offers IsValid, buildIndex and GetRootGameObjects, which this stub leaves
    /// out; a name that GetSceneByName doesn't find gives a Scene whose name is null here.
    /// </summary>
    public struct Scene
    {
        internal readonly SceneData _data;
        internal Scene(SceneData data) => _data = data;

        public string name => _data?.Name;
        public bool isLoaded => _data != null && _data.Loaded;
    }

    public static class SceneManager
    {
        // A load (Name set) or an unload (Unload set), run at the end of the frame it was asked in.
        sealed class Op { public string Name; public SceneData Unload; public LoadSceneMode Mode; }

        static readonly List<SceneData> _loaded = new List<SceneData>();
        static readonly List<Op> _queue = new List<Op>();
        static SceneData _active, _building;
        static List<GameObject> _built;

        public static event Action<Scene, LoadSceneMode> sceneLoaded;
        public static event Action<Scene> sceneUnloaded;

        public static int sceneCount => _loaded.Count;
        public static Scene GetActiveScene() => new Scene(_active);
        public static Scene GetSceneAt(int index) => new Scene(_loaded[index]);
        public static Scene GetSceneByName(string name) => new Scene(_loaded.FirstOrDefault(s => s.Name == name));

        public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) =>
            _queue.Add(new Op { Name = sceneName, Mode = mode });

        public static AsyncOperation UnloadSceneAsync(string sceneName) => UnloadSceneAsync(GetSceneByName(sceneName));

        public static AsyncOperation UnloadSceneAsync(Scene scene)
        {
            _queue.Add(new Op { Unload = scene._data });
            return new AsyncOperation();
        }

        // Objects made while a builder runs belong to its scene and wake when it is done.
        internal static SceneData SceneForNewObjects()
        {
            if (_building != null)
                return _building;
            if (_active == null)
                _loaded.Add(_active = new SceneData { Name = "Untitled" });
            return _active;
        }

        internal static bool Defer(GameObject go)
        {
            _built?.Add(go);
            return _built != null;
        }

        internal static void ResetScenes()
        {
            _loaded.Clear();
            _queue.Clear();
            _active = _building = null;
            sceneLoaded = null;
            sceneUnloaded = null;
        }

        internal static void ProcessQueue()
        {
            var ops = _queue.ToList();
            _queue.Clear();
            foreach (var op in ops)
                if (op.Name != null)
                    Load(op.Name, op.Mode);
                else if (op.Unload != null && op.Unload.Loaded)
                    Unload(op.Unload);
        }

        static void Unload(SceneData scene)
        {
            foreach (var go in Engine.LiveObjects(true).Where(g => g._scene == scene && g.transform.parent == null).ToList())
                Engine.DestroyNow(go);
            scene.Loaded = false;
            _loaded.Remove(scene);
            if (_active == scene)
                _active = _loaded.FirstOrDefault();
            sceneUnloaded?.Invoke(new Scene(scene));
        }

        static void Load(string name, LoadSceneMode mode)
        {
            if (!Engine.SceneBuilders.TryGetValue(name, out var builder)) {
                Debug.LogError($"Scene '{name}' couldn't be loaded because it has no builder.");
                return;
            }
            if (mode == LoadSceneMode.Single)
                foreach (var s in _loaded.ToList())
                    Unload(s);
            var scene = new SceneData { Name = name };
            _loaded.Add(scene);
            _building = scene;
            var built = _built = new List<GameObject>();
            try {
                builder();
            } finally {
                _building = null;
                _built = null;
            }
            if (mode == LoadSceneMode.Single || _active == null)
                _active = scene;
            foreach (var go in built)
                go._live = true;
            foreach (var go in built.Where(g => g.transform.parent == null || !built.Contains(g.transform.parent.gameObject)))
                Engine.Awaken(go);
            sceneLoaded?.Invoke(new Scene(scene), mode);
        }
    }
}
