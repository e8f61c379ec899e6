// The engine stand-in's frame driver (its own API, called only by the host program and tests) and UnityEngine.Time.
// One frame: advance time, FixedUpdate, pending Start, Update, Invoke, coroutine steps, FrameUpdate, LateUpdate,
// FrameLateUpdate, end-of-frame coroutines, deferred Destroy, FrameEnded. Time advances by a fixed step, so runs
// repeat exactly.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static partial class EngineHost
    {
        public static float FrameStep { get; set; } = 1f / 30f;
        public static event Action FrameStarted, FrameUpdate, FrameLateUpdate, FrameEnded, Resetting;

        internal static bool buildingPrefab;
        static readonly List<GameObject> gameObjects = new List<GameObject>();
        static readonly List<Behaviour> behaviours = new List<Behaviour>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<(Object obj, float time)> destroyQueue = new List<(Object, float)>();
        static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();

        class InvokeEntry { public MonoBehaviour target; public string method; public float time; public float repeat; }

        // A prefab: a GameObject that is an asset, not in any scene; its components get no messages until it is
        // instantiated. Children created inside build are assets too.
        public static GameObject NewPrefab(string name, Action<GameObject> build = null, bool rectTransform = false)
        {
            var previous = capture; bool was = buildingPrefab;
            capture = null;
            buildingPrefab = true;
            try { var go = new GameObject(name, false, rectTransform); build?.Invoke(go); return go; }
            finally { buildingPrefab = was; capture = previous; }
        }

        static List<GameObject> capture;
        internal static void Captured(GameObject go) => capture?.Add(go);

        // Runs build with every new GameObject created as an asset; returns them in creation order.
        internal static List<GameObject> BuildAsAssets(Action build)
        {
            var previous = capture; bool was = buildingPrefab;
            capture = new List<GameObject>();
            buildingPrefab = true;
            try { build(); return capture; }
            finally { buildingPrefab = was; capture = previous; }
        }

        internal static void Register(GameObject go) => gameObjects.Add(go);
        internal static void Unregister(GameObject go) => gameObjects.Remove(go);
        internal static IEnumerable<GameObject> LiveGameObjects() => gameObjects.Where(g => !g.destroyed && !g.isAsset).ToList();
        internal static int RootIndex(Transform t) => gameObjects.Where(g => g.transform.parent == null && g.sceneHandle == t.gameObject.sceneHandle).ToList().IndexOf(t.gameObject);
        internal static void RegisterBehaviour(Behaviour b) => behaviours.Add(b);

        internal static void ScheduleDestroy(Object obj, float time)
        {
            // An object already due goes at the earlier of its two times, as Unity destroys it at the first.
            var i = destroyQueue.FindIndex(d => ReferenceEquals(d.obj, obj));
            if (i < 0) destroyQueue.Add((obj, time));
            else if (time < destroyQueue[i].time) destroyQueue[i] = (obj, time);
        }

        public static Coroutine StartCoroutine(IEnumerator routine) => StartCoroutineFor(null, routine);
        public static void StopCoroutine(Coroutine routine) => StopCoroutineWhere(c => c == routine);

        internal static Coroutine StartCoroutineFor(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine { owner = owner, root = routine };
            co.stack.Push(routine);
            coroutines.Add(co);
            Step(co);
            return co;
        }

        internal static void StopCoroutineWhere(Func<Coroutine, bool> match)
        {
            foreach (var c in coroutines.Where(match).ToList()) { c.done = true; coroutines.Remove(c); }
        }
        internal static void StopCoroutinesOf(MonoBehaviour mb) => StopCoroutineWhere(c => ReferenceEquals(c.owner, mb));

        internal static void AddInvoke(MonoBehaviour target, string method, float time, float repeat) =>
            invokes.Add(new InvokeEntry { target = target, method = method, time = Time.time + Math.Max(0, time), repeat = repeat });
        internal static void CancelInvokes(MonoBehaviour target, string method) => invokes.RemoveAll(i => ReferenceEquals(i.target, target) && (method == null || i.method == method));
        internal static bool IsInvoking(MonoBehaviour target, string method) => invokes.Any(i => ReferenceEquals(i.target, target) && (method == null || i.method == method));

        // Runs a coroutine until it yields something to wait for (or ends).
        static void Step(Coroutine co)
        {
            co.waitingOn = null;
            while (!co.done && co.stack.Count > 0)
            {
                var top = co.stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); Finish(co); return; }
                if (!moved) { co.stack.Pop(); continue; }
                if (top is CustomYieldInstruction) { co.waitingOn = top; return; }
                var current = top.Current;
                switch (current)
                {
                    case IEnumerator nested: co.stack.Push(nested); continue;
                    case WaitForSeconds w: co.waitingOn = w; co.waitUntil = Time.time + w.seconds; return;
                    default: co.waitingOn = current ?? NullYield; return;
                }
            }
            Finish(co);
        }
        static readonly object NullYield = new object();

        static void Finish(Coroutine co) { co.done = true; coroutines.Remove(co); }

        static bool Ready(Coroutine co, bool endOfFrame)
        {
            switch (co.waitingOn)
            {
                case WaitForEndOfFrame _: return endOfFrame;
                case WaitForSeconds _: return !endOfFrame && Time.time >= co.waitUntil - 1e-5f;
                case CustomYieldInstruction c: return !endOfFrame && !c.MoveNext();
                case Coroutine other: return !endOfFrame && other.done;
                case AsyncOperation op: return !endOfFrame && op.isDone;
                default: return !endOfFrame;
            }
        }

        static void StepCoroutines(bool endOfFrame)
        {
            foreach (var co in coroutines.ToList())
            {
                if (co.done) continue;
                if (co.owner != null && (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy)) { Finish(co); continue; }
                if (!Ready(co, endOfFrame)) continue;
                if (co.waitingOn is CustomYieldInstruction) co.stack.Pop();
                Step(co);
            }
        }

        static bool Alive(Behaviour b) => !b.destroyed && b.gameObject != null && !b.gameObject.destroyed;

        public static void RunFrame()
        {
            Time.Advance(FrameStep);
            SceneManager.ProcessPending();
            FrameStarted?.Invoke();
            var snapshot = behaviours.ToList();
            // FixedUpdate is sent exactly once per frame here, whatever Time.fixedDeltaTime is,
            // unlike Unity, which calls it zero or more times per frame to keep pace with the
            // fixed timestep.
            foreach (var b in snapshot) if (b.started && Alive(b) && b.isActiveAndEnabled) Messages.Send(b, "FixedUpdate", null);
            foreach (var b in snapshot)
                if (!b.started && Alive(b) && b.isActiveAndEnabled) { b.started = true; Messages.Send(b, "Start", null); }
            foreach (var b in snapshot) if (b.started && Alive(b) && b.isActiveAndEnabled) Messages.Send(b, "Update", null);
            RunInvokes();
            StepCoroutines(false);
            FrameUpdate?.Invoke();
            foreach (var b in behaviours.ToList()) if (b.started && Alive(b) && b.isActiveAndEnabled) Messages.Send(b, "LateUpdate", null);
            FrameLateUpdate?.Invoke();
            StepCoroutines(true);
            foreach (var d in destroyQueue.Where(d => d.time <= Time.time + 1e-5f).ToList())
            {
                destroyQueue.Remove(d);
                if (d.obj) d.obj.DestroyNow();
            }
            behaviours.RemoveAll(b => b.destroyed);
            FrameEnded?.Invoke();
        }

        static void RunInvokes()
        {
            foreach (var inv in invokes.Where(i => i.time <= Time.time + 1e-5f).ToList())
            {
                if (!invokes.Contains(inv)) continue;
                if (inv.target == null || inv.target.destroyed) { invokes.Remove(inv); continue; }
                if (inv.repeat > 0) inv.time += inv.repeat; else invokes.Remove(inv);
                if (!inv.target.gameObject.activeInHierarchy) continue;
                if (!Messages.Send(inv.target, inv.method, null)) Debug.LogError("Trying to Invoke method: " + inv.target.GetType().Name + "." + inv.method + " couldn't be called.");
            }
        }

        public static void RunFrames(int n) { for (int i = 0; i < n; i++) RunFrame(); }

        public static bool RunUntil(Func<bool> condition, int maxFrames = 100000)
        {
            for (int i = 0; i < maxFrames; i++)
            {
                if (condition()) return true;
                RunFrame();
            }
            return condition();
        }

        public static void RegisterScene(string sceneName, Action build) => SceneManager.Register(sceneName, build);

        public static void Reset()
        {
            Resetting?.Invoke();
            foreach (var go in gameObjects.ToList()) go.destroyed = true;
            gameObjects.Clear();
            behaviours.Clear();
            coroutines.Clear();
            destroyQueue.Clear();
            invokes.Clear();
            Time.ResetClock();
            SceneManager.ResetScenes();
        }
    }

    public static partial class Time
    {
        static float scale = 1f;
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        /// <summary>
        /// This is the frame-stepped unscaled time, so it moves only when RunFrame runs, unlike
        /// Unity's wall-clock time since startup.
        /// </summary>
        public static float realtimeSinceStartup => unscaledTime;
        public static double realtimeSinceStartupAsDouble => unscaledTime;
        public static double timeAsDouble => time;
        public static int frameCount { get; private set; }
        /// <summary>
        /// Changing this does not change how often FixedUpdate runs in this stub.
        /// </summary>
        public static float fixedDeltaTime { get; set; } = 0.02f;
        /// <summary>
        /// In this stub this is the current scaled time, not the time of the last fixed step as in
        /// Unity.
        /// </summary>
        public static float fixedTime => time;
        /// <summary>
        /// In this stub this is the frame's unscaled step rather than the unscaled fixed timestep
        /// Unity gives.
        /// </summary>
        public static float fixedUnscaledDeltaTime => unscaledDeltaTime;
        /// <summary>
        /// No smoothing is applied here, unlike Unity, so this always equals the current deltaTime.
        /// </summary>
        public static float smoothDeltaTime => deltaTime;
        /// <summary>
        /// Nothing in this stub clamps a frame's step to this value, unlike Unity.
        /// </summary>
        public static float maximumDeltaTime { get; set; } = 0.3333333f;
        public static float timeSinceLevelLoad => time - levelLoadTime;
        internal static float levelLoadTime;
        public static float timeScale { get => scale; set => scale = Math.Max(0f, value); }

        internal static void Advance(float step)
        {
            frameCount++;
            unscaledDeltaTime = step;
            unscaledTime += step;
            deltaTime = step * scale;
            time += deltaTime;
        }

        internal static void ResetClock()
        {
            deltaTime = unscaledDeltaTime = time = unscaledTime = levelLoadTime = 0;
            frameCount = 0;
            scale = 1f;
        }
    }
}
