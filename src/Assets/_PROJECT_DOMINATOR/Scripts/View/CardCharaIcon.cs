/*
 * Shows one card character either as an animated Spine child or as a plain sprite, choosing again
 * on every update. Awake sets up a push button and instantiates a UI or world Spine prefab under
 * this object. When the face ID changes, OnUpdate looks up the card's rank and no-Spine flag,
 * hides everything, and keeps the base sprite as a fallback until the Spine data has loaded. A tap
 * shakes the image, plays a sound and forwards a message naming the face ID to messageReceiver.
 */
using UnityEngine;
using UnityEngine.UI;
using Spine;
using Spine.Unity;
using SortingLayer = UnityEngine.SortingLayer;
using DG.Tweening;

/// <summary>
/// カード絵 1 体 UI 用(過去仕様)
/// </summary>
public class CardCharaIcon : ResourceIcon
{
    /// <summary>
    /// Face ID last applied; each update compares it with faceID to detect a change and reset the
    /// loading state.
    /// </summary>
    private int _faceId;
    private CardRank rank;
    private CardCharaSpineBase spine;
    private Material mat;
    private CanvasGroup canvasGroup;
    /// <summary>
    /// True once the Spine skeleton data, or the fallback sprite, is ready; reset to false on every
    /// face change.
    /// </summary>
    private bool isLoad;
    private KTUIButton button;

    public GameObject messageReceiver;
    public bool noSpine;
    /// <summary>
    /// Set from card data on every face change; together with noSpine it selects the plain-sprite
    /// path.
    /// </summary>
    private bool dataNoSpine;
    public bool isBattleCutin;

    /// <summary>
    /// Alias over the base resourceID, so the base update and GetData load the sprite for this same
    /// ID.
    /// </summary>
    public int faceID
    {
        get
        {
            return resourceID;
        }

        set
        {
            resourceID = value;
        }
    }

    new void Awake()
    {
        base.Awake();

        if (button == null)
        {
            button = GetComponent<KTUIButton>();
        }
        if (button == null)
        {
            button = gameObject.AddComponent<KTUIButton>();
        }
        // Points the button's message receiver at this object, where OnPushButton checks the
        // pushed name.
        button.messageReciever = gameObject;
        button.isDepressedOnPush = false;
        button.isFlashOnPush = false;
        button.pushDelayMin = 0.0f;

        if (img == null)
        {
            img = GetComponent<Image>();
        }
        if (img != null)
        {
            // The own Image stays hidden because the instantiated Spine child draws in its place
            // until OnUpdate decides otherwise.
            img.enabled = false;
            spine = Instantiate(SpriteCorrecter.Instance.cardCharaSpineUI, transform);
            Graphic graphic = GetComponent<Graphic>();
            if (graphic != null)
            {
                // Masks this graphic with the Spine prefab's mask texture; the cast expects the UI
                // prefab to be a CardCharaSpineUI.
                mat = new Material(Shader.Find("Sprites/MaskedTexture"));
                mat.SetTexture("_Mask", ((CardCharaSpineUI)spine).Mask);
                graphic.material = mat;
            }
        }

        // A Renderer gets the non-UI Spine prefab; if an Image was also found, this replaces the
        // spine reference set above.
        rdr = GetComponent<Renderer>();
        if (rdr != null)
        {
            rdr.enabled = false;
            spine = Instantiate(SpriteCorrecter.Instance.cardCharaSpine, transform);
        }

        canvasGroup = GetComponentInParent<CanvasGroup>();
    }

    protected override void OnUpdate()
    {
        if (faceID > 0)
        {
            if (faceID != _faceId)
            {
                rank = (CardRank)ConstData.Instance.cardData.getRankFromFace(faceID, out dataNoSpine);
                isLoad = false;
                // Collapsing the spine to zero scale and disabling both drawers keeps the previous
                // card from showing while the new one loads.
                spine.transform.localScale = Vector3.zero;
                if (img != null)
                {
                    img.enabled = false;
                }
                if (rdr != null)
                {
                    rdr.enabled = false;
                }
            }
            _faceId = faceID;

            //spineが有効な時は描画
            if ((!noSpine && !dataNoSpine) || faceID == 20000)
            {
                // Face ID 20000 takes this branch even when the flags ask for no Spine. The
                // ultra-rare effect shows only while both the parent CanvasGroup alpha and the
                // image alpha are above epsilon, so a faded-out icon hides it.
                bool activeFlag = true;
                if (canvasGroup != null)
                {
                    activeFlag &= (canvasGroup.alpha > Mathf.Epsilon);
                }
                activeFlag &= (img == null || img.color.a > Mathf.Epsilon);
                if (spine is CardCharaSpineUI)
                {
                    (spine as CardCharaSpineUI).SuperRareEff.gameObject.SetActive(rank == CardRank.ULTRARARE && activeFlag);
                }

                // Until loading finishes, the face ID is pushed to the spine every frame and both
                // own drawers stay hidden.
                if (!isLoad)
                {
                    if (spine is CardCharaSpineUI)
                    {
                        (spine as CardCharaSpineUI).SuperRareEff.gameObject.SetLayerChildAll(transform.parent.root.gameObject, 0 );
                    }

                    spine.faceID = faceID;

                    if (isBattleCutin && spine is CardCharaSpineUI)
                    {
                        (spine as CardCharaSpineUI).isBattleCutin = true;
                    }

                    if (img != null)
                    {
                        img.enabled = false;
                    }
                    if (rdr != null)
                    {
                        rdr.enabled = false;
                    }
                }

                // Runs only for a UI icon, and only after the spine's reader reports it has
                // finished.
                if (img != null
                    && (spine as CardCharaSpineUI).reader != null
                    && (spine as CardCharaSpineUI).reader.IsFinish()
                    )
                {
                    if ((spine as CardCharaSpineUI).skeletonAnimation != null
                        && (spine as CardCharaSpineUI).skeletonAnimation.SkeletonDataAsset != null)
                    {
                        isLoad = true;
                    }

                    if (isLoad
                        && (spine as CardCharaSpineUI).skeletonAnimation != null)
                    {
                        (spine as CardCharaSpineUI).skeletonAnimation.raycastTarget = img.raycastTarget;
                        (spine as CardCharaSpineUI).skeletonAnimation.color = img.color;
                        // Scale is 0.4121 at a rect height of 710 and grows linearly with height;
                        // e.g. a height of 355 gives 0.4121 × 0.5 ≈ 0.206.
                        spine.transform.localScale = Vector3.one * 0.4121f * (GetComponent<RectTransform>().sizeDelta.y / 710);

                        base.OnUpdate();

                        img.enabled = false;
                    }
                    else
                    {
                        // No skeleton data yet, so the base sprite is shown instead.
                        img.enabled = true;
                        base.OnUpdate();
                    }
                }
            }
            //spineが無効な時は単純な画像描画
            else
            {
                // Plain-sprite path: the spine is cleared, and each drawer is enabled only once
                // the base update has given it a sprite.
                spine.faceID = 0;
                base.OnUpdate();
                if (img != null && img.sprite != null)
                {
                    isLoad = true;
                    img.enabled = true;
                }
                if (rdr != null && (rdr as SpriteRenderer).sprite != null)
                {
                    isLoad = true;
                    rdr.enabled = true;
                }
            }
        }
        else
        {
            // A face ID of zero or less clears everything, so a later valid ID counts as a change.
            _faceId = 0;
            spine.faceID = 0;
            if (spine is CardCharaSpineUI)
            {
                (spine as CardCharaSpineUI).SuperRareEff.gameObject.SetActive(false);
            }
            base.OnUpdate();
            if (img != null)
            {
                img.enabled = false;
            }
            if (rdr != null)
            {
                rdr.enabled = false;
            }
        }
    }

    protected override SpriteImageReader GetReader()
    {
        return CardCharaReader.Instance;
    }

    protected override Sprite GetData()
    {
        // Sprite for the current resourceID, taken from the same reader that GetReader returns.
        return CardCharaReader.Instance.Get(resourceID).resource;
    }

    protected void OnPushButton(string name)
    {
        // Only a push carrying this object's own name reacts.
        if (name == gameObject.name)
        {
            // The shake runs only on a visible image, and never while another shake is running,
            // because tw is cleared only on completion.
            if (img.enabled && tw == null)
            {
                // Moves the pivot to bottom centre and shifts anchoredPosition by the matching
                // offset, so the image stays in place but shakes from its base; e.g. size
                // (200,300), pivot (0.5,0.5) and scale 1 give an offset of (0,-150).
                Vector2 pos = Vector2.Scale(
                    img.rectTransform.localScale
                    , Vector2.Scale(
                        img.rectTransform.sizeDelta
                        , new Vector2(0.5f, 0) - img.rectTransform.pivot
                        ));
                img.rectTransform.pivot = new Vector2(0.5f, 0f);
                img.rectTransform.anchoredPosition += pos;
                tw = img.transform.DOShakeScale(0.5f, 0.15f, 10, 50, true)
                    .OnComplete(
                        () =>
                        {
                            tw = null;
                        });

                //message receiverは呼び出したいのでpushButton()を呼ぶ前に
                SoundManager.Instance.PlaySE(SoundManager.Instance.getRandomCatSE(ConstData.Instance.cardData.getConstCardDataFromFace(faceID)[0]), 1f);
            }
            // Forwarded even when no shake played, such as while the Spine is drawing and the
            // image is hidden.
            SpinePushButton(name);
        }
    }

    /// <summary>
    /// Also reached from the Spine child through SendMessage; the name argument is ignored and the
    /// message carries "CardCharaIcon" plus the face ID.
    /// </summary>
    private void SpinePushButton(string name)
    {
        if (messageReceiver != null)
        {
            messageReceiver.SendMessage("OnPushButton", "CardCharaIcon" + _faceId.ToString(), SendMessageOptions.DontRequireReceiver);
        }
    }

    /// <summary>
    /// Current shake tween, or null when none is running.
    /// </summary>
    private DG.Tweening.Tweener tw = null;

}
