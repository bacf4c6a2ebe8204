/*
 * Drives a second sprite animation on a child object layered over this one. Init, run from Awake,
 * either creates the child with a SpriteRenderer, a SpriteAnime and, when coordTimes is non-empty,
 * a MotionAnime, or reuses an assigned spObj. It then copies this component's settings onto those
 * parts. restartAnimePlus places and scales the child, mirrors it horizontally when asked, and
 * restarts both animations at the speed of this object's own SpriteAnime if there is one.
 */
using UnityEngine;

[ExecuteInEditMode]
public class SpriteAnimePlus : MonoBehaviour {
    public bool isSynchroTime = false;
    public Vector3 offSet;
    public Vector3 scale;

    public Material mat;

    public Sprite[] sprites;
    [SerializeField]
    public AnimeBase.SpriteTime[] spritesTimes;
    public float delayTime = 0f;

    public MotionTime[] coordTimes;
    public bool convertCoord;


    [HeaderAttribute("AutoSpawn")]
    public GameObject spObj;

    // for optimized transform
    Vector3 _offSet;
    Vector3 _scale;

    SpriteAnime spAnime;
    SpriteRenderer spSr;

    MotionAnime moAnime;

    public float animeTime = 1f;

    public bool blur = true;

    public bool loop = true;

    [HideInInspector]
    public float speed = 1f;

    SpriteAnime parentSpAnime;
    void Awake() {
        Init();
    }

    void Init() {
        if (spObj == null) {
            spObj = new GameObject("spAnimePlus");
            spObj.AddComponent<SpriteRenderer>();
            spAnime = spObj.AddComponent<SpriteAnime>();
            spObj.transform.SetParent(transform);

            if (coordTimes != null && coordTimes.Length > 0) {
                moAnime = spObj.AddComponent<MotionAnime>();
            }
        } else {
            // An assigned spObj must already carry a SpriteAnime, as the setup below uses spAnime
            // without a null check.
            spAnime = spObj.GetComponent<SpriteAnime>();

            if (coordTimes != null && coordTimes.Length > 0) {
                moAnime = spObj.GetComponent<MotionAnime>();
                if (moAnime == null) {
                    moAnime = spObj.AddComponent<MotionAnime>();
                }
            }
        }
        parentSpAnime = GetComponent<SpriteAnime>();

        // scale is copied only here, so later edits to scale are not picked up by
        // restartAnimePlus.
        _scale = scale;

        spAnime.isSynchroTime = isSynchroTime;
        spAnime.sprites = sprites;
        spAnime.spritesTimes = spritesTimes;
        spAnime.animeTime = animeTime;
        spAnime.delayTime = delayTime;
        spAnime.blur = blur;
        spAnime.loop = loop;

        if (parentSpAnime != null) {
            speed = parentSpAnime.speed;
        }
        spAnime.speed = speed;

        spSr = spAnime.GetComponent<SpriteRenderer>();

        if (mat != null) {
            spSr.sharedMaterial = mat;
        } else {
            // Without mat the child shares the material of this object's own SpriteRenderer, so
            // that renderer must exist.
            spSr.sharedMaterial = GetComponent<SpriteRenderer>().sharedMaterial;
        }

        if (moAnime != null) {
            moAnime.coordTime = coordTimes;
            moAnime.convertCoord = convertCoord;
            moAnime.loop = loop;
        }

        restartAnimePlus(false);
    }
    static Vector3 XFlipper = new Vector3(-1f, 1f, 1f);

    public void restartAnimePlus(bool flip) {      
        if (parentSpAnime != null) {
            // Speed is re-read from the parent SpriteAnime on every restart, so the overlay
            // follows its current playback speed.
            speed = parentSpAnime.speed;
        }

        if (spAnime != null) {            
            spSr.flipX = flip;
            if (flip) {
                // Flipping negates the x of the offset: (0.5, 0.2, 0) becomes (-0.5, 0.2, 0),
                // which keeps the child on the mirrored side.
                _offSet = Vector3.Scale(offSet, XFlipper);
            } else {
                _offSet = offSet;
            }

            spObj.transform.localPosition = _offSet;
            spObj.transform.localScale = _scale;

            spAnime.speed = speed;
            spAnime.restartAnime();
        }

        if (moAnime != null) {
            moAnime.speed = speed;
            moAnime.restartAnime(flip);
        }
    }
}
