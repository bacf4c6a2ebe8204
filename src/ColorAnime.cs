/*
 * Plays a sequence of color steps on this object's SpriteRenderer, Image or TMP_Text with DOTween.
 * Each step's tween calls AnimateColor when it completes, which starts the next step. restartAnime
 * caches the component and its starting color, stops an unfinished tween and starts again from
 * step zero; Start always calls it, and OnEnable calls it when onActive is set. Steps marked solid
 * need a child overlay with a solid-color material, whose color is tweened alongside, and Update
 * keeps it matched to the parent. With loop set, the sequence starts over after the last step.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ColorAnime : MonoBehaviour
{
    public bool alphaOnly;
    public ColorTime[] colorTime;
    public bool loop;
    public bool onActive;
    public float speed = 1f;

    [HideInInspector] public bool isEnableAnime;
    /// <summary>
    /// Index of the next step AnimateColor will start; restartAnime resets it to 0.
    /// </summary>
    int coord;
    /// <summary>
    /// Taken once, from the first component found in the order sprite, image, text; later restarts
    /// put it back (on text only when alphaOnly is false).
    /// </summary>
    Color originalColor;

    SpriteRenderer sr;
    Image im;
    TMP_Text text;

    GameObject childObj;
    SpriteRenderer childSr;
    Image childIm;

    Tweener tw;
    Tweener childTw;

    ColorTime ct;

    bool needChild;

    public void restartAnime()
    {
        isEnableAnime = true;

        // Components are looked up only while none has been found, so the first call records
        // originalColor and later calls restore it instead.
        if (sr == null && im == null && text == null)
        {
            sr = GetComponent<SpriteRenderer>();
            im = GetComponent<Image>();
            text = GetComponent<TMP_Text>();

            if (sr != null)
            {
                originalColor = sr.color;
            }
            else if (im != null)
            {
                originalColor = im.color;
            }
            else if (text != null)
            {
                originalColor = text.color;
            }
        }
        else
        {
            if (sr != null)
            {
                sr.color = originalColor;
            }
            if (im != null)
            {
                im.color = originalColor;
            }
            if (text != null && !alphaOnly)
            {
                text.color = originalColor;
            }
        }

        // Any solid step in the array means the overlay child is needed.
        needChild = false;
        foreach (var item in colorTime)
        {
            if (item.solid)
            {
                needChild = true;
                break;
            }
        }

        // The child is created only once; if both sr and im exist, this branch runs first and the
        // im branch is skipped because childObj is then set.
        if (needChild && childObj == null && sr != null)
        {
            childObj = gameObject.CreateChildObject(string.Empty);
            // A z of -0.001 puts the overlay just in front of the parent.
            childObj.transform.localPosition = new Vector3(0f, 0f, -0.001f);
            childSr = childObj.AddSpriteRenderer();
            childSr.material = SpriteCorrecter.GetMaterial(SpriteCorrecter.MaterialID.SpriteSolid);
            childSr.sortingLayerID = sr.sortingLayerID;
            childSr.sortingOrder = sr.sortingOrder;
        }
        if (needChild && childObj == null && im != null)
        {
            childObj = gameObject.CreateChildObject(string.Empty);
            childObj.transform.localPosition = new Vector3(0f, 0f, -0.001f);
            childIm = childObj.AddComponent<Image>();
            childIm.material = SpriteCorrecter.GetMaterial(SpriteCorrecter.MaterialID.SpriteSolid);
            childIm.sprite = im.sprite;
            childIm.SetNativeSize();
            // The overlay starts fully transparent, so it stays hidden until a solid step tweens
            // its color.
            childIm.color = Vector4.zero;
        }

        // Completing first snaps the target to the step's end color before the tween is killed.
        if (tw != null && !tw.IsComplete())
        {
            tw.Complete();
            tw.Kill();
            if (childTw != null)
            {
                childTw.Complete();
                childTw.Kill();
            }
        }

        coord = 0;
        AnimateColor();
    }

    void OnEnable()
    {
        if (onActive)
        {
            restartAnime();
        }
    }

    void Start()
    {
        restartAnime();
    }

    void AnimateColor()
    {
        if (coord < colorTime.Length)
        {
            // ct is a field, so the OnStart lambdas read whichever step is current when they run.
            ct = colorTime[coord];
            coord++;

            if (ct.solid)
            {
                if (ct.isLerp)
                {
                    if (childSr != null)
                    {
                        // Durations are divided by speed; a time of 2 with a speed of 4 gives 0.5
                        // seconds.
                        childTw = childSr.DOColor(ct.color, ct.time / speed).SetEase(ct.easetype);
                    }
                    if (childIm != null)
                    {
                        childTw = childIm.DOColor(ct.color, ct.time / speed).SetEase(ct.easetype);
                    }
                }
                else
                {
                    if (childSr != null)
                    {
                        // A solid step without lerp snaps the overlay to the step color at full
                        // alpha in an Epsilon-length tween.
                        childTw = childSr.DOColor(ct.color.SetAlpha(1f), Mathf.Epsilon);
                    }
                    if (childIm != null)
                    {
                        childTw = childIm.DOColor(ct.color.SetAlpha(1f), Mathf.Epsilon);
                    }
                }
            }
            else
            {
                // Non-solid steps fade the overlay out, either over the step time or at once.
                if (ct.isLerp)
                {
                    if (childSr != null)
                    {
                        childTw = childSr.DOFade(0f, ct.time / speed).SetEase(ct.easetype);
                    }
                    if (childIm != null)
                    {
                        childTw = childIm.DOFade(0f, ct.time / speed).SetEase(ct.easetype);
                    }
                }
                else
                {
                    if (childSr != null)
                    {
                        childTw = childSr.DOColor(ct.color.SetAlpha(0f), Mathf.Epsilon);
                    }
                    if (childIm != null)
                    {
                        childTw = childIm.DOColor(ct.color.SetAlpha(0f), Mathf.Epsilon);
                    }
                }
            }

            // For instant or zero-time steps, OnStart sets the color right away, while the tween
            // still waits time/speed before OnComplete advances to the next step.
            if (ct.isLerp == false || ct.time <= 0f)
            {
                if (sr != null)
                {
                    tw = sr.DOColor(ct.color, ct.time / speed).OnStart(() => {
                        sr.color = ct.color;
                    }).SetEase(ct.easetype).OnComplete(AnimateColor);
                }
                if (im != null)
                {
                    tw = im.DOColor(ct.color, ct.time / speed).OnStart(() => {
                        im.color = ct.color;
                    }).SetEase(ct.easetype).OnComplete(AnimateColor);
                }
            }
            else
            {
                if (sr != null)
                {
                    tw = sr.DOColor(ct.color, ct.time / speed).SetEase(ct.easetype).OnComplete(AnimateColor);
                }
                if (im != null)
                {
                    tw = im.DOColor(ct.color, ct.time / speed).SetEase(ct.easetype).OnComplete(AnimateColor);
                }
            }

            // On text only alpha changes, fading toward the step color's alpha.
            if (text != null)
            {
                tw = text.DOFade(ct.color.a, ct.time / speed).SetEase(ct.easetype).OnComplete(AnimateColor);
            }
        }
        else if (loop && colorTime.Length > 0)
        {
            // After the last step, looping starts again at step 0; the Length check stops an empty
            // array from recursing forever. Without loop, the chain ends and the last color stays.
            coord = 0;
            AnimateColor();
        }
    }

    void Update()
    {
        // The parent's sprite may change, for example through animation, so the overlay copies it,
        // along with flip, size and position, every frame.
        if (childObj != null)
        {
            if (childSr != null)
            {
                // childSr exists only when sr was found, so sr is never null here.
                childSr.sprite = sr.sprite;
                childSr.flipX = sr.flipX;
            }
            if (childIm != null)
            {
                childIm.sprite = im.sprite;
                childIm.SetNativeSize();
            }
            childObj.transform.localPosition = new Vector3(0f, 0f, -0.001f);
        }
    }
}
