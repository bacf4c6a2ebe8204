// Stand-in for DOTween's DO* shortcut methods (DG.Tweening and its UI/Sprite modules; plug-in, not rebuilt).
using System;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        static Tweener V3(object target, Func<Vector3> get, Action<Vector3> set, Vector3 end, float d, Func<Vector3, Vector3, float, Vector3> lerp = null) =>
            new TweenerCore<Vector3>(target, () => get(), v => set(v), end, d, lerp);
        static Tweener V2(object target, Func<Vector2> get, Action<Vector2> set, Vector2 end, float d, Func<Vector2, Vector2, float, Vector2> lerp = null) =>
            new TweenerCore<Vector2>(target, () => get(), v => set(v), end, d, lerp);
        static Tweener F(object target, Func<float> get, Action<float> set, float end, float d) =>
            new TweenerCore<float>(target, () => get(), v => set(v), end, d);
        static Tweener C(object target, Func<Color> get, Action<Color> set, Color end, float d) =>
            new TweenerCore<Color>(target, () => get(), v => set(v), end, d);
        static Tweener Alpha(object target, Func<Color> get, Action<Color> set, float end, float d) =>
            F(target, () => get().a, a => { var c = get(); c.a = a; set(c); }, end, d);

        // Transform
        public static Tweener DOScale(this Transform t, Vector3 endValue, float duration) => V3(t, () => t.localScale, v => t.localScale = v, endValue, duration);
        public static Tweener DOScale(this Transform t, float endValue, float duration) => t.DOScale(new Vector3(endValue, endValue, endValue), duration);
        public static Tweener DOScaleX(this Transform t, float endValue, float duration) => F(t, () => t.localScale.x, x => { var v = t.localScale; v.x = x; t.localScale = v; }, endValue, duration);
        public static Tweener DOScaleY(this Transform t, float endValue, float duration) => F(t, () => t.localScale.y, y => { var v = t.localScale; v.y = y; t.localScale = v; }, endValue, duration);
        /// <summary>
        /// The snapping argument is ignored throughout this stub; in DOTween, true rounds the
        /// tweened values to whole numbers.
        /// </summary>
        public static Tweener DOMove(this Transform t, Vector3 endValue, float duration, bool snapping = false) => V3(t, () => t.position, v => t.position = v, endValue, duration);
        public static Tweener DOMoveX(this Transform t, float endValue, float duration, bool snapping = false) => F(t, () => t.position.x, x => { var v = t.position; v.x = x; t.position = v; }, endValue, duration);
        public static Tweener DOMoveY(this Transform t, float endValue, float duration, bool snapping = false) => F(t, () => t.position.y, y => { var v = t.position; v.y = y; t.position = v; }, endValue, duration);
        public static Tweener DOLocalMove(this Transform t, Vector3 endValue, float duration, bool snapping = false) => V3(t, () => t.localPosition, v => t.localPosition = v, endValue, duration);
        public static Tweener DOLocalMoveX(this Transform t, float endValue, float duration, bool snapping = false) => F(t, () => t.localPosition.x, x => { var v = t.localPosition; v.x = x; t.localPosition = v; }, endValue, duration);
        public static Tweener DOLocalMoveY(this Transform t, float endValue, float duration, bool snapping = false) => F(t, () => t.localPosition.y, y => { var v = t.localPosition; v.y = y; t.localPosition = v; }, endValue, duration);

        /// <summary>
        /// Fast mode here lerps Euler angles one component at a time, so going from 350 to 10
        /// degrees turns through 340 degrees, whereas DOTween's Fast mode takes the shortest way,
        /// 20 degrees.
        /// </summary>
        public static Tweener DORotate(this Transform t, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast) =>
            mode == RotateMode.LocalAxisAdd ? RotateAdd(t, endValue, duration) : V3(t, () => t.eulerAngles, v => t.eulerAngles = v, endValue, duration);
        public static Tweener DOLocalRotate(this Transform t, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast) =>
            mode == RotateMode.LocalAxisAdd ? RotateAdd(t, endValue, duration) : V3(t, () => t.localEulerAngles, v => t.localEulerAngles = v, endValue, duration);
        static Tweener RotateAdd(Transform t, Vector3 by, float duration) =>
            V3(t, () => t.localEulerAngles, v => t.localEulerAngles = v, by, duration, (s, e, p) => new Vector3(s.x + by.x * p, s.y + by.y * p, s.z + by.z * p));

        // Moves along the points in world space (straight segments for every PathType).
        public static Tweener DOPath(this Transform t, Vector3[] path, float duration, PathType pathType = PathType.Linear) =>
            V3(t, () => t.position, v => t.position = v, path.Length > 0 ? path[path.Length - 1] : t.position, duration, (s, e, p) =>
            {
                if (path.Length == 0) return s;
                float f = Math.Clamp(p, 0f, 1f) * path.Length;
                int i = Math.Min((int)f, path.Length - 1);
                Vector3 a = i == 0 ? s : path[i - 1], b = path[i];
                float k = f - i;
                return new Vector3(a.x + (b.x - a.x) * k, a.y + (b.y - a.y) * k, a.z + (b.z - a.z) * k);
            });

        /// <summary>
        /// elasticity is ignored here; DOTween uses it to set how far the return swings go past the
        /// start position.
        /// </summary>
        public static Tweener DOPunchPosition(this Transform t, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1, bool snapping = false) =>
            V3(t, () => t.localPosition, v => t.localPosition = v, punch, duration, (s, e, p) => { float k = Wave(p, vibrato); return new Vector3(s.x + e.x * k, s.y + e.y * k, s.z + e.z * k); }).SetEase(Ease.Linear);

        /// <summary>
        /// randomness and fadeOut are ignored, and the shake is a fixed wave (x grows as y shrinks,
        /// z untouched) rather than DOTween's randomised shake directions.
        /// </summary>
        public static Tweener DOShakeScale(this Transform t, float duration, float strength = 1, int vibrato = 10, float randomness = 90, bool fadeOut = true) =>
            V3(t, () => t.localScale, v => t.localScale = v, Vector3.zero, duration, (s, e, p) => { float k = strength * Wave(p, vibrato); return new Vector3(s.x + k, s.y - k, s.z); }).SetEase(Ease.Linear);

        public static int DOKill(this Component target, bool complete = false) => DOTween.Kill(target, complete);

        // RectTransform (UI module)
        public static Tweener DOAnchorPos(this RectTransform t, Vector2 endValue, float duration, bool snapping = false) => V2(t, () => t.anchoredPosition, v => t.anchoredPosition = v, endValue, duration);
        public static Tweener DOAnchorPos3D(this RectTransform t, Vector3 endValue, float duration, bool snapping = false) => V3(t, () => t.anchoredPosition3D, v => t.anchoredPosition3D = v, endValue, duration);
        public static Tweener DOAnchorPosX(this RectTransform t, float endValue, float duration, bool snapping = false) => F(t, () => t.anchoredPosition.x, x => { var v = t.anchoredPosition; v.x = x; t.anchoredPosition = v; }, endValue, duration);
        public static Tweener DOAnchorPosY(this RectTransform t, float endValue, float duration, bool snapping = false) => F(t, () => t.anchoredPosition.y, y => { var v = t.anchoredPosition; v.y = y; t.anchoredPosition = v; }, endValue, duration);
        public static Tweener DOSizeDelta(this RectTransform t, Vector2 endValue, float duration, bool snapping = false) => V2(t, () => t.sizeDelta, v => t.sizeDelta = v, endValue, duration);

        public static Tweener DOPunchAnchorPos(this RectTransform t, Vector2 punch, float duration, int vibrato = 10, float elasticity = 1, bool snapping = false) =>
            V2(t, () => t.anchoredPosition, v => t.anchoredPosition = v, punch, duration, (s, e, p) => { float k = Wave(p, vibrato); return new Vector2(s.x + e.x * k, s.y + e.y * k); }).SetEase(Ease.Linear);

        /// <summary>
        /// randomness and fadeOut are ignored here; the offset follows one fixed diagonal wave
        /// instead of DOTween's random directions.
        /// </summary>
        public static Tweener DOShakeAnchorPos(this RectTransform t, float duration, float strength = 100, int vibrato = 10, float randomness = 90, bool snapping = false, bool fadeOut = true) =>
            V2(t, () => t.anchoredPosition, v => t.anchoredPosition = v, Vector2.zero, duration, (s, e, p) => { float k = strength * Wave(p, vibrato); return new Vector2(s.x + k, s.y + k * 0.5f); }).SetEase(Ease.Linear);

        /// <summary>
        /// This returns one Tweener, whereas DOTween's DOJumpAnchorPos returns a Sequence; a
        /// numJumps below 1 is treated as 1.
        /// </summary>
        public static Tweener DOJumpAnchorPos(this RectTransform t, Vector2 endValue, float jumpPower, int numJumps, float duration, bool snapping = false) =>
            V2(t, () => t.anchoredPosition, v => t.anchoredPosition = v, endValue, duration, (s, e, p) =>
            {
                float h = jumpPower * MathF.Abs(MathF.Sin(MathF.PI * p * Math.Max(numJumps, 1)));
                return new Vector2(s.x + (e.x - s.x) * p, s.y + (e.y - s.y) * p + h);
            });

        // A decaying wave that starts and ends at 0.
        static float Wave(float p, int vibrato) => MathF.Sin(p * MathF.PI * Math.Max(vibrato, 1)) * (1 - p);

        // Graphic, CanvasGroup, SpriteRenderer (UI and Sprite modules)
        public static Tweener DOFade(this Graphic g, float endValue, float duration) => Alpha(g, () => g.color, c => g.color = c, endValue, duration);
        public static Tweener DOColor(this Graphic g, Color endValue, float duration) => C(g, () => g.color, c => g.color = c, endValue, duration);
        public static Tweener DOFade(this CanvasGroup g, float endValue, float duration) => F(g, () => g.alpha, a => g.alpha = a, endValue, duration);
        public static Tweener DOFade(this SpriteRenderer r, float endValue, float duration) => Alpha(r, () => r.color, c => r.color = c, endValue, duration);
        public static Tweener DOColor(this SpriteRenderer r, Color endValue, float duration) => C(r, () => r.color, c => r.color = c, endValue, duration);
    }
}
