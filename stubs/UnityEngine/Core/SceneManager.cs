// Stand-in for UnityEngine.SceneManagement (Unity engine). Scenes are not read from Unity's files: the host
// registers what a named scene holds (EngineHost.RegisterScene), and loading it builds that content. A load is
// carried out at the start of the next frame, as in Unity.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0, Additive = 1 }

    public partial struct Scene : IEquatable<Scene>
    {
        readonly int handle;
        internal Scene(int handle) { this.handle = handle; }
        public string name => SceneManager.Info(handle)?.name ?? "";
        /// <summary>
        /// Gives the scene name, unlike Unity, whose path is the scene's asset path in the project.
        /// </summary>
        public string path => name;
        public int buildIndex => SceneManager.Info(handle)?.buildIndex ?? -1;
        public bool isLoaded => SceneManager.Info(handle)?.loaded ?? false;
        public bool IsValid() => SceneManager.Info(handle) != null;
        public int rootCount => GetRootGameObjects().Length;
        public GameObject[] GetRootGameObjects()
        {
            var h = handle;
            return EngineHost.LiveGameObjects().Where(g => g.transform.parent == null && g.sceneHandle == h).ToArray();
        }
        public void GetRootGameObjects(List<GameObject> roots) { roots.Clear(); roots.AddRange(GetRootGameObjects()); }
        public bool Equals(Scene other) => handle == other.handle;
        public override bool Equals(object obj) => obj is Scene s && Equals(s);
        public override int GetHashCode() => handle;
        public static bool operator ==(Scene a, Scene b) => a.handle == b.handle;
        public static bool operator !=(Scene a, Scene b) => a.handle != b.handle;
    }

    public static partial class SceneManager
    {
        internal class SceneInfo { public int handle; public string name; public int buildIndex; public bool loaded; }
        class Pending { public string name; public LoadSceneMode mode; public AsyncOperation op; }

        internal const int DontDestroyHandle = 1;
        static int nextHandle = 2;
        static readonly List<SceneInfo> scenes = new List<SceneInfo>();
        static readonly List<string> registeredOrder = new List<string>();
        static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        static readonly List<Pending> pending = new List<Pending>();
        internal static int ActiveHandle { get; private set; }

        public static event Action<Scene, LoadSceneMode> sceneLoaded;
        public static event Action<Scene> sceneUnloaded;
        public static event Action<Scene, Scene> activeSceneChanged;

        static SceneManager() { ResetScenes(); }

        internal static SceneInfo Info(int handle) => scenes.FirstOrDefault(s => s.handle == handle);

        internal static void Register(string name, Action build)
        {
            builders[name] = build;
            if (!registeredOrder.Contains(name)) registeredOrder.Add(name);
        }

        internal static void ResetScenes()
        {
            scenes.Clear();
            pending.Clear();
            builders.Clear();
            registeredOrder.Clear();
            scenes.Add(new SceneInfo { handle = DontDestroyHandle, name = "DontDestroyOnLoad", buildIndex = -1, loaded = true });
            var first = new SceneInfo { handle = nextHandle++, name = "", buildIndex = -1, loaded = true };
            scenes.Add(first);
            ActiveHandle = first.handle;
        }

        public static int sceneCount => scenes.Count(s => s.handle != DontDestroyHandle && s.loaded);
        public static Scene GetActiveScene() => new Scene(ActiveHandle);
        public static Scene GetSceneByName(string name) => new Scene(scenes.FirstOrDefault(s => s.name == name && s.loaded)?.handle ?? 0);
        public static Scene GetSceneAt(int index) => new Scene(scenes.Where(s => s.handle != DontDestroyHandle && s.loaded).ElementAt(index).handle);
        public static bool SetActiveScene(Scene scene)
        {
            if (!scene.IsValid()) return false;
            var old = GetActiveScene();
            ActiveHandle = scene.GetHashCode();
            activeSceneChanged?.Invoke(old, scene);
            return true;
        }

        public static void LoadScene(string sceneName) => LoadScene(sceneName, LoadSceneMode.Single);
        public static void LoadScene(string sceneName, LoadSceneMode mode) => pending.Add(new Pending { name = sceneName, mode = mode });
        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode = LoadSceneMode.Single) => LoadScene(registeredOrder[sceneBuildIndex], mode);
        public static AsyncOperation LoadSceneAsync(string sceneName) => LoadSceneAsync(sceneName, LoadSceneMode.Single);
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            var op = new AsyncOperation();
            pending.Add(new Pending { name = sceneName, mode = mode, op = op });
            return op;
        }
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode = LoadSceneMode.Single) => LoadSceneAsync(registeredOrder[sceneBuildIndex], mode);

        public static AsyncOperation UnloadSceneAsync(string sceneName) => UnloadSceneAsync(GetSceneByName(sceneName));
        public static AsyncOperation UnloadSceneAsync(Scene scene)
        {
            var op = new AsyncOperation();
            // Unloads the scene and completes the operation before returning, unlike Unity, which
            // unloads over the following frames.
            Unload(Info(scene.GetHashCode()));
            op.Complete();
            return op;
        }

        static void Unload(SceneInfo info)
        {
            if (info == null || !info.loaded) return;
            foreach (var root in new Scene(info.handle).GetRootGameObjects()) root.DestroyNow();
            info.loaded = false;
            scenes.Remove(info);
            sceneUnloaded?.Invoke(new Scene(info.handle));
        }

        internal static void ProcessPending()
        {
            foreach (var p in pending.ToList())
            {
                if (p.op != null && !p.op.allowSceneActivation) { p.op.progress = 0.9f; continue; }
                pending.Remove(p);
                Load(p);
            }
        }

        static void Load(Pending p)
        {
            if (p.mode == LoadSceneMode.Single)
                foreach (var s in scenes.Where(s => s.handle != DontDestroyHandle).ToList()) Unload(s);
            var info = new SceneInfo { handle = nextHandle++, name = p.name, buildIndex = registeredOrder.IndexOf(p.name), loaded = true };
            scenes.Add(info);
            var old = GetActiveScene();
            if (p.mode == LoadSceneMode.Single || ActiveHandle == 0 || Info(ActiveHandle) == null) ActiveHandle = info.handle;
            Time.levelLoadTime = Time.time;
            // A name with no registered content still loads, as an empty scene with a warning,
            // unlike Unity, which logs an error and loads nothing for a scene missing from the
            // build.
            if (builders.TryGetValue(p.name, out var build))
            {
                var created = EngineHost.BuildAsAssets(build);
                foreach (var go in created) go.MakeLive(info.handle);
                foreach (var go in created.Where(g => g.transform.parent == null || !created.Contains(g.transform.parent.gameObject)))
                    go.ActivateLifecycle();
            }
            else Debug.LogWarning("Scene '" + p.name + "' has no registered content; it loads empty.");
            if (ActiveHandle == info.handle) activeSceneChanged?.Invoke(old, new Scene(info.handle));
            sceneLoaded?.Invoke(new Scene(info.handle), p.mode);
            p.op?.Complete();
        }
    }
}
