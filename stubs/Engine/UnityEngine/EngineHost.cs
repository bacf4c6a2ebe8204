// Host API of the engine stand-in (not Unity's): the frame loop, lifecycle messages by reflection, destruction, scene table.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineHost
    {
        /// <summary>
        /// Each Step passes this fixed amount to Time.Advance, whereas in Unity a frame's delta
        /// time follows how long the frame really took.
        /// </summary>
        public static float FrameStep = 1f / 30f;
        public static event Action OnFrame;
        public static event Action OnReset;                 // other stand-ins clear their statics here
        public static event Action<Exception> OnException;  // exceptions thrown by scripts (also in Debug.Messages); stderr when nobody listens
        public static string ResourcesRoot;
        public static string SaveFolder;
        public static int PlaceholderDepth = 3;             // how deep placeholder filling goes
        public static int PlaceholderArrayLength = 5;       // blanks in a filled array/list of scene objects or [Serializable] classes
        public static int PlaceholderAssetArrayLength = 10; // blanks in a filled array/list of assets (Sprite[], AudioClip[]...)
        public static Func<Type, bool> PlaceholderStartsInactive;   // component types whose filled scene objects start inactive (closed windows)
        public static Func<Type, bool> PlaceholderLacks;            // component types no placeholder holds (only code adds them): GetComponent gives null
        public static Action<Component> PlaceholderFilled;          // after a script on a placeholder got its fields filled (the start program's scene wiring)

        internal static readonly List<GameObject> s_objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> s_behaviours = new List<MonoBehaviour>();
        static readonly List<(Object obj, float at)> s_destroyQueue = new List<(Object, float)>();

        public static void RegisterScene(string name, Action build) => SceneRegistry.Register(name, build);

        /// <summary>
        /// No FixedUpdate is called, whereas Unity's player loop runs FixedUpdate along with
        /// physics before Update.
        /// </summary>
        public static void Step()
        {
            Time.Advance(FrameStep);
            SceneRegistry.ProcessPending();
            int n = s_behaviours.Count;
            for (int i = 0; i < n; i++)
            {
                var mb = s_behaviours[i];
                if (mb.m_started || !mb.m_enableCalled || mb.m_destroyed || !mb.m_go.IsLive) continue;
                mb.m_started = true;
                if (Call(mb, "Start") is IEnumerator e) mb.StartCoroutine(e);
            }
            n = s_behaviours.Count;
            for (int i = 0; i < n; i++)
            {
                var mb = s_behaviours[i];
                if (mb.m_started && mb.m_enableCalled && !mb.m_destroyed && LoopOf(mb).update && mb.m_go.IsLive) Call(mb, "Update");
            }
            Scheduler.RunInvokes();
            Scheduler.Run(false);
            if (OnFrame != null)
                foreach (Action a in OnFrame.GetInvocationList())
                    try { a(); } catch (Exception ex) { ReportException(ex); }
            n = s_behaviours.Count;
            for (int i = 0; i < n; i++)
            {
                var mb = s_behaviours[i];
                if (mb.m_started && mb.m_enableCalled && !mb.m_destroyed && LoopOf(mb).lateUpdate && mb.m_go.IsLive) Call(mb, "LateUpdate");
            }
            Scheduler.Run(true);
            ProcessDestroyQueue();
            s_objects.RemoveAll(o => o.m_destroyed);
            s_behaviours.RemoveAll(b => b.m_destroyed);
        }
        public static void RunFrames(int n) { for (int i = 0; i < n; i++) Step(); }
        public static bool RunUntil(Func<bool> cond, int maxFrames)
        {
            for (int i = 0; i < maxFrames; i++)
            {
                if (cond()) return true;
                Step();
            }
            return cond();
        }

        // Sends a message (e.g. OnApplicationPause, OnApplicationQuit) to every live script.
        public static void SendToAll(string method, object arg = null)
        {
            foreach (var go in s_objects.ToArray()) if (go.IsLive) Send(go, method, arg);
        }

        // A blank object as loaded from data: GameObject -> placeholder prefab, Component -> placeholder prefab holding it,
        // other Object types -> a new instance with its serialized fields filled.
        public static Object CreateBlank(Type type, string name) => Placeholders.CreateBlank(type, name, SceneRegistry.AssetHandle, 0);

        // A placeholder child of a placeholder, as a scene or prefab holds it (same scene, one level deeper).
        public static GameObject CreatePlaceholderChild(GameObject parent, string name)
        {
            var c = GameObject.CreatePlaceholder(name, parent.transform.root.gameObject.m_scene, parent.m_phDepth + 1);
            c.transform.SetParent(parent.transform, false);
            return c;
        }

        // As a new process: no objects, frames, listeners or logs of the last run (the start program's settings stay).
        public static void Reset()
        {
            OnException = null;
            OnFrame = null;
            foreach (var go in s_objects.ToArray()) if (!go.m_destroyed && go.transform.m_parent == null) DestroyNow(go);
            s_objects.Clear();
            s_behaviours.Clear();
            s_destroyQueue.Clear();
            Scheduler.Clear();
            SceneRegistry.Reset();
            Time.ResetClock();
            lock (Debug.Messages) Debug.Messages.Clear();
            lock (AndroidJavaObject.Calls) AndroidJavaObject.Calls.Clear();
            try { OnReset?.Invoke(); } catch (Exception ex) { ReportException(ex); }
        }

        internal static void ReportException(Exception e)
        {
            if (e is TargetInvocationException t && t.InnerException != null) e = t.InnerException;
            Debug.LogException(e);
            if (OnException != null) OnException(e); else Console.Error.WriteLine(e);
        }
        internal static void Log(string msg) => Debug.LogError(msg);

        // Reflection
        static readonly Dictionary<(Type, string), MethodInfo> s_msgCache = new Dictionary<(Type, string), MethodInfo>();
        static readonly Dictionary<(Type, string), MethodInfo[]> s_sendCache = new Dictionary<(Type, string), MethodInfo[]>();
        const BindingFlags AllDecl = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        static MethodInfo[] Methods(Type type, string name)
        {
            if (s_sendCache.TryGetValue((type, name), out var r)) return r;
            var l = new List<MethodInfo>();
            for (var t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (var m in t.GetMethods(AllDecl))
                    if (m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition && !l.Exists(x => x.GetBaseDefinition() == m.GetBaseDefinition())) l.Add(m);
            return s_sendCache[(type, name)] = l.ToArray();
        }
        static MethodInfo Message(Type type, string name)
        {
            if (s_msgCache.TryGetValue((type, name), out var r)) return r;
            foreach (var m in Methods(type, name)) if (m.GetParameters().Length == 0) { r = m; break; }
            return s_msgCache[(type, name)] = r;
        }
        sealed class Loop { public bool update, lateUpdate; }
        static readonly Dictionary<Type, Loop> s_loop = new Dictionary<Type, Loop>();
        static Loop LoopOf(MonoBehaviour mb)
        {
            var t = mb.GetType();
            if (!s_loop.TryGetValue(t, out var l)) s_loop[t] = l = new Loop { update = Message(t, "Update") != null, lateUpdate = Message(t, "LateUpdate") != null };
            return l;
        }
        internal static object Call(MonoBehaviour mb, string name)
        {
            var m = Message(mb.GetType(), name);
            if (m == null) return null;
            try { return m.Invoke(mb, null); }
            catch (Exception e) { ReportException(e); return null; }
        }
        internal static object CallMethod(Component c, string name, object arg, out bool found)
        {
            MethodInfo one = null, zero = null;
            foreach (var m in Methods(c.GetType(), name))
            {
                var ps = m.GetParameters();
                if (ps.Length == 0) zero ??= m;
                else if (one == null && (arg == null || ps[0].ParameterType.IsInstanceOfType(arg))) one = m;
            }
            MethodInfo pick = arg == null ? zero ?? one : one ?? zero;
            found = pick != null;
            if (pick == null) return null;
            object[] args = null;
            if (pick.GetParameters().Length == 1)
            {
                var pt = pick.GetParameters()[0].ParameterType;
                args = new[] { arg ?? (pt.IsValueType ? Activator.CreateInstance(pt) : null) };
            }
            try { return pick.Invoke(c, args); }
            catch (Exception e) { ReportException(e); return null; }
        }
        internal static bool Send(GameObject go, string name, object arg)
        {
            bool any = false;
            foreach (var c in go.m_components.ToArray())
            {
                if (c is not MonoBehaviour mb || mb.m_destroyed) continue;
                var r = CallMethod(mb, name, arg, out bool found);
                any |= found;
                if (r is IEnumerator e) mb.StartCoroutine(e);
            }
            return any;
        }

        static readonly Dictionary<Type, Type[]> s_required = new Dictionary<Type, Type[]>();
        internal static Type[] RequiredComponents(Type type)
        {
            if (s_required.TryGetValue(type, out var r)) return r;
            var l = new List<Type>();
            foreach (var a in type.GetCustomAttributes(true))
            {
                var at = a.GetType();
                if (at.Name != "RequireComponent" && at.Name != "RequireComponentAttribute") continue;
                foreach (var f in at.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    if (f.FieldType == typeof(Type) && f.GetValue(a) is Type t && !l.Contains(t)) l.Add(t);
                foreach (var p in at.GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    if (p.PropertyType == typeof(Type) && p.GetIndexParameters().Length == 0 && p.GetValue(a) is Type t && !l.Contains(t)) l.Add(t);
            }
            return s_required[type] = l.ToArray();
        }

        // Lifecycle
        internal static void AwakeAndEnable(MonoBehaviour mb)
        {
            if (!mb.m_awoken)
            {
                mb.m_awoken = true;
                Call(mb, "Awake");
            }
            if (mb.m_enabled && !mb.m_enableCalled && !mb.m_destroyed && mb.m_go.IsLive)
            {
                mb.m_enableCalled = true;
                Call(mb, "OnEnable");
            }
        }
        internal static void Disable(MonoBehaviour mb)
        {
            if (!mb.m_enableCalled) return;
            mb.m_enableCalled = false;
            Call(mb, "OnDisable");
        }
        internal static void LiveChanged(GameObject go, bool was)
        {
            bool now = go.IsLive;
            if (was == now) return;
            if (now) Activate(go); else Deactivate(go, true);
        }
        static void Activate(GameObject go)
        {
            if (!go.IsLive) return;
            foreach (var c in go.m_components.ToArray())
                if (c is MonoBehaviour mb && !mb.m_destroyed && go.IsLive) AwakeAndEnable(mb);
            foreach (var ch in go.transform.m_children.ToArray()) Activate(ch.m_go);
        }
        static void Deactivate(GameObject go, bool top)
        {
            if (!top && !go.m_activeSelf) return;
            foreach (var c in go.m_components.ToArray())
                if (c is MonoBehaviour mb) { Disable(mb); Scheduler.Stop(mb, x => true); }
            foreach (var ch in go.transform.m_children.ToArray()) Deactivate(ch.m_go, false);
        }

        // Destruction
        internal static void QueueDestroy(Object obj, float at) => s_destroyQueue.Add((obj, at));
        static void ProcessDestroyQueue()
        {
            if (s_destroyQueue.Count == 0) return;
            float now = Time.time + 1e-4f;
            var due = s_destroyQueue.FindAll(d => d.at <= now);
            s_destroyQueue.RemoveAll(d => d.at <= now);
            foreach (var d in due) DestroyNow(d.obj);
        }
        internal static void DestroyNow(Object obj)
        {
            if (!Object.Alive(obj)) return;
            switch (obj)
            {
                case GameObject go:
                    var p = go.transform.m_parent;
                    DestroyTree(go);
                    p?.m_children.Remove(go.transform);
                    break;
                case Transform _:
                    Log("Destroying the transform component is not permitted.");
                    break;
                case Component c:
                    if (c is MonoBehaviour mb) DestroyBehaviour(mb);
                    c.m_go.m_components.Remove(c);
                    c.m_destroyed = true;
                    break;
                default:
                    obj.m_destroyed = true;
                    break;
            }
        }
        static void DestroyTree(GameObject go)
        {
            if (go.m_destroyed) return;
            foreach (var c in go.m_components.ToArray())
                if (c is MonoBehaviour mb) DestroyBehaviour(mb);
            foreach (var ch in go.transform.m_children.ToArray()) DestroyTree(ch.m_go);
            foreach (var c in go.m_components) c.m_destroyed = true;
            go.m_destroyed = true;
        }
        static void DestroyBehaviour(MonoBehaviour mb)
        {
            if (mb.m_destroyed) return;
            Disable(mb);
            Scheduler.Stop(mb, x => true);
            Scheduler.CancelInvoke(mb, null);
            if (mb.m_awoken) Call(mb, "OnDestroy");
            mb.m_destroyed = true;
        }
    }
}
