/*
 * Chains DOTween tweens over a list of skew steps, writing each value into the SkewedImage's skew
 * through a getter and setter pair. restartAnime restores the transform's first-recorded
 * localScale, finishes and kills a running tween, then plays from step 0. Each tween's OnComplete
 * advances to the next step, and loop wraps around to the first.
 */
using UnityEngine;
using DG.Tweening;

[System.Serializable]
public class SkewTime {    
    public float time;
    public bool isLerp;
    public Ease easetype;
    public Vector2 skew = Vector2.zero;

    /// <summary>
    /// The constructor body runs after the field initializer, so a new SkewTime starts with skew
    /// (1, 1), not zero.
    /// </summary>
    public SkewTime() {
        skew = Vector2.one;
        time = 0f;
        isLerp = false;
        easetype = Ease.Linear;
    }
}

[RequireComponent(typeof(SkewedImage))]
public class SkewAnime : MonoBehaviour {
    public float speed = 1f;
    public SkewTime[] skewTime;
    public bool loop;
    int coord;

    [HideInInspector]
    public bool isEnableAnime = true;

    Vector3 origin;
    Tweener tw;
    bool firstPlay = true;

    SkewedImage img;

    public void restartAnime() {
        if (img == null) {
            img = GetComponent<SkewedImage>();
        }
        isEnableAnime = true;
        coord = 0;
        if (firstPlay) {
            origin = transform.localScale;
            firstPlay = false;
        }
        transform.localScale = origin;
        if (tw != null && !tw.IsComplete()) {
            tw.Complete();
            tw.Kill();
        }
        // Complete runs the OnComplete callback, which advances coord, so it is reset again here.
        coord = 0;
        AnimateSkew();
    }

    void Start() {
        restartAnime();
    }

    void AnimateSkew() {
        if (coord < skewTime.Length) {
            SkewTime st = skewTime[coord];
            coord++;            
            // With start equal to end, the skew jumps to st.skew and holds there for the step's
            // time.
            if (st.time <= 0f || !st.isLerp) { // no tween (Set v memebr same as scale)
                tw = DOTween.To(() => img.skew, x => img.skew = x, st.skew, st.time / speed + Mathf.Epsilon)
                    .ChangeStartValue(st.skew, -1f)
                    .SetEase(st.easetype)
                    .OnComplete(AnimateSkew);
            } else {
                tw = DOTween.To(() => img.skew, x => img.skew = x, st.skew, st.time / speed)
                    .SetEase(st.easetype)
                    .OnComplete(AnimateSkew);
            }
        } else {
            if (loop) {
                coord = 0;
                AnimateSkew();
            }
        }
    }
}
