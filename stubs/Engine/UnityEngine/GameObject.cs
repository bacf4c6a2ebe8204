// Stand-in for Unity's UnityEngine.GameObject (engine host, not rebuilt): hierarchy, activation, components, Find, SendMessage, placeholders.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_components = new List<Component>();
        internal bool m_activeSelf = true;
        internal int m_scene;              // scene handle, meaningful on roots (-1: asset, not in any scene)
        internal bool m_placeholder;       // serialized fields of scripts added here get filled; GetComponent adds missing ones
        internal int m_phDepth;
        internal bool m_suspended;         // set while Instantiate builds the copy: no messages yet
        static int s_filling;
        static readonly List<MonoBehaviour> s_deferred = new List<MonoBehaviour>();

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, SceneRegistry.TargetHandle, false) { }
        public GameObject(string name, params Type[] components) : this(name)
        {
            foreach (var t in components) AddComponent(t);
        }
        internal GameObject(string name, int scene, bool rect)
        {
            m_name = name ?? "";
            m_scene = scene;
            var tr = rect ? new RectTransform() : new Transform();
            tr.m_go = this;
            m_components.Add(tr);
            EngineHost.s_objects.Add(this);
        }

        // Placeholder: an object as loaded from scene data or a prefab. asset: a prefab, outside every scene.
        public static GameObject CreatePlaceholder(string name, bool asset = false) => CreatePlaceholder(name, asset ? SceneRegistry.AssetHandle : SceneRegistry.TargetHandle, 0);
        internal static GameObject CreatePlaceholder(string name, int scene, int depth) =>
            new GameObject(name, scene, true) { m_placeholder = true, m_phDepth = depth };
        public bool isPlaceholder => m_placeholder;

        public Transform transform => (Transform)m_components[0];
        public GameObject gameObject => this;
        /// <summary>
        /// The layer is stored for any int, unlike Unity, which refuses a layer outside 0 to 31.
        /// </summary>
        public int layer { get; set; }
        /// <summary>
        /// Any string is stored as the tag, unlike Unity, whose setter throws for a tag that is not
        /// defined in the project.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        public bool CompareTag(string t) => tag == t;
        public SceneManagement.Scene scene => new SceneManagement.Scene(transform.root.gameObject.m_scene);
        internal bool IsInScene => transform.root.gameObject.m_scene >= 0;

        public bool activeSelf => m_activeSelf;
        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = transform; t != null; t = t.m_parent) if (!t.m_go.m_activeSelf) return false;
                return true;
            }
        }
        internal bool IsLive
        {
            get
            {
                if (m_destroyed) return false;
                Transform t = transform;
                for (; ; t = t.m_parent)
                {
                    if (!t.m_go.m_activeSelf || t.m_go.m_suspended) return false;
                    if (t.m_parent == null) break;
                }
                return t.m_go.m_scene >= 0;
            }
        }
        public void SetActive(bool value)
        {
            if (m_activeSelf == value) return;
            bool was = IsLive;
            m_activeSelf = value;
            EngineHost.LiveChanged(this, was);
        }

        // Components
        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type) => AddComponent(type, true);
        internal Component AddComponent(Type type, bool lifecycle)
        {
            if (typeof(Transform).IsAssignableFrom(type))
            {
                if (type == typeof(RectTransform) && transform is not RectTransform) ((Transform)m_components[0]).ReplaceWithRect();
                return transform;
            }
            if (type.IsAbstract || type.IsInterface || !typeof(Component).IsAssignableFrom(type)) return null;
            foreach (var req in EngineHost.RequiredComponents(type))
                if (GetComponentRaw(req) == null) AddComponent(req, lifecycle);
            var c = (Component)System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
            c.m_go = this;
            m_components.Add(c);
            type.GetConstructor(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic, null, Type.EmptyTypes, null)?.Invoke(c, null);
            // Scripts added while a placeholder is being filled wake after it, parent first (as a scene wakes once it is loaded).
            bool outer = s_filling == 0;
            var mb = c as MonoBehaviour;
            if (mb != null)
            {
                EngineHost.s_behaviours.Add(mb);
                if (!outer) s_deferred.Add(mb);
            }
            // On a placeholder, each added component has its fields filled by Placeholders.Fill,
            // and a failure there is reported rather than thrown; Unity has no such step.
            if (m_placeholder)
            {
                s_filling++;
                try { Placeholders.Fill(c, this, m_phDepth); EngineHost.PlaceholderFilled?.Invoke(c); }
                catch (Exception e) { EngineHost.ReportException(e); }
                finally { s_filling--; }
            }
            // Scripts added while a placeholder is being filled are woken here, once the outermost
            // AddComponent call finishes. Unity instead runs Awake and OnEnable inside each
            // script's own AddComponent call when the object is active.
            if (outer)
            {
                var woken = s_deferred.ToArray();
                s_deferred.Clear();
                if (mb != null && lifecycle && IsLive) EngineHost.AwakeAndEnable(mb);
                foreach (var d in woken) if (!d.m_destroyed && d.m_go.IsLive) EngineHost.AwakeAndEnable(d);
            }
            return c;
        }

        internal Component GetComponentRaw(Type type)
        {
            foreach (var c in m_components) if (!c.m_destroyed && type.IsInstanceOfType(c)) return c;
            return null;
        }
        internal Component AddIfPlaceholder(Type type)
        {
            if (!m_placeholder || m_destroyed || type.IsInterface || !typeof(Component).IsAssignableFrom(type)
                || EngineHost.PlaceholderLacks != null && EngineHost.PlaceholderLacks(type)) return null;
            // A UI object (it holds a Graphic) draws through its CanvasRenderer: it has no Renderer.
            if (typeof(Renderer).IsAssignableFrom(type) && GetComponentRaw(typeof(UI.Graphic)) != null) return null;
            type = Placeholders.Concrete(type);
            if (type == null) return null;
            var c = AddComponent(type);
            c.m_asked = true;
            return c;
        }
        /// <summary>
        /// On a placeholder, a missing component is added through AddIfPlaceholder and returned,
        /// unlike Unity, which returns null.
        /// </summary>
        public Component GetComponent(Type type) => GetComponentRaw(type) ?? AddIfPlaceholder(type);
        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public Component GetComponent(string type)
        {
            foreach (var c in m_components) if (!c.m_destroyed && c.GetType().Name == type) return c;
            return null;
        }
        public Component[] GetComponents(Type type) => Collect(type, false, false, false).ToArray();
        public T[] GetComponents<T>() => Cast<T>(Collect(typeof(T), false, false, false));
        public void GetComponents<T>(List<T> results) { results.Clear(); foreach (var c in Collect(typeof(T), false, false, false)) results.Add((T)(object)c); }

        public Component GetComponentInChildren(Type type) => GetComponentInChildren(type, false);
        public Component GetComponentInChildren(Type type, bool includeInactive)
        {
            var l = Collect(type, true, includeInactive, true);
            return l.Count > 0 ? l[0] : AddIfPlaceholder(type);
        }
        public T GetComponentInChildren<T>() => (T)(object)GetComponentInChildren(typeof(T), false);
        public T GetComponentInChildren<T>(bool includeInactive) => (T)(object)GetComponentInChildren(typeof(T), includeInactive);
        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) => Collect(type, true, includeInactive, false).ToArray();
        public T[] GetComponentsInChildren<T>() => Cast<T>(Collect(typeof(T), true, false, false));
        public T[] GetComponentsInChildren<T>(bool includeInactive) => Cast<T>(Collect(typeof(T), true, includeInactive, false));
        public void GetComponentsInChildren<T>(bool includeInactive, List<T> results) { results.Clear(); foreach (var c in Collect(typeof(T), true, includeInactive, false)) results.Add((T)(object)c); }

        public Component GetComponentInParent(Type type) => GetComponentInParent(type, false);
        public Component GetComponentInParent(Type type, bool includeInactive)
        {
            for (Transform t = transform; t != null; t = t.m_parent)
            {
                if (!includeInactive && !t.m_go.activeInHierarchy) continue;
                var c = t.m_go.GetComponentRaw(type);
                if (c != null) return c;
            }
            return AddIfPlaceholder(type);
        }
        public T GetComponentInParent<T>() => (T)(object)GetComponentInParent(typeof(T), false);
        public T GetComponentInParent<T>(bool includeInactive) => (T)(object)GetComponentInParent(typeof(T), includeInactive);
        public T[] GetComponentsInParent<T>(bool includeInactive = false)
        {
            var r = new List<Component>();
            for (Transform t = transform; t != null; t = t.m_parent)
                if (includeInactive || t.m_go.activeInHierarchy)
                    foreach (var c in t.m_go.m_components) if (!c.m_destroyed && c is T) r.Add(c);
            return Cast<T>(r);
        }

        internal List<Component> Collect(Type type, bool children, bool includeInactive, bool firstOnly)
        {
            var r = new List<Component>();
            Walk(this, type, children, includeInactive, firstOnly, r);
            return r;
        }
        static void Walk(GameObject go, Type type, bool children, bool includeInactive, bool firstOnly, List<Component> r)
        {
            if (children && !includeInactive && !go.activeInHierarchy) return;
            foreach (var c in go.m_components)
                if (!c.m_destroyed && type.IsInstanceOfType(c)) { r.Add(c); if (firstOnly) return; }
            if (!children) return;
            foreach (var ch in go.transform.m_children)
            {
                if (!includeInactive && !ch.m_go.m_activeSelf) continue;
                Walk(ch.m_go, type, true, includeInactive, firstOnly, r);
                if (firstOnly && r.Count > 0) return;
            }
        }
        static T[] Cast<T>(List<Component> l)
        {
            var a = new T[l.Count];
            for (int i = 0; i < a.Length; i++) a[i] = (T)(object)l[i];
            return a;
        }

        // Messages
        public void SendMessage(string methodName) => SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
        public void SendMessage(string methodName, object value) => SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
        public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null, options);
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            if (!EngineHost.Send(this, methodName, value) && options == SendMessageOptions.RequireReceiver)
                EngineHost.Log($"SendMessage {methodName} has no receiver! ({name})");
        }
        public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            bool any = false;
            for (Transform t = transform; t != null; t = t.m_parent) any |= EngineHost.Send(t.m_go, methodName, value);
            if (!any && options == SendMessageOptions.RequireReceiver) EngineHost.Log($"SendMessageUpwards {methodName} has no receiver! ({name})");
        }
        public void SendMessageUpwards(string methodName, SendMessageOptions options) => SendMessageUpwards(methodName, null, options);
        public void BroadcastMessage(string methodName) => BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver);
        public void BroadcastMessage(string methodName, object parameter) => BroadcastMessage(methodName, parameter, SendMessageOptions.RequireReceiver);
        public void BroadcastMessage(string methodName, SendMessageOptions options) => BroadcastMessage(methodName, null, options);
        public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
        {
            bool any = Broadcast(this, methodName, parameter);
            if (!any && options == SendMessageOptions.RequireReceiver) EngineHost.Log($"BroadcastMessage {methodName} has no receiver! ({name})");
        }
        static bool Broadcast(GameObject go, string m, object p)
        {
            bool any = EngineHost.Send(go, m, p);
            var ch = go.transform.m_children.ToArray();
            foreach (var c in ch) if (c.m_go.activeInHierarchy) any |= Broadcast(c.m_go, m, p);
            return any;
        }

        // Search
        public static GameObject Find(string name)
        {
            bool rootOnly = name.StartsWith("/");
            string[] parts = name.TrimStart('/').Split('/');
            var all = EngineHost.s_objects;
            for (int k = 0; k < all.Count; k++)
            {
                var go = all[k];
                if (go.m_destroyed || !go.IsInScene || go.m_name != parts[parts.Length - 1] || !go.activeInHierarchy) continue;
                Transform t = go.transform;
                bool ok = true;
                for (int i = parts.Length - 2; i >= 0 && ok; i--) { t = t.m_parent; ok = t != null && t.m_go.m_name == parts[i]; }
                if (ok && rootOnly && t.m_parent != null) ok = false;
                if (ok) return go;
            }
            return null;
        }
        /// <summary>
        /// An unknown tag gives null here, unlike Unity, which throws for a tag that is not
        /// defined.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag)
        {
            foreach (var go in EngineHost.s_objects)
                if (!go.m_destroyed && go.IsInScene && go.activeInHierarchy && go.tag == tag) return go;
            return null;
        }
    }
}
