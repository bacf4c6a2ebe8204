/*
 * Plays a card character's Spine skeleton in UI and clips it with a soft alpha mask. Each Update,
 * while faceID or skeletonAsset is set and the face has changed or no data is loaded, it picks the
 * skeleton data (faceID first, from CardCharaSpineReader, else the inspector asset). It then sorts
 * the animations by name onto tracks and starts coroutines for the random ones. When neither is
 * set, it stops those coroutines, disables the button and clears the skeleton. Start assigns a
 * mask material and caches the root canvas, and SetMask pushes the MaskArea geometry into that
 * material every frame.
 */
using System.Collections.Generic;
using Spine.Unity;
using Spine;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]

/// <summary>
/// カード絵 1 体
/// faceIDを指定するとConstCardDataのIDから名前を引っ張ってきてアニメーションする
/// inspector上でskeletonDataAssetを指定しているとき(スタジオシーン) は従来通りの動作をする
/// </summary>
[RequireComponent(typeof(SkeletonGraphic), typeof(KTUIButton))]
public class CardCharaSpineUI : CardCharaSpineBase
{
    /// <summary>
    /// Load handle for the current faceID, taken from CardCharaSpineReader.Instance in Update; its
    /// resource becomes the skeleton data once loaded.
    /// </summary>
    public ResourceManager<SkeletonDataAsset, SkeletonDataAsset>.ResourceReadAsync reader;
    public SkeletonGraphic skeletonAnimation;
    private Material mat;

    private Canvas cachedCanvas;

    [Tooltip("The area that is to be used as the container.")]
    public RectTransform MaskArea;

    [Tooltip("Texture to be used to do the soft alpha for spine")]
    public Texture AlphaMask;

    [HideInInspector]
    public bool isBattleCutin;

    [Tooltip("Texture to be used to do the soft alpha for spine")]
    public Texture BattleCutinMask;

    [Tooltip("Texture to be used to do the soft alpha for img")]
    public Texture Mask;

    public GameObject SuperRareEff;

    [Tooltip("At what point to apply the alpha min range 0-1"), Range(0, 1)]
    public float CutOff;

    [Tooltip("Implement a hard blend based on the Cutoff")]
    public bool HardBlend;

    [Tooltip("Flip the masks alpha value")]
    public bool FlipAlphaMask;

    [Tooltip("If a different Mask Scaling Rect is given, and this value is true, the area around the mask will not be clipped")]
    public bool DontClipMaskScalingRect;

    private Graphic graphic;
    /// <summary>
    /// Reused buffer for MaskArea's corners so SetMask allocates no array each frame; index 0, the
    /// bottom-left corner, becomes _Translate.
    /// </summary>
    private readonly Vector3[] m_WorldCorners = new Vector3[4];
    private readonly Vector3[] m_CanvasCorners = new Vector3[4];
    private Vector2 maskOffset = Vector2.zero;
    private Vector2 maskScale = Vector2.one;

    private void Update()
    {
        // cachedCanvas is set only by Start and only when a Graphic exists, so SetMask runs only
        // after that setup.
        if (cachedCanvas != null)
        {
            SetMask();
        }

        if (skeletonAnimation == null)
        {
            skeletonAnimation = GetComponent<SkeletonGraphic>();
        }

        if (faceID > 0
            || skeletonAsset != null)
        {
            // _faceID is stored only after a non-null asset is found below, so while a face is
            // still loading this branch reruns every frame until the data arrives.
            if (faceID != _faceID || skeletonAnimation.SkeletonDataAsset == null)
            {
                skeletonAnimation.Clear();

                if (faceID > 0)
                {
                    reader = CardCharaSpineReader.Instance.Get(faceID);

                    // A finished load with no resource means there is nothing to show; an
                    // unfinished load still assigns the resource, which may be null for now and
                    // triggers the early return below.
                    if (reader.IsFinish() && reader.resource == null)
                    {
                        skeletonAnimation.enabled = false;
                    }
                    else
                    {
                        skeletonAnimation.skeletonDataAsset = reader.resource;
                        skeletonAnimation.enabled = true;
                    }
                }
                else
                {
                    skeletonAnimation.skeletonDataAsset = skeletonAsset;
                    skeletonAnimation.enabled = true;
                }

                //アセットがnullだったら終了
                if (skeletonAnimation.SkeletonDataAsset == null) { return; }

                //アニメーション監視リストを初期化
                if (nonLoopCRList != null)
                {
                    for (int i = 0; i < nonLoopCRList.Length; i++)
                    {
                        if (nonLoopCRList[i] != null)
                        {
                            StopCoroutine(nonLoopCRList[i]);
                        }
                    }
                }

                randAnimList = new List<Spine.Animation>();
                loopAnimList = new List<Spine.Animation>();
                interactAnim = null;

                if (button == null) button = gameObject.GetComponent<KTUIButton>();
                button.disable = false;

                _faceID = faceID;

                skeletonAnimation.Initialize(true);
                // Names are tested in this order, so a name holding both random and loop counts as
                // random; the last interact match wins, and each idling match replaces the
                // previous one on track 0.
                foreach (var anim in skeletonAnimation.Skeleton.Data.Animations)
                {
                    if (anim.name.Contains("random"))
                    {
                        randAnimList.Add(anim);
                    }
                    else if (anim.name.Contains("loop"))
                    {
                        loopAnimList.Add(anim);
                    }
                    else if (anim.name.Contains("interact"))
                    {
                        interactAnim = anim;
                    }
                    else if (anim.name.Contains("idling"))
                    {
                        skeletonAnimation.AnimationState.SetAnimation(0, anim, true);
                    }
                }

                //コルーチンリストを作る
                nonLoopCRList = new Coroutine[randAnimList.Count + 1];

                //ループ系のアニメーションをTrack1以後に流す
                int loopIndex = 1;
                foreach (var anim in loopAnimList)
                {
                    skeletonAnimation.AnimationState.SetAnimation(loopIndex, anim, true);
                    loopIndex++;
                }

                //ランダム系のアニメーションはループ系以後のTrack
                randTrackStart = loopIndex;
                // Example: two loop animations take tracks 1 and 2, so with three random ones
                // randTrackStart is 3, randTrackEnd 5 and interactTrackNum 6; with no random ones
                // randTrackEnd is one below randTrackStart.
                randTrackEnd = loopIndex + randAnimList.Count - 1;
                for (int i = 0; i < randAnimList.Count; i++)
                {
                    nonLoopCRList[i] = StartCoroutine(randAnimate(i + randTrackStart, randAnimList[i]));
                }

                //InteractはRand以後のTrackNumに流す
                interactTrackNum = randTrackEnd + 1;

                // Toggling enabled makes Unity run the component's disable and enable handlers
                // again, now with the new skeleton data.
                skeletonAnimation.enabled = false;
                skeletonAnimation.enabled = true;
            }
        }
        //無効な時SkeletonAnimationを初期化
        else
        {
            // Teardown runs only when a face was being shown, and resetting _faceID to 0 keeps it
            // from repeating on later frames.
            if (_faceID > 0)
            {
                if (nonLoopCRList != null)
                {
                    for (int i = 0; i < nonLoopCRList.Length; i++)
                    {
                        if (nonLoopCRList[i] != null)
                        {
                            StopCoroutine(nonLoopCRList[i]);
                        }
                    }
                }

                if (button != null) button.disable = true;
                if (skeletonAnimation != null)
                {
                    skeletonAnimation.skeletonDataAsset = null;
                    skeletonAnimation.Clear();
                }

                _faceID = 0;
            }
            skeletonAnimation.enabled = false;
        }
    }

    protected override IEnumerator animate(int trackNum, Spine.Animation anim)
    {
        var track = skeletonAnimation.AnimationState.SetAnimation(trackNum, anim, false);
        yield return new WaitWhile(() =>
        {
            // Alpha is 2·sin(π·time/end) capped at 1, so the clip fades in over its first sixth
            // and out over its last sixth; at one twelfth of the way it is about 0.52.
            track.Alpha = Mathf.Min(Mathf.Sin(Mathf.PI * track.AnimationTime / track.AnimationEnd) * 2.0f, 1.0f);
            return !track.IsComplete;
        });
        skeletonAnimation.AnimationState.ClearTrack(trackNum);
        // Track i + randTrackStart maps back to slot i, which is where Update stored the coroutine
        // for random animation i.
        nonLoopCRList[trackNum - randTrackStart] = null;
    }

    void Start()
    {
        // MaskArea is always replaced by this object's own RectTransform, whatever the inspector
        // held.
        MaskArea = GetComponent<RectTransform>();
        graphic = GetComponent<Graphic>();
        if (graphic != null)
        {
            mat = new Material(Shader.Find("Spine/Spine-SkeletonGraphic-Mask"));
            graphic.material = mat;
            cachedCanvas = graphic.canvas.rootCanvas;
        }
    }

    private void SetMask()
    {
        MaskArea.GetWorldCorners(m_WorldCorners);
        Material material = graphic.materialForRendering;
        
        if (isBattleCutin)
        {
            material.SetTexture("_AlphaMask", BattleCutinMask);
        }
        else
        {
            material.SetTexture("_AlphaMask", AlphaMask);
        }
        // Canvas scale divided by the rect's world size gives the reciprocal of its size in canvas
        // units. For example, a canvas scale of 0.01 and a 200-wide rect with lossy scale 0.01
        // give 0.01 / 2 = 1/200, which maps the rect's width to 0..1.
        material.SetVector("_Scale", new Vector2(cachedCanvas.transform.localScale.x / (MaskArea.rect.size.x * MaskArea.lossyScale.x), cachedCanvas.transform.localScale.y / (MaskArea.rect.size.y * MaskArea.lossyScale.y)));
        material.SetFloat("_Rotate", MaskArea.rotation.eulerAngles.z);
        material.SetVector("_Translate", m_WorldCorners[0] / cachedCanvas.transform.localScale.x);
        material.SetFloat("_HardBlend", HardBlend ? 1 : 0);
        material.SetInt("_FlipAlphaMask", FlipAlphaMask ? 1 : 0);
        material.SetInt("_NoOuterClip", DontClipMaskScalingRect ? 1 : 0);
        material.SetFloat("_CutOff", CutOff);
    }
}
