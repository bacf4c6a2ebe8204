/*
 * Plays a list of scale steps one after another with DOTween, either on the transform's localScale
 * or, with scaleRect set, on a RectTransform's sizeDelta. restartAnime restores the scale recorded
 * on the first run, stops any running tween and starts at step 0. Each tween's OnComplete calls
 * AnimateScale for the next step, and loop wraps back to the first step.
 */
using UnityEngine;
using DG.Tweening;

// 伸縮
[System.Serializable]
public class ScaleTime {
    public Vector3 scale = Vector3.one;    
    public float time;
    public bool isLerp;
    public Ease easetype;

    public ScaleTime() {
        scale = Vector3.one;
        time = 0f;
        isLerp = false;
        easetype = Ease.Linear;
    }
}

[ExecuteInEditMode]
public class ScaleAnime : MonoBehaviour {
	public float speed = 1f;
	public ScaleTime[] scaleTime;
    public bool loop;
    public bool scaleRect;
    public bool onActive;
    /// <summary>
    /// Index of the next step AnimateScale will play, so it runs one ahead of the tween in
    /// progress.
    /// </summary>
    int coord;

    [HideInInspector]
    public bool isEnableAnime = true;

    /// <summary>
    /// localScale captured on the first restart only, so later restarts return to the pre-animation
    /// size rather than wherever a tween left it.
    /// </summary>
    Vector3 origin;
    Tweener tw;
    bool firstPlay = true;

    RectTransform rectTransform;


    public void restartAnime() {
        if (scaleRect && rectTransform == null) {
            rectTransform = GetComponent<RectTransform>();
        }
        isEnableAnime = true;
        coord = 0;
        if (firstPlay) {
            origin = transform.localScale;
            firstPlay = false;
        }        
        transform.localScale = origin;
        if (tw != null && !tw.IsComplete()) {
            // The callback is cleared first; otherwise Complete would fire AnimateScale and chain
            // the next step before the kill.
            tw.OnComplete(null);
            tw.Complete();
            tw.Kill();
        }
        AnimateScale();
    }


	void Start () {
        restartAnime();
    }

    /// <summary>
    /// With onActive set the sequence restarts on every activation; without it, it runs only from
    /// Start.
    /// </summary>
    void OnEnable() {
        if (onActive) {
            restartAnime();
        }
    }

    void AnimateScale() {
		if(coord < scaleTime.Length) {
			ScaleTime st = scaleTime[coord];
            coord++;            
            if (scaleRect) { // RectTransform
                // The start value is set equal to the target, so the size jumps to st.scale and
                // holds for the step's time, and the Epsilon keeps a zero time from giving a
                // zero-length tween. Only the x and y of st.scale reach sizeDelta.
                if (st.time <= 0f || !st.isLerp) { // no tween (Set v memebr same as scale)
                    tw = rectTransform.DOSizeDelta(st.scale, st.time / speed + Mathf.Epsilon, false)                        
                        .ChangeStartValue(st.scale, -1f)
                        .SetEase(st.easetype)
                        .OnComplete(AnimateScale);
                } else {
                    tw = rectTransform.DOSizeDelta(st.scale, st.time / speed, false)                        
                        .SetEase(st.easetype)
                        .OnComplete(AnimateScale);
                }
            } else {
                if (st.time <= 0f || !st.isLerp) { // no tween (Set v memebr same as scale)
                    tw = transform.DOScale(st.scale, st.time / speed + Mathf.Epsilon)                        
                        .ChangeStartValue(st.scale, -1f)
                        .SetEase(st.easetype)
                        .OnComplete(AnimateScale);
                } else {
                    // Time is divided by speed: a 1 s step at speed 2 lasts 0.5 s.
                    tw = transform.DOScale(st.scale, st.time / speed)                        
                        .SetEase(st.easetype)
                        .OnComplete(AnimateScale);
                }
            }
		}
		else {
            if (loop) {
                coord = 0;
                AnimateScale();
            }
		}
	}

    void Update() {
        
    }
}
