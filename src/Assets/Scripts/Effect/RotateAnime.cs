/*
 * Plays a list of relative rotation steps with DOTween, chaining each step from the previous one's
 * completion and optionally looping. restartAnime snaps the transform back to the angles captured
 * on the first play, kills any running tween and starts again from step 0. Start and OnEnable
 * record the inspector speed so resetSpeed can restore it after setSpeed.
 */
using UnityEngine;
using DG.Tweening;

[System.Serializable]
public class RotateTime {
    public Vector3 angle;
    public float time;
    public Ease easetype;
    public bool isLerp;

    public RotateTime() {
        angle = Vector3.zero;
        time = 0f;
        easetype = Ease.InOutSine;
        isLerp = false;
    }
}

public class RotateAnime : MonoBehaviour {
    public float speed = 1f;
    public RotateTime[] rotateTime;
    public bool loop;
    public bool reverseWithFlip;
    public bool onActive;
    /// <summary>
    /// Inspector speed captured in Start or OnEnable; resetSpeed copies it back into speed.
    /// </summary>
    float _speed = 1f;
    /// <summary>
    /// Index of the next step to play.
    /// </summary>
    int coord;

    [HideInInspector]
    public bool isEnableAnime = true;

    Vector3 origin;
    Tweener tw;
    bool firstPlay = true;

    SpriteRenderer sr;

    public void restartAnime() {
        isEnableAnime = true;
        if (firstPlay) {
            // Captured only once, so later restarts rotate from the same base and do not add onto
            // a half-finished turn.
            origin = transform.localEulerAngles;
            firstPlay = false;
        }
        transform.localEulerAngles = origin;
        coord = 0;
        // Killing the running tween stops its OnComplete from advancing the new sequence.
        if (tw != null && !tw.IsComplete()) {
            tw.Kill();
        }

        if (reverseWithFlip) {
            // The renderer is fetched only when flipping matters; AnimateRotate reads it only in
            // that case.
            if (sr == null) {
                sr = GetComponent<SpriteRenderer>();
            }
        }
        
        AnimateRotate();
    }

    public void resetSpeed() {
        speed = _speed;
    }
    public void setSpeed(float s) {
        speed = s;
    }


    void OnEnable() {
        if (onActive) {
            _speed = speed;
            restartAnime();
        }
    }

    void Start() {
        _speed = speed;
        restartAnime();
    }
    /// <summary>
    /// Each step adds rt.angle on the local axes over rt.time / speed seconds, so time 1 at speed 2
    /// takes 0.5 s. Completion calls this again for the next step. Past the last step it restarts
    /// at 0 only when loop is set.
    /// </summary>
    void AnimateRotate() {        
        if (coord < rotateTime.Length) {
            RotateTime rt = rotateTime[coord];
            coord++;
            if (reverseWithFlip) {
                if (sr.flipX || sr.flipY) {
                    // A sprite flipped on either axis turns the opposite way.
                    tw = transform.DORotate(-rt.angle, rt.time / speed, RotateMode.LocalAxisAdd)
                        .SetEase(rt.easetype)
                        .OnComplete(AnimateRotate);
                } else {
                    tw = transform.DORotate(rt.angle, rt.time / speed, RotateMode.LocalAxisAdd)
                        .SetEase(rt.easetype)                        
                        .OnComplete(AnimateRotate);
                }
            } else {
                tw = transform.DORotate(rt.angle, rt.time / speed, RotateMode.LocalAxisAdd)
                    .SetEase(rt.easetype)                    
                    .OnComplete(AnimateRotate);
            }
        } else {
            if (loop) {
                coord = 0;
                AnimateRotate();
            }
        }
    }
}
