// Stand-in for UnityEngine.GameObject (Unity engine): components, active state, tags, scenes, Find and messages.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public sealed partial class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        bool activeSelfValue = true;
        internal bool isAsset;
        internal int sceneHandle;
        Transform transformValue;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, true, false) { }
        public GameObject(string name, params Type[] components) : this(name, true, components.Contains(typeof(RectTransform)))
        {
            foreach (var t in components) if (t != typeof(Transform) && t != typeof(RectTransform)) AddComponent(t);
        }

        internal GameObject(string name, bool live, bool rect)
        {
            this.name = name;
            isAsset = !live || EngineHost.buildingPrefab;
            sceneHandle = isAsset ? 0 : SceneManager.ActiveHandle;
            transformValue = rect ? new RectTransform() : new Transform();
            AttachComponent(transformValue);
            if (!isAsset) EngineHost.Register(this); else EngineHost.Captured(this);
        }

        internal void MakeLive(int handle)
        {
            if (!isAsset || destroyed) return;
            isAsset = false;
            sceneHandle = handle;
            EngineHost.Register(this);
        }

        public Transform transform => transformValue;
        public GameObject gameObject => this;
        public bool activeSelf => activeSelfValue;
        public bool activeInHierarchy => activeSelfValue && (transformValue.parent == null || transformValue.parent.gameObject.activeInHierarchy);
        [Obsolete] public bool active { get => activeInHierarchy; set => SetActive(value); }
        /// <summary>
        /// Any string is accepted as a tag here, and CompareTag and the tag searches just compare
        /// strings. Unity instead rejects a tag that is not defined in the project.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        /// <summary>
        /// No range check is made here, unlike Unity, which reports an error for a layer outside 0
        /// to 31.
        /// </summary>
        public int layer { get; set; }
        public bool isStatic { get; set; }
        public Scene scene => new Scene(sceneHandle);
        internal bool IsLive => !isAsset && !destroyed;
        public bool CompareTag(string t) => tag == t;

        internal void SetActiveSilently(bool value) => activeSelfValue = value;

        public void SetActive(bool value)
        {
            if (value == activeSelfValue) return;
            bool wasActive = activeInHierarchy;
            activeSelfValue = value;
            if (!IsLive) return;
            bool nowActive = activeInHierarchy;
            if (wasActive == nowActive) return;
            if (nowActive) ActivateLifecycle(); else DeactivateLifecycle();
        }

        // Awake and OnEnable for every component that is now active, in hierarchy order.
        internal void ActivateLifecycle()
        {
            if (!IsLive || !activeInHierarchy) return;
            foreach (var c in components.ToArray()) if (c is Behaviour b) b.OnBecameActive();
            foreach (var child in transformValue.Children().ToArray())
                if (child.gameObject.activeSelf) child.gameObject.ActivateLifecycle();
        }

        internal void DeactivateLifecycle()
        {
            foreach (var child in transformValue.Children().ToArray())
                if (child.gameObject.activeSelf) child.gameObject.DeactivateLifecycle();
            foreach (var c in components.ToArray()) if (c is Behaviour b) b.OnBecameInactive();
        }

        internal void AttachComponent(Component c)
        {
            c.gameObjectValue = this;
            components.Add(c);
        }

        internal void ReplaceTransform(Transform t)
        {
            var old = transformValue;
            t.CopyValuesFrom(old);
            var parent = old.parent;
            var children = old.Children().ToList();
            int index = components.IndexOf(old);
            components[index] = t;
            t.gameObjectValue = this;
            transformValue = t;
            if (parent != null) { int sibling = old.GetSiblingIndex(); old.Detach(); t.AttachTo(parent); t.SetSiblingIndex(sibling); }
            foreach (var ch in children) { ch.Detach(); ch.AttachTo(t); }
            old.destroyed = true;
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            if (type == typeof(RectTransform) || type == typeof(Transform))
            {
                if (type == typeof(RectTransform) && !(transformValue is RectTransform)) ReplaceTransform(new RectTransform());
                return transformValue;
            }
            var c = (Component)Activator.CreateInstance(type, true);
            AttachComponent(c);
            foreach (var req in RequiredComponents(type))
                if (GetComponent(req) == null) AddComponent(req);
            if (IsLive && activeInHierarchy && c is Behaviour b) b.OnBecameActive();
            return c;
        }

        static IEnumerable<Type> RequiredComponents(Type type)
        {
            foreach (var attr in type.GetCustomAttributes(true))
            {
                if (attr.GetType().Name != "RequireComponent") continue;
                foreach (var f in attr.GetType().GetFields())
                    if (f.FieldType == typeof(Type) && f.GetValue(attr) is Type t && !t.IsAbstract && !t.IsInterface) yield return t;
            }
        }

        internal void RemoveComponent(Component c) => components.Remove(c);

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public Component GetComponent(Type type) => components.FirstOrDefault(c => !c.destroyed && type.IsInstanceOfType(c));
        public Component GetComponent(string type) => components.FirstOrDefault(c => !c.destroyed && c.GetType().Name == type);
        public bool TryGetComponent<T>(out T component) { component = GetComponent<T>(); return component != null; }
        public T[] GetComponents<T>() => components.Where(c => !c.destroyed && c is T).Cast<T>().ToArray();
        public void GetComponents<T>(List<T> results) { results.Clear(); results.AddRange(GetComponents<T>()); }
        public Component[] GetComponents(Type type) => components.Where(c => !c.destroyed && type.IsInstanceOfType(c)).ToArray();
        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);
        public T GetComponentInChildren<T>(bool includeInactive) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        public Component GetComponentInChildren(Type type, bool includeInactive = false) => GetComponentsInChildren(type, includeInactive).FirstOrDefault();
        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive) => GetComponentsInChildren(typeof(T), includeInactive).Cast<T>().ToArray();
        public void GetComponentsInChildren<T>(List<T> results) { results.Clear(); results.AddRange(GetComponentsInChildren<T>()); }
        public void GetComponentsInChildren<T>(bool includeInactive, List<T> results) { results.Clear(); results.AddRange(GetComponentsInChildren<T>(includeInactive)); }
        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
        {
            var result = new List<Component>();
            CollectInChildren(type, includeInactive, result);
            return result.ToArray();
        }
        void CollectInChildren(Type type, bool includeInactive, List<Component> result)
        {
            if (!includeInactive && !activeInHierarchy) return;
            result.AddRange(GetComponents(type));
            foreach (var child in transformValue.Children()) child.gameObject.CollectInChildren(type, includeInactive, result);
        }
        /// <summary>
        /// The parameterless overload, and the Type overload below, search inactive parents too in
        /// this stub. Unity skips components on inactive GameObjects unless includeInactive is
        /// true.
        /// </summary>
        public T GetComponentInParent<T>() => GetComponentsInParent<T>(true).FirstOrDefault();
        public T GetComponentInParent<T>(bool includeInactive) => GetComponentsInParent<T>(includeInactive).FirstOrDefault();
        public Component GetComponentInParent(Type type) => GetComponentsInParent(type, true).FirstOrDefault();
        public T[] GetComponentsInParent<T>(bool includeInactive = false) => GetComponentsInParent(typeof(T), includeInactive).Cast<T>().ToArray();
        public Component[] GetComponentsInParent(Type type, bool includeInactive = false)
        {
            var result = new List<Component>();
            for (var t = transformValue; t != null; t = t.parent)
                if (includeInactive || t.gameObject.activeInHierarchy) result.AddRange(t.gameObject.GetComponents(type));
            return result.ToArray();
        }

        public void SendMessage(string methodName) => SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
        public void SendMessage(string methodName, object value) => SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
        public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null, options);
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool received = false;
            foreach (var c in components.ToArray())
                if (c is MonoBehaviour mb && !mb.destroyed && mb.enabled) received |= Messages.Send(mb, methodName, value);
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }
        public void BroadcastMessage(string methodName, object parameter = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            // Every node is sent the message without requiring a receiver, so options never leads
            // to an error log here. Unity, by contrast, reports a missing receiver when
            // RequireReceiver is given.
            if (!activeInHierarchy) return;
            SendMessage(methodName, parameter, SendMessageOptions.DontRequireReceiver);
            foreach (var child in transformValue.Children().ToArray()) child.gameObject.BroadcastMessage(methodName, parameter, options);
        }
        public void BroadcastMessage(string methodName, SendMessageOptions options) => BroadcastMessage(methodName, null, options);
        public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            // options is ignored here, so nothing is logged when no object on the path to the root
            // receives the message. Unity reports that case under RequireReceiver.
            for (var t = transformValue; t != null; t = t.parent) t.gameObject.SendMessage(methodName, value, SendMessageOptions.DontRequireReceiver);
        }

        public static GameObject Find(string name)
        {
            if (name.Contains("/"))
            {
                var trimmed = name.TrimStart('/');
                var first = trimmed.Split('/')[0];
                foreach (var root in EngineHost.LiveGameObjects().Where(g => g.transform.parent == null && g.activeInHierarchy && g.name == first))
                {
                    var found = trimmed.Length == first.Length ? root.transform : root.transform.Find(trimmed.Substring(first.Length + 1));
                    if (found != null && found.gameObject.activeInHierarchy) return found.gameObject;
                }
                return null;
            }
            return EngineHost.LiveGameObjects().FirstOrDefault(g => g.activeInHierarchy && g.name == name);
        }
        public static GameObject FindWithTag(string tag) => FindGameObjectWithTag(tag);
        public static GameObject FindGameObjectWithTag(string tag) => EngineHost.LiveGameObjects().FirstOrDefault(g => g.activeInHierarchy && g.tag == tag);
        public static GameObject[] FindGameObjectsWithTag(string tag) => EngineHost.LiveGameObjects().Where(g => g.activeInHierarchy && g.tag == tag).ToArray();

        internal void MoveToScene(int handle)
        {
            sceneHandle = handle;
            foreach (var child in transformValue.Children()) child.gameObject.MoveToScene(handle);
        }

        internal override void DestroyNow()
        {
            if (destroyed) return;
            if (IsLive && activeInHierarchy) DeactivateLifecycle();
            foreach (var child in transformValue.Children().ToArray()) child.gameObject.DestroyNow();
            foreach (var c in components.ToArray()) if (c is Behaviour b) b.CallOnDestroy();
            foreach (var c in components) c.destroyed = true;
            transformValue.Detach();
            destroyed = true;
            EngineHost.Unregister(this);
        }
    }
}
