/*
 * Base component for frame-by-frame sprite animation; it holds the state that subclasses fill in
 * and advance. A subclass copies its inspector settings into the protected fields in OnStart,
 * builds renderers in BuildAnimeObject, and advances fTime each frame in OnUpdate. restartAnime
 * rewinds to the first frame and resets the timer and flags. It then passes the current flip to
 * other components on the object. The renderer is found lazily by getRenderer, and the flip and
 * color accessors return neutral defaults until a subclass overrides them.
 */
using UnityEngine;

public class AnimeBase : MonoBehaviour {
    [System.Serializable]
    public struct SpriteTime {
        [SerializeField]
        public Sprite sprite;
        [SerializeField]
        public float time;
    }

    /// <summary>
    /// When true, SpriteAnime takes fTime from a shared global timer instead of accumulating its
    /// own deltaTime.
    /// </summary>
    public bool isSynchroTime = false;

    /// <summary>
    /// Multiplies Time.deltaTime in SpriteAnime, and becomes the particle simulation speed in
    /// ParticleAnime.
    /// </summary>
    public float speed = 1f;
	
    
    /// <summary>
    /// Cleared when a non-looping animation finishes; while false, SpriteAnime keeps showing its
    /// rest frame until restartAnime sets it again.
    /// </summary>
    [HideInInspector]
    public bool isEnableAnime = true;


    protected Sprite[] _sprites;
    protected SpriteTime[] _spriteTimes;

    protected float _delayTime = 0f;

    protected bool isAnime;
    protected bool isBuild = false;
    /// <summary>
    /// Elapsed time within one cycle, covering the delay and then the frames, so it wraps at
    /// _delayTime + _animeTime.
    /// </summary>
    protected float fTime;

    

    protected Component srThis;
    protected GameObject objChild;
    protected Component srChild;

    public Color color {
        get {
            return getColor();
        }
        set {
            setColor(value);
        }
    }

    protected float _animeTime = 1f;

    /// <summary>
    /// Set once the timer has passed a full cycle; the non-loop endings wait for it.
    /// </summary>
    protected bool played;

    /// <summary>
    /// Chosen in BuildAnimeObject: true when per-frame times were supplied, otherwise frames are
    /// spread evenly over _animeTime.
    /// </summary>
    protected bool useSpriteTime;

    protected Color _color = Color.white;
    protected bool _blur = true;
    protected bool _loop = true;

    protected virtual void OnStart() {
        BuildAnimeObject();
    }

    protected virtual void BuildAnimeObject() {
        
    }

    /// <summary>
    /// Clearing isBuild lets the next BuildAnimeObject recreate the blur child, and isAnime false
    /// stops OnUpdate from advancing.
    /// </summary>
    protected void DestroyAnimeObject() {
        if (isBuild) {
            if (objChild != null) {
                Destroy(objChild);
                objChild = null;
                srChild = null;
            }
            
            isBuild = false;

        }
        isAnime = false;
    }

    // ここは他でフリップするのを使われるかもしれないので、virtualにして、子でoverrideする（スポーンで使われる時はこちらを使う様になっている）
    public virtual void setFlip(bool flip) {
        
    }

    public virtual bool getFlip() {
        return false;
    }
    public virtual Color getColor() {
        return Color.white;
    }
    public virtual void setColor(Color col) {
    }


    // storing object
    public Component getRenderer() {
        // Cached on first call; for other subclasses srThis stays as it was.
        if (srThis == null) {
            if (this is SpriteAnime) {
                srThis = GetComponent<SpriteRenderer>();
            }

            if (this is ImageAnime) {
                srThis = GetComponent<UnityEngine.UI.Image>();
            }
        }
        
        return srThis;
    }

    /// <summary>
    /// Expects srThis to be set already, because it casts it directly to write the first frame of
    /// whichever list useSpriteTime selects.
    /// </summary>
    public virtual void restartAnime() {        
        if (_sprites != null || _spriteTimes != null) {
            if (this is SpriteAnime) {
                if (useSpriteTime) {
                    if (_spriteTimes.Length > 0) {
                        (srThis as SpriteRenderer).sprite = _spriteTimes[0].sprite;
                    }
                } else {
                    if (_sprites.Length > 0) {
                        (srThis as SpriteRenderer).sprite = _sprites[0];
                    }
                }
            }

            if (this is ImageAnime) {
                if (useSpriteTime) {
                    if (_spriteTimes.Length > 0) {
                        (srThis as UnityEngine.UI.Image).sprite = _spriteTimes[0].sprite;
                    }
                } else {
                    if (_sprites.Length > 0) {
                        (srThis as UnityEngine.UI.Image).sprite = _sprites[0];
                    }
                }
            }

            
        }
        fTime = 0;
        isEnableAnime = true;
        played = false;

        // Other components on the object can react to the restart with the current flip; with
        // DontRequireReceiver, having none is not an error.
        gameObject.SendMessage("restartAnimePlus", getFlip(), SendMessageOptions.DontRequireReceiver);
    }

    protected virtual void OnUpdate() {
    }

}
