// Engine stand-in internals (not Unity's): the scene table registered by the start program, loaded scenes, pending loads.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    internal static class SceneRegistry
    {
        internal const int AssetHandle = -1, DontDestroyHandle = 1;
        internal class Entry { public string name; public Action build; }
        internal class Loaded { public int handle; public string name; public int buildIndex; public bool loaded; }
        internal class Op { public AsyncOperation op; public Loaded scene; public Entry entry; public LoadSceneMode mode; public bool unload; }

        static readonly List<Entry> s_table = new List<Entry>();
        internal static readonly List<Loaded> s_scenes = new List<Loaded>();
        static readonly List<Op> s_ops = new List<Op>();
        static int s_next = 2, s_active, s_building, s_pendingActive;

        static SceneRegistry() => Reset();

        internal static bool HasPending => s_ops.Count > 0;
        internal static int TargetHandle => s_building != 0 ? s_building : s_active;
        internal static int ActiveHandle => s_active;

        internal static void Register(string name, Action build)
        {
            var e = s_table.Find(x => x.name == name);
            if (e != null) e.build = build; else s_table.Add(new Entry { name = name, build = build });
        }
        internal static void Reset()
        {
            s_scenes.Clear();
            s_ops.Clear();
            s_building = s_pendingActive = 0;
            s_scenes.Add(new Loaded { handle = DontDestroyHandle, name = "DontDestroyOnLoad", buildIndex = -1, loaded = true });
            var first = new Loaded { handle = s_next++, name = "Untitled", buildIndex = -1, loaded = true };
            s_scenes.Add(first);
            s_active = first.handle;
        }

        internal static Loaded Get(int handle) => s_scenes.Find(s => s.handle == handle);
        internal static Loaded GetByName(string name) => s_scenes.Find(s => s.handle != DontDestroyHandle && s.name == name);
        internal static List<Loaded> UserScenes => s_scenes.FindAll(s => s.handle != DontDestroyHandle);
        internal static int BuildIndexOf(string name) => s_table.FindIndex(e => e.name == name);
        internal static string NameOf(int buildIndex) => buildIndex >= 0 && buildIndex < s_table.Count ? s_table[buildIndex].name : null;

        internal static AsyncOperation Request(string name, LoadSceneMode mode)
        {
            int idx = BuildIndexOf(name);
            if (idx < 0)
            {
                EngineHost.Log($"Scene '{name}' couldn't be loaded because it has not been added to the scene table (EngineHost.RegisterScene).");
                return null;
            }
            var sc = new Loaded { handle = s_next++, name = name, buildIndex = idx, loaded = false };
            s_scenes.Add(sc);
            var o = new Op { op = new AsyncOperation(), scene = sc, entry = s_table[idx], mode = mode };
            s_ops.Add(o);
            return o.op;
        }
        internal static AsyncOperation RequestUnload(Loaded sc)
        {
            if (sc == null || sc.handle == DontDestroyHandle) return null;
            var o = new Op { op = new AsyncOperation(), scene = sc, unload = true };
            s_ops.Add(o);
            return o.op;
        }
        internal static bool SetActive(Loaded sc)
        {
            if (sc == null || sc.handle == DontDestroyHandle) return false;
            if (!sc.loaded) { s_pendingActive = sc.handle; return false; }
            s_active = sc.handle;
            return true;
        }

        // Runs at the start of each frame: finishes queued loads in order (a load held by allowSceneActivation=false holds the rest).
        internal static void ProcessPending()
        {
            var ops = s_ops.ToArray();      // loads asked for while these run wait for the next frame
            foreach (var o in ops)
            {
                if (!s_ops.Contains(o)) continue;
                if (o.unload)
                {
                    s_ops.Remove(o);
                    UnloadNow(o.scene);
                    o.op.Complete();
                    continue;
                }
                // A queued load jumps straight to 0.9 and, when activation is allowed, is built
                // and completed within this same call, so it finishes on the frame after the
                // request, unlike Unity, where progress climbs over as many frames as the
                // background load takes.
                if (o.op.m_progress < 0.9f) o.op.m_progress = 0.9f;
                if (!o.op.allowSceneActivation) break;
                s_ops.Remove(o);
                LoadNow(o);
                o.op.Complete();
            }
        }

        static void LoadNow(Op o)
        {
            if (o.mode == LoadSceneMode.Single)
                foreach (var sc in UserScenes.ToArray())
                    if (sc != o.scene && sc.loaded) UnloadNow(sc);
            o.scene.loaded = true;
            if (o.mode == LoadSceneMode.Single || s_pendingActive == o.scene.handle || Get(s_active) == null)
            {
                s_active = o.scene.handle;
                s_pendingActive = 0;
            }
            int prev = s_building;
            s_building = o.scene.handle;
            try { o.entry.build?.Invoke(); }
            catch (Exception e) { EngineHost.ReportException(e); }
            finally { s_building = prev; }
            SceneManager.RaiseLoaded(new Scene(o.scene.handle), o.mode);
        }

        static void UnloadNow(Loaded sc)
        {
            if (!s_scenes.Contains(sc)) return;
            foreach (var go in EngineHost.s_objects.ToArray())
                if (!go.m_destroyed && go.transform.m_parent == null && go.m_scene == sc.handle) EngineHost.DestroyNow(go);
            s_scenes.Remove(sc);
            foreach (var x in s_ops.FindAll(x => x.unload && x.scene == sc)) { s_ops.Remove(x); x.op.Complete(); }
            if (s_active == sc.handle)
            {
                var rest = UserScenes.FindAll(s => s.loaded);
                s_active = rest.Count > 0 ? rest[0].handle : 0;
            }
        }
    }
}
