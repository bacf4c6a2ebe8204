// Stand-in for DOTween's core (DG.Tweening; plug-in, not rebuilt): tweens that run over the engine's frames and set the value they tween.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);
}

namespace DG.Tweening
{
    using DG.Tweening.Core;

    public delegate void TweenCallback();

    /// <summary>
    /// Only part of DOTween's Ease set exists here (InOutQuad, for one, is missing); any value with
    /// no case in EaseMath.Evaluate, such as Unset, gets the OutQuad curve.
    /// </summary>
    public enum Ease { Unset, Linear, InSine, InOutSine, InQuad, OutQuad, InCubic, OutCubic, InQuint, OutQuint, OutExpo, OutCirc, InOutCirc, InBack, OutBack, OutElastic, OutBounce }
    public enum LoopType { Restart, Yoyo }
    public enum RotateMode { Fast, LocalAxisAdd }
    public enum PathType { Linear, CatmullRom }

    public abstract class Tween
    {
        internal object target, id;
        internal float duration, delay, elapsedDelay, position, overshoot = 1.70158f;
        internal int loops = 1, completedLoops, lastLoop;
        internal LoopType loopType;
        internal Ease easeType = Ease.OutQuad;
        internal bool isPlaying = true, started, isComplete, killed, isRelative, ignoreTimeScale;
        internal Sequence parent;
        internal float seqPosition;
        internal TweenCallback onStart, onUpdate, onComplete, onKill, onStepComplete;

        internal float FullDuration => loops < 0 ? float.PositiveInfinity : duration * loops;
        internal float Elapsed => completedLoops * duration + position;

        internal virtual void Startup() { }
        internal abstract void Apply(float pos, int loopIdx);

        internal bool TargetGone => target is UnityEngine.Object o && o == null;

        internal float Progress(float pos, int loopIdx)
        {
            float p = duration > 0 ? Math.Clamp(pos / duration, 0f, 1f) : 1f;
            if (loopType == LoopType.Yoyo && (loopIdx & 1) == 1) p = 1f - p;
            return EaseMath.Evaluate(easeType, p, overshoot);
        }

        internal void Update(float dt)
        {
            if (killed || isComplete || !isPlaying) return;
            if (elapsedDelay < delay)
            {
                elapsedDelay += dt;
                if (elapsedDelay < delay) return;
                dt = elapsedDelay - delay;
                elapsedDelay = delay;
            }
            Goto(Elapsed + dt, true);
        }

        // Moves to t seconds after the delay (all loops counted); fires callbacks like DOTween's update does.
        internal void Goto(float t, bool withUpdate)
        {
            if (killed) return;
            if (TargetGone) { KillSilently(); return; }
            if (!started)
            {
                started = true;
                if (!Safe(Startup)) return;
                Fire(onStart);
                if (killed) return;
            }
            float total = FullDuration;
            bool done = t >= total;
            if (done) t = total;
            int loopIdx;
            float pos;
            if (duration <= 0) { loopIdx = done ? Math.Max(loops, 1) - 1 : 0; pos = 0; }
            else
            {
                loopIdx = (int)(t / duration);
                pos = t - loopIdx * duration;
                if (done && loopIdx > 0) { loopIdx--; pos = duration; }
            }
            if (loopIdx < completedLoops) completedLoops = loopIdx;
            while (completedLoops < loopIdx)
            {
                completedLoops++;
                if (withUpdate) Fire(onStepComplete);
                if (killed) return;
            }
            position = pos;
            if (!Safe(() => Apply(pos, loopIdx))) return;
            if (withUpdate) Fire(onUpdate);
            if (done && !killed && !isComplete)
            {
                isComplete = true;
                if (withUpdate) Fire(onStepComplete);
                Fire(onComplete);
                if (parent == null) Kill(false);
            }
        }

        bool Safe(Action a)
        {
            try { a(); return true; }
            catch (Exception e) { Debug.LogWarning("DOTween: tween killed, its getter or setter threw: " + e.Message); KillSilently(); return false; }
        }

        internal static void Fire(TweenCallback cb)
        {
            if (cb == null) return;
            try { cb(); }
            catch (Exception e) { EngineHost.ReportException(e); }
        }

        internal void KillSilently()
        {
            onComplete = onKill = onUpdate = onStepComplete = null;
            Kill(false);
        }

        internal void Complete(bool withCallbacks)
        {
            if (killed || isComplete || loops < 0) return;
            elapsedDelay = delay;
            Goto(FullDuration, withCallbacks);
        }

        internal virtual void Kill(bool complete)
        {
            if (killed) return;
            if (complete) Complete(false);
            if (killed) return;
            killed = true;
            isPlaying = false;
            DOTween.tweens.Remove(this);
            Fire(onKill);
        }

        internal void Rewind()
        {
            if (started) Safe(() => Apply(0, 0));
            position = 0; completedLoops = 0; lastLoop = 0; elapsedDelay = 0; isComplete = false;
        }
    }

    public abstract class Tweener : Tween
    {
        public abstract Tweener ChangeStartValue(object newStartValue, float newDuration = -1);
        internal abstract void MakeFrom();
    }

    internal sealed class TweenerCore<T> : Tweener
    {
        readonly DOGetter<T> getter;
        readonly DOSetter<T> setter;
        readonly Func<T, T, float, T> lerp;
        T start, end;
        bool startSet;

        internal TweenerCore(object target, DOGetter<T> getter, DOSetter<T> setter, T end, float duration, Func<T, T, float, T> lerp = null)
        {
            this.target = target; this.getter = getter; this.setter = setter; this.end = end; this.duration = duration;
            this.lerp = lerp ?? ((a, b, p) => (T)TweenMath.Lerp(a, b, p));
            DOTween.Add(this);
        }

        internal override void Startup()
        {
            if (!startSet) start = getter();
            startSet = true;
            if (isRelative) end = (T)TweenMath.Add(start, end);
        }

        internal override void Apply(float pos, int loopIdx) => setter(lerp(start, end, Progress(pos, loopIdx)));

        /// <summary>
        /// This only replaces the start value and, when newDuration is positive, the duration;
        /// DOTween's ChangeStartValue also rewinds the tween, which this stub does not.
        /// </summary>
        public override Tweener ChangeStartValue(object newStartValue, float newDuration = -1)
        {
            start = (T)TweenMath.Convert(newStartValue, typeof(T));
            startSet = true;
            if (newDuration > 0) duration = newDuration;
            return this;
        }

        internal override void MakeFrom()
        {
            if (TargetGone) return;
            T cur = getter();
            start = isRelative ? (T)TweenMath.Add(cur, end) : end;
            end = cur;
            startSet = true;
            isRelative = false;
            setter(start);
        }
    }

    internal sealed class CallbackTween : Tween
    {
        internal CallbackTween(TweenCallback cb) { onComplete = cb; }
        internal override void Apply(float pos, int loopIdx) { }
    }

    public sealed class Sequence : Tween
    {
        internal readonly List<Tween> children = new List<Tween>();
        internal float lastInsert;

        internal Sequence() { DOTween.Add(this); }

        internal void Insert(float at, Tween t)
        {
            if (t == null) return;
            DOTween.tweens.Remove(t);
            at += t.delay;
            t.delay = t.elapsedDelay = 0;
            if (t.loops < 0) t.loops = 1;
            t.parent = this;
            t.seqPosition = at;
            lastInsert = at;
            children.Add(t);
            duration = Math.Max(duration, at + t.FullDuration);
        }

        internal void Prepend(float interval)
        {
            foreach (var c in children) c.seqPosition += interval;
            duration += interval;
        }

        internal override void Apply(float pos, int loopIdx)
        {
            if (loopIdx > lastLoop && loopType == LoopType.Restart)
            {
                Drive(duration);
                for (int i = children.Count - 1; i >= 0; i--) children[i].Rewind();
            }
            lastLoop = loopIdx;
            Drive(loopType == LoopType.Yoyo && (loopIdx & 1) == 1 ? duration - pos : pos);
        }

        void Drive(float tl)
        {
            foreach (var c in children.ToArray())
            {
                if (killed) return;
                if (c.killed) continue;
                float lt = tl - c.seqPosition;
                if (lt < 0 && !c.started) continue;
                float full = c.FullDuration;
                lt = Math.Clamp(lt, 0f, full);
                if (c.isComplete)
                {
                    if (lt >= full) continue;
                    c.isComplete = false;
                }
                c.Goto(lt, true);
            }
        }

        internal override void Kill(bool complete)
        {
            if (killed) return;
            base.Kill(complete);
            foreach (var c in children) c.Kill(false);
        }
    }

    public sealed class WaitForCompletionInstruction : CustomYieldInstruction
    {
        readonly Tween t;
        internal WaitForCompletionInstruction(Tween t) { this.t = t; }
        public override bool keepWaiting => t != null && !t.killed && !t.isComplete;
    }

    public static class DOTween
    {
        internal static readonly List<Tween> tweens = new List<Tween>();

        static DOTween() { EngineHost.OnReset += () => tweens.Clear(); }

        internal static void Add(Tween t)
        {
            tweens.Add(t);
            EngineHost.OnFrame -= Tick;
            EngineHost.OnFrame += Tick;
        }

        static void Tick()
        {
            float dt = Time.deltaTime, udt = EngineHost.FrameStep;
            foreach (var t in tweens.ToArray())
                if (t.parent == null) t.Update(t.ignoreTimeScale ? udt : dt);
        }

        public static Sequence Sequence() => new Sequence();

        /// <summary>
        /// Only float, Vector2 and Vector3 overloads of To exist here, while DOTween also offers
        /// others such as int, Color and Quaternion.
        /// </summary>
        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration) => new TweenerCore<float>(null, getter, setter, endValue, duration);
        public static Tweener To(DOGetter<Vector2> getter, DOSetter<Vector2> setter, Vector2 endValue, float duration) => new TweenerCore<Vector2>(null, getter, setter, endValue, duration);
        public static Tweener To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration) => new TweenerCore<Vector3>(null, getter, setter, endValue, duration);

        public static Tweener ToAlpha(DOGetter<Color> getter, DOSetter<Color> setter, float endValue, float duration) =>
            new TweenerCore<float>(null, () => getter().a, a => { var c = getter(); c.a = a; setter(c); }, endValue, duration);

        public static int Kill(object targetOrId, bool complete = false)
        {
            int n = 0;
            foreach (var t in tweens.ToArray())
                if (Equals(t.target, targetOrId) || Equals(t.id, targetOrId)) { t.Kill(complete); n++; }
            return n;
        }

        public static int KillAll(bool complete = false)
        {
            var all = tweens.ToArray();
            foreach (var t in all) t.Kill(complete);
            return all.Length;
        }

        /// <summary>
        /// Only playing tweens count here; DOTween's IsTweening, when alsoCheckIfIsPlaying is left
        /// false, also counts paused ones.
        /// </summary>
        public static bool IsTweening(object targetOrId) =>
            tweens.Exists(t => (Equals(t.target, targetOrId) || Equals(t.id, targetOrId)) && t.isPlaying && !t.isComplete);
    }

    internal static class TweenMath
    {
        internal static object Lerp(object a, object b, float p)
        {
            switch (a)
            {
                case float f: return f + ((float)b - f) * p;
                case Vector2 v: { var w = (Vector2)b; return new Vector2(v.x + (w.x - v.x) * p, v.y + (w.y - v.y) * p); }
                case Vector3 v: { var w = (Vector3)b; return new Vector3(v.x + (w.x - v.x) * p, v.y + (w.y - v.y) * p, v.z + (w.z - v.z) * p); }
                case Color c: { var d = (Color)b; return new Color(c.r + (d.r - c.r) * p, c.g + (d.g - c.g) * p, c.b + (d.b - c.b) * p, c.a + (d.a - c.a) * p); }
            }
            // Types other than float, Vector2, Vector3 and Color are not interpolated in this
            // stub: they keep the start value until progress reaches 1, then jump to the end
            // value, whereas DOTween interpolates further types such as Quaternion and Rect.
            return p >= 1 ? b : a;
        }

        internal static object Add(object a, object b)
        {
            switch (a)
            {
                case float f: return f + (float)b;
                case Vector2 v: { var w = (Vector2)b; return new Vector2(v.x + w.x, v.y + w.y); }
                case Vector3 v: { var w = (Vector3)b; return new Vector3(v.x + w.x, v.y + w.y, v.z + w.z); }
                case Color c: { var d = (Color)b; return new Color(c.r + d.r, c.g + d.g, c.b + d.b, c.a + d.a); }
            }
            return b;
        }

        internal static object Convert(object v, Type to)
        {
            if (v != null && to.IsInstanceOfType(v)) return v;
            if (to == typeof(Vector2) && v is Vector3 v3) return new Vector2(v3.x, v3.y);
            if (to == typeof(Vector3) && v is Vector2 v2) return new Vector3(v2.x, v2.y, 0);
            return System.Convert.ChangeType(v, to);
        }
    }

    internal static class EaseMath
    {
        internal static float Evaluate(Ease e, float t, float s)
        {
            const float PI = MathF.PI;
            switch (e)
            {
                case Ease.Linear: return t;
                case Ease.InSine: return 1 - MathF.Cos(t * PI / 2);
                case Ease.InOutSine: return -(MathF.Cos(PI * t) - 1) / 2;
                case Ease.InQuad: return t * t;
                case Ease.InCubic: return t * t * t;
                case Ease.OutCubic: return 1 - MathF.Pow(1 - t, 3);
                case Ease.InQuint: return t * t * t * t * t;
                case Ease.OutQuint: return 1 - MathF.Pow(1 - t, 5);
                case Ease.OutExpo: return t >= 1 ? 1 : 1 - MathF.Pow(2, -10 * t);
                case Ease.OutCirc: return MathF.Sqrt(1 - MathF.Pow(t - 1, 2));
                case Ease.InOutCirc: return t < 0.5f ? (1 - MathF.Sqrt(1 - 4 * t * t)) / 2 : (MathF.Sqrt(1 - MathF.Pow(-2 * t + 2, 2)) + 1) / 2;
                case Ease.InBack: return (s + 1) * t * t * t - s * t * t;
                case Ease.OutBack: { float u = t - 1; return 1 + (s + 1) * u * u * u + s * u * u; }
                case Ease.OutElastic: return t <= 0 ? 0 : t >= 1 ? 1 : MathF.Pow(2, -10 * t) * MathF.Sin((t * 10 - 0.75f) * (2 * PI / 3)) + 1;
                case Ease.OutBounce:
                    if (t < 1 / 2.75f) return 7.5625f * t * t;
                    if (t < 2 / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + 0.75f; }
                    if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return 7.5625f * t * t + 0.9375f; }
                    t -= 2.625f / 2.75f; return 7.5625f * t * t + 0.984375f;
                default: return 1 - (1 - t) * (1 - t);
            }
        }
    }
}
