// Stand-in for Unity's coroutine types (engine host, not rebuilt): Coroutine, yield instructions, AsyncOperation, and their scheduler.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    /// <summary>
    /// The scheduler has no case for this, so it falls to the default and resumes on the next frame
    /// like yield null; Unity resumes after the next fixed update.
    /// </summary>
    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public virtual void Reset() { }
    }
    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> m_Predicate;
        public WaitUntil(Func<bool> predicate) { m_Predicate = predicate; }
        public override bool keepWaiting => !m_Predicate();
    }
    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> m_Predicate;
        public WaitWhile(Func<bool> predicate) { m_Predicate = predicate; }
        public override bool keepWaiting => m_Predicate();
    }
    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        float m_Until = -1f;
        public float waitTime { get; set; }
        public WaitForSecondsRealtime(float time) { waitTime = time; }
        public override bool keepWaiting
        {
            get
            {
                if (m_Until < 0f) m_Until = Time.realtimeSinceStartup + waitTime;
                bool r = Time.realtimeSinceStartup < m_Until;
                if (!r) m_Until = -1f;
                return r;
            }
        }
    }

    public class AsyncOperation : YieldInstruction
    {
        internal bool m_isDone;
        internal float m_progress;
        public virtual bool isDone => m_isDone;
        public virtual float progress => m_progress;
        public int priority { get; set; }
        /// <summary>
        /// Nothing here reads this flag, whereas a Unity scene load held by false stops at progress
        /// 0.9 and does not finish.
        /// </summary>
        public bool allowSceneActivation { get; set; } = true;
        internal void Complete()
        {
            m_isDone = true;
            m_progress = 1f;
        }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour m_owner;
        internal IEnumerator m_root;
        internal string m_method;
        internal readonly Stack<IEnumerator> m_stack = new Stack<IEnumerator>();
        internal bool m_done;
        internal int m_kind;               // 0 ready, 1 next frame, 2 seconds, 3 end of frame, 4 async op, 5 other coroutine
        internal int m_frame;
        internal float m_until;
        internal AsyncOperation m_op;
        internal List<Coroutine> m_waiters;
    }

    internal static class Scheduler
    {
        internal static List<Coroutine> s_running = new List<Coroutine>();
        internal static bool s_inEndOfFrame;
        class Inv { public MonoBehaviour mb; public string name; public float at, rate; }
        static List<Inv> s_invokes = new List<Inv>();

        internal static Coroutine Start(MonoBehaviour mb, IEnumerator e, string method)
        {
            if (e == null) return null;
            if (!Object.Alive(mb) || !mb.m_go.IsLive)
            {
                EngineHost.Log($"Coroutine couldn't be started because the the game object '{mb?.name}' is inactive!");
                return null;
            }
            var c = new Coroutine { m_owner = mb, m_root = e, m_method = method };
            c.m_stack.Push(e);
            s_running.Add(c);
            Advance(c);
            return c;
        }

        static void Advance(Coroutine c)
        {
            while (!c.m_done)
            {
                if (c.m_owner.m_destroyed) { Finish(c); return; }
                var top = c.m_stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception ex) { EngineHost.ReportException(ex); Finish(c); return; }
                if (c.m_done) return;
                if (!moved)
                {
                    c.m_stack.Pop();
                    if (c.m_stack.Count == 0) { Finish(c); return; }
                    continue;
                }
                switch (top.Current)
                {
                    case WaitForSeconds w: c.m_kind = 2; c.m_until = Time.time + w.m_Seconds; c.m_frame = Time.frameCount + 1; return;
                    case WaitForEndOfFrame _: c.m_kind = 3; c.m_frame = s_inEndOfFrame ? Time.frameCount + 1 : Time.frameCount; return;
                    case Coroutine sub:
                        if (sub.m_done) continue;
                        c.m_kind = 5;
                        (sub.m_waiters ??= new List<Coroutine>()).Add(c);
                        return;
                    case AsyncOperation op:
                        if (op.isDone) continue;
                        c.m_kind = 4; c.m_op = op; return;
                    case IEnumerator ie: c.m_stack.Push(ie); continue;
                    default: c.m_kind = 1; c.m_frame = Time.frameCount + 1; return;
                }
            }
        }

        static void Finish(Coroutine c)
        {
            if (c.m_done) return;
            c.m_done = true;
            c.m_stack.Clear();
            c.m_op = null;
            var w = c.m_waiters;
            c.m_waiters = null;
            if (w == null) return;
            foreach (var p in w)
                if (!p.m_done && p.m_kind == 5) { p.m_kind = 0; Advance(p); }
        }

        internal static void Run(bool endOfFrame)
        {
            s_inEndOfFrame = endOfFrame;
            int n = s_running.Count;
            for (int i = 0; i < n; i++)
            {
                var c = s_running[i];
                if (c.m_done) continue;
                bool ready = c.m_kind switch
                {
                    1 => !endOfFrame && Time.frameCount >= c.m_frame,
                    2 => !endOfFrame && Time.frameCount >= c.m_frame && Time.time >= c.m_until - 1e-4f,
                    3 => endOfFrame && Time.frameCount >= c.m_frame,
                    4 => !endOfFrame && c.m_op.isDone,
                    _ => false,
                };
                if (!ready) continue;
                c.m_kind = 0;
                c.m_op = null;
                Advance(c);
            }
            s_inEndOfFrame = false;
            s_running.RemoveAll(c => c.m_done);
        }

        internal static void Stop(MonoBehaviour mb, Predicate<Coroutine> match)
        {
            foreach (var c in s_running.ToArray())
                if (c.m_owner == (object)mb && !c.m_done && match(c)) Finish(c);
        }

        internal static void AddInvoke(MonoBehaviour mb, string name, float time, float rate) =>
            s_invokes.Add(new Inv { mb = mb, name = name, at = Time.time + time, rate = rate });
        internal static void CancelInvoke(MonoBehaviour mb, string name) =>
            s_invokes.RemoveAll(i => i.mb == (object)mb && (name == null || i.name == name));
        internal static bool IsInvoking(MonoBehaviour mb, string name) =>
            s_invokes.Exists(i => i.mb == (object)mb && (name == null || i.name == name));
        internal static void RunInvokes()
        {
            foreach (var i in s_invokes.ToArray())
            {
                if (i.mb.m_destroyed) { s_invokes.Remove(i); continue; }
                if (Time.time < i.at - 1e-4f || !i.mb.m_go.IsLive || !s_invokes.Contains(i)) continue;
                if (i.rate > 0f) i.at += i.rate; else s_invokes.Remove(i);
                EngineHost.CallMethod(i.mb, i.name, null, out _);
            }
        }
        internal static void Clear() { s_running.Clear(); s_invokes.Clear(); }
    }
}
