// Stand-in for DOTween's tween settings and control methods (DG.Tweening; plug-in, not rebuilt).
namespace DG.Tweening
{
    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { if (t != null) t.easeType = ease == Ease.Unset ? Ease.OutQuad : ease; return t; }
        public static T SetEase<T>(this T t, Ease ease, float overshoot) where T : Tween { if (t != null) t.overshoot = overshoot; return t.SetEase(ease); }
        public static T SetDelay<T>(this T t, float delay) where T : Tween { if (t != null && !t.started) t.delay = delay; return t; }
        /// <summary>
        /// As in DOTween, a count of 0 becomes 1, but a count below -1 is kept as given here, where
        /// DOTween turns it into -1 (infinite loops).
        /// </summary>
        public static T SetLoops<T>(this T t, int loops) where T : Tween { if (t != null && !t.started) t.loops = loops == 0 ? 1 : loops; return t; }
        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween { if (t != null) t.loopType = loopType; return t.SetLoops(loops); }
        public static T SetRelative<T>(this T t) where T : Tween { if (t != null && !t.started) t.isRelative = true; return t; }
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween { if (t != null) t.ignoreTimeScale = isIndependentUpdate; return t; }
        public static T SetId<T>(this T t, object id) where T : Tween { if (t != null) t.id = id; return t; }
        public static T OnStart<T>(this T t, TweenCallback action) where T : Tween { if (t != null) t.onStart = action; return t; }
        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween { if (t != null) t.onUpdate = action; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { if (t != null) t.onComplete = action; return t; }
        public static T OnKill<T>(this T t, TweenCallback action) where T : Tween { if (t != null) t.onKill = action; return t; }
        public static T OnStepComplete<T>(this T t, TweenCallback action) where T : Tween { if (t != null) t.onStepComplete = action; return t; }

        public static Tweener From(this Tweener t) { t?.MakeFrom(); return t; }

        public static Sequence Append(this Sequence s, Tween t) { s.Insert(s.duration, t); return s; }
        public static Sequence Join(this Sequence s, Tween t) { s.Insert(s.lastInsert, t); return s; }
        public static Sequence Insert(this Sequence s, float atPosition, Tween t) { s.Insert(atPosition, t); return s; }
        public static Sequence AppendInterval(this Sequence s, float interval) { s.duration += interval; return s; }
        public static Sequence PrependInterval(this Sequence s, float interval) { s.Prepend(interval); return s; }
        public static Sequence AppendCallback(this Sequence s, TweenCallback callback) { s.Insert(s.duration, new CallbackTween(callback)); return s; }
    }

    public static class TweenExtensions
    {
        public static void Kill(this Tween t, bool complete = false) => t?.Kill(complete);
        public static void Complete(this Tween t) => t?.Complete(false);
        public static void Complete(this Tween t, bool withCallbacks) => t?.Complete(withCallbacks);
        public static void Pause(this Tween t) { if (t != null) t.isPlaying = false; }
        public static void Play(this Tween t) { if (t != null && !t.killed) t.isPlaying = true; }
        /// <summary>
        /// Unlike DOTween's Restart, this takes no includeDelay or changeDelayTo argument: it
        /// rewinds and plays, and a killed tween is left as it is.
        /// </summary>
        public static void Restart(this Tween t)
        {
            if (t == null || t.killed) return;
            t.Rewind();
            t.isPlaying = true;
        }
        public static bool IsPlaying(this Tween t) => t != null && !t.killed && t.isPlaying && !t.isComplete;
        public static bool IsComplete(this Tween t) => t != null && t.isComplete;
        public static UnityEngine.CustomYieldInstruction WaitForCompletion(this Tween t) => new WaitForCompletionInstruction(t);
    }
}
