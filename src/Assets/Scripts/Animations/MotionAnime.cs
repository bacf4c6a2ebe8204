/*
 * Moves a GameObject through a list of waypoints with DOTween, either as one DOPath or as a chain
 * of tweens in which each tween's completion starts the next. restartAnime is the entry point: it
 * resets the waypoint index, returns the object to the position recorded on first play, disables
 * any KTUIButton until the run ends, and picks the mode. UI objects move their anchoredPosition3D;
 * others move localPosition.
 */
using UnityEngine;
using DG.Tweening;

[System.Serializable]
public class MotionTime{
    public Vector3 coord; public float time; public bool isLerp;
    public Ease easetype = Ease.Linear;

    public MotionTime(){
        coord = new Vector3(); time = 0; easetype = Ease.Linear; isLerp = false;
    }
    public MotionTime(Vector3 c, float t, bool l){
        coord = c;
        time = t;
        easetype = Ease.Linear;
        isLerp = l;
    }
}
public class MotionAnime : MonoBehaviour {
    public MotionTime[] coordTime;

    public bool convertCoord;
    public bool loop;
    public bool isUI;
	public bool onActive;

	[Header("Uses settings below and coords abv")]
	public bool path;
	public float time;
	public float delay;
	public Ease easetype;

	[HideInInspector] public bool isEnableAnime;
	MotionTime[] coordTimeFlipped;
    int coord;
    bool flipped;
    bool firstPlay = true;
    Vector3 origin;
    public float speed = 1;
    KTUIButton button;

    private Tweener tw;

    RectTransform rectTransform;

	/// <summary>
	/// Unity calls OnEnable before Start, so with onActive set the first play starts here and Start
	/// then restarts it from the recorded origin.
	/// </summary>
	void OnEnable(){
		if (onActive) {
            restartAnime();
		}
	}

    void Start(){
        restartAnime(false);
    }
    public void restartAnime(){
        restartAnime(false);
    }
    public void restartAnime(bool flip) {
        if (isUI && rectTransform == null) {
            rectTransform = GetComponent<RectTransform>();
        }
        isEnableAnime = true;
        coord = 0;
        flipped = flip;
        // When coordTime is empty this array stays null, so the build is retried on each restart.
        if (coordTimeFlipped == null || coordTimeFlipped.Length == 0) {
            initFlippedCoordTime();
        }
        // origin is taken only on the first play, so later restarts snap back to where the object
        // began, not where the last tween left it.
        if (firstPlay) {
            origin = transform.localPosition;
            firstPlay = false;
            button = GetComponent<KTUIButton>();
        } else {
            if (tw != null && !tw.IsComplete()) {
                tw.Kill();
            }
			if (isUI) {
				transform.localPosition = origin;
			}else{
				transform.localPosition = origin;
			}
		}
		if (button != null) {
            button.enabled = false;
        }
		if (path) {
			Vector3[] p = new Vector3[coordTime.Length];
			for (int i=0; i<coordTime.Length; i++){
				p [i] = coordTime[i].coord;
			}
			// Path mode ignores flip and per-waypoint times and eases; for example, time 3 and
			// speed 1.5 give a 2 second path.
			tw = gameObject.transform.DOPath(p,time/speed).OnComplete(() => { if (button != null) button.enabled = true; });
		} else {
			if (tw != null && !tw.IsComplete()) {
				tw.Complete ();
				tw.Kill ();
			}
			AnimateMotion();
		}
    }
    void initFlippedCoordTime() {
        if (coordTime == null || coordTime.Length <= 0) {
            return;
        }
        // Array.Clone copies references only; with convertCoord off both arrays share the same
        // MotionTime objects, while the loops below replace entries with new ones.
        coordTimeFlipped = (MotionTime[])coordTime.Clone();
        if (convertCoord) {
            for (int i = 0; i < coordTime.Length; i++) {
                // This overwrites coordTime in place, so it must run only once; rebuilt entries
                // take Ease.Linear from the constructor.
                Vector3 coord = DumController.convertCoords (coordTime[i].coord.x,coordTime[i].coord.y) - new Vector3 (-0.188f, 1.286f, 0) * 1.5f;
                coordTime [i] = new MotionTime (new Vector3 (coord.x, coord.y, 0), coordTime [i].time,coordTime[i].isLerp);
            }
            for (int i = 0; i < coordTimeFlipped.Length; i++) {
                // Flipped entries pass y as the first argument and x as the second, then get the
                // same offset.
                Vector3 coord = DumController.convertCoords (coordTimeFlipped [i].coord.y, coordTimeFlipped [i].coord.x) - new Vector3 (-0.188f, 1.286f, 0) * 1.5f;
                coordTimeFlipped [i] = new MotionTime (new Vector3 (coord.x, coord.y, 0), coordTimeFlipped [i].time,coordTimeFlipped[i].isLerp);
            }
        }
    }
    private void AnimateMotion() {
        if (coordTime == null) {
            return;
        }
		// coord is incremented after each tween is created, so reaching Length here means the last
		// waypoint's tween has completed.
		if (coord == coordTime.Length) {
			if (loop) {
				coord = 0;
			} else {
				isEnableAnime = false;
				if (button != null) {
					button.enabled = true;
				}
				return;
			}
        }
        if (isUI) {
            // A time of zero or less snaps to the unflipped coordinate even when flipped; the
            // tween then has zero length and moves straight on.
            if (coordTime [coord].time <= 0) {
                rectTransform.anchoredPosition3D = coordTime [coord].coord;
            }
            // With isLerp false the object jumps to the target first, so the following tween only
            // holds it there for time/speed seconds.
            if (!coordTime [coord].isLerp) {
                if (flipped) {
                    rectTransform.anchoredPosition3D = coordTimeFlipped [coord].coord;
                } else {
                    rectTransform.anchoredPosition3D = coordTime [coord].coord;
                }
            }
            if (flipped) {
                // Duration and ease come from coordTime even in flipped mode.
                tw = DOTween.To (() => rectTransform.anchoredPosition3D, x => rectTransform.anchoredPosition3D = x, coordTimeFlipped [coord].coord, coordTime [coord].time / speed)
                    .SetEase (coordTime [coord].easetype)
                    .OnComplete (AnimateMotion);
            } else {
                tw = DOTween.To (() => rectTransform.anchoredPosition3D, x => rectTransform.anchoredPosition3D = x, coordTime [coord].coord, coordTime [coord].time / speed)
                    .SetEase (coordTime [coord].easetype)
                    .OnComplete (AnimateMotion);
            }
        } else {
            if (coordTime [coord].time <= 0) {
                transform.localPosition = coordTime [coord].coord;
            }
            if (!coordTime [coord].isLerp) {
                if (flipped) {
                    transform.localPosition = coordTimeFlipped [coord].coord;
                } else {
                    transform.localPosition = coordTime [coord].coord;
                }
            }
            if (flipped) {
                tw = transform.DOLocalMove (coordTimeFlipped [coord].coord, coordTime [coord].time / speed)
                    .SetEase (coordTime [coord].easetype)
                    .OnComplete (AnimateMotion);
            } else {
                tw = transform.DOLocalMove (coordTime [coord].coord, coordTime [coord].time / speed)
                    .SetEase (coordTime [coord].easetype)
                    .OnComplete (AnimateMotion);
            }
        }
        coord++;
	}
}
