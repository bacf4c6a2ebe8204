/*
 * Drives a Spine skeleton for one card character. Update loads skeleton data for faceID or an
 * inspector-set asset, sorts its animations by name into idle, looping, random and interactive
 * groups, and gives each group its own range of tracks. Random animations replay endlessly from
 * coroutines after random waits, and a tap plays the interactive animation once. Each one-shot
 * coroutine is stored in nonLoopCRList at trackNum minus randTrackStart, so it can be stopped or
 * checked for being busy. The base class holds this shared bookkeeping and the enable, disable and
 * tap handling; the subclass does the loading and playback.
 */
using System.Collections.Generic;
using Spine.Unity;
using UnityEngine;
using Spine;
using System.Collections;

public abstract class CardCharaSpineBase : MonoBehaviour
{
    [Header("Debug use only")]
    public SkeletonDataAsset skeletonAsset;
    [Header("")]
    public int faceID;
    /// <summary>
    /// Face ID last set up; a mismatch with faceID triggers a rebuild.
    /// </summary>
    protected int _faceID;

    protected List<Spine.Animation> randAnimList;

    /// <summary>
    /// One slot per random animation, then a final slot for the interactive animation; a non-null
    /// slot means that track is busy.
    /// </summary>
    protected Coroutine[] nonLoopCRList;
    protected List<Spine.Animation> loopAnimList;
    protected Spine.Animation interactAnim;

    protected int interactTrackNum;
    protected int randTrackStart;
    protected int randTrackEnd;

    protected KTUIButton button;

    /// <summary>
    /// Waits a random GameMath.randF(1, 8) seconds and plays once, then restarts itself into the
    /// same slot, repeating until stopped.
    /// </summary>
    protected virtual IEnumerator randAnimate(int trackNum, Spine.Animation anim)
    {
        float rand = GameMath.randF(1.0f, 8.0f);
        yield return new WaitForSeconds(rand);
        yield return animate(trackNum, anim);
        nonLoopCRList[trackNum - randTrackStart] = StartCoroutine(randAnimate(trackNum, anim));
    }

    /// <summary>
    /// The base version plays nothing; CardCharaSpine overrides it.
    /// </summary>
    protected virtual IEnumerator animate(int trackNum, Spine.Animation anim)
    {
        return null;
    }

    /// <summary>
    /// A tap starts the interactive animation only while its slot is empty, so repeated taps don't
    /// restart it; it then plays a sound from the card data and notifies the parent icon through
    /// SpinePushButton.
    /// </summary>
    protected virtual void OnPushButton(string name)
    {
        if ((name == gameObject.name)
            && nonLoopCRList[interactTrackNum - randTrackStart] == null
            && interactAnim != null)
        {
            nonLoopCRList[interactTrackNum - randTrackStart] = StartCoroutine(animate(interactTrackNum, interactAnim));
            //message receiverは呼び出したいのでpushButton()を呼ぶ前に
            SoundManager.Instance.PlaySE(SoundManager.Instance.getRandomCatSE(ConstData.Instance.cardData.getConstCardDataFromFace(faceID)[0]), 1f);
            transform.parent.gameObject.SendMessage("SpinePushButton", name, SendMessageOptions.DontRequireReceiver);
        }
    }

    void OnEnable()
    {
        //停止したランダム系のコルーチンを再開
        if (nonLoopCRList != null && randAnimList != null && (faceID > 0 || skeletonAsset != null))
        {
            for (int i = 0; i < randAnimList.Count; i++)
            {
                nonLoopCRList[i] = StartCoroutine(randAnimate(i + randTrackStart, randAnimList[i]));
            }
        }
    }

    void OnDisable()
    {
        //コルーチンを 配列から外す
        if (nonLoopCRList != null && nonLoopCRList.Length > 0)
        {
            // Frees the interactive slot so a tap can start it again after re-enabling.
            nonLoopCRList[interactTrackNum - randTrackStart] = null;
        }
    }
}

/// <summary>
/// カード絵 1 体
/// faceIDを指定するとConstCardDataのIDから名前を引っ張ってきてアニメーションする
/// inspector上でskeletonDataAssetを指定しているとき(スタジオシーン) は従来通りの動作をする
/// </summary>
[RequireComponent(typeof(SkeletonAnimation), typeof(KTUIButton), typeof(BoxCollider2D))]
public class CardCharaSpine : CardCharaSpineBase
{
    private SkeletonAnimation skeletonAnimation;

    private void Update()
    {
        if (faceID > 0
            || skeletonAsset != null)
        {
            if (skeletonAnimation == null)
            {
                skeletonAnimation = GetComponent<SkeletonAnimation>();
            }

            // Rebuilds when the face changes or the data asset is missing; a missing asset returns
            // early and is retried on the next frame.
            if (faceID != _faceID || skeletonAnimation.skeletonDataAsset == null)
            {
                skeletonAnimation.skeletonDataAsset = null;
                skeletonAnimation.AnimationName = string.Empty;

                if (faceID > 0)
                {
                    skeletonAnimation.skeletonDataAsset = CardCharaSpineReader.Instance.Get(faceID).resource;
                }
                else
                {
                    skeletonAnimation.skeletonDataAsset = skeletonAsset;
                }

                //アセットがnullだったら終了
                if (skeletonAnimation.SkeletonDataAsset == null) { return; }

                //アニメーション監視リストを初期化
                if (nonLoopCRList != null)
                {
                    // Stops the previous face's random and interactive coroutines before the lists
                    // are replaced.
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

                // Stays 0 for an inspector asset with faceID 0, which then matches faceID and
                // prevents further rebuilds.
                _faceID = faceID;

                skeletonAnimation.Initialize(true);
                skeletonAnimation.ClearState();
                // Names are checked in the order random, loop, interact, idling, so a name
                // matching several goes to the first group. Only the last interact animation is
                // kept, and idling plays looped on track 0.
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
                        skeletonAnimation.state.SetAnimation(0, anim, true);
                    }
                }

                //コルーチンリストを作る
                nonLoopCRList = new Coroutine[randAnimList.Count + 1];

                //ループ系のアニメーションをTrack1以後に流す
                int loopIndex = 1;
                // Loops fill tracks from 1; e.g. two loops and three randoms put the loops on
                // tracks 1–2, the randoms on 3–5 (slots 0–2) and interact on 6 (slot 3). With no
                // randoms, randTrackEnd is randTrackStart minus one and interact still lands in
                // slot 0.
                foreach (var anim in loopAnimList)
                {
                    skeletonAnimation.state.SetAnimation(loopIndex, anim, true);
                    loopIndex++;
                }

                //ランダム系のアニメーションはループ系以後のTrack
                randTrackStart = loopIndex;
                randTrackEnd = loopIndex + randAnimList.Count - 1;
                for (int i = 0; i < randAnimList.Count; i++)
                {
                    nonLoopCRList[i] = StartCoroutine(randAnimate(i + randTrackStart, randAnimList[i]));
                }

                //InteractはRand以後のTrackNumに流す
                interactTrackNum = randTrackEnd + 1;
            }
        }
        //無効な時SkeletonAnimationを初期化
        else if (_faceID > 0)
        {
            // The face was cleared after one was set up: coroutines stop, taps are disabled and
            // the skeleton is emptied once, and _faceID then marks it as torn down.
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
                skeletonAnimation.ClearState();
                skeletonAnimation.Initialize(true);
            }

            _faceID = 0;
        }
    }

    protected override IEnumerator animate(int trackNum, Spine.Animation anim)
    {
        // Plays once on the given track with a fade: alpha is min(2·sin(π·t/end), 1), so it rises
        // to full over the first sixth and falls over the last sixth; at the midpoint it is min(2,
        // 1) = 1.
        var track = skeletonAnimation.state.SetAnimation(trackNum, anim, false);
        Debug.Log("Plays " + anim.name);
        yield return new WaitWhile(() =>
        {
            track.Alpha = Mathf.Min(Mathf.Sin(Mathf.PI * track.AnimationTime / track.AnimationEnd) * 2.0f, 1.0f);
            return !track.IsComplete;
        });
        // Clearing the track and the slot lets the next random run or tap start.
        skeletonAnimation.state.ClearTrack(trackNum);
        nonLoopCRList[trackNum - randTrackStart] = null;
    }
}
