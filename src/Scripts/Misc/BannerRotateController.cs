/*
 * Carousel of five banners held in five slots, each with its own position, scale and alpha; slot 2
 * is the centered front one. bannerGameObjects is kept in slot order: Scroll tweens each banner to
 * its new slot and then rebuilds the array. currentItem is the selected item, 0 to 4 with
 * wrap-around, and callers update it after Scroll. Tapping the selected banner opens a lottery,
 * and tapping any other banner scrolls to it.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using System;

public class BannerRotateController : MonoBehaviour
{
    /// <summary>
    /// Holds exactly five buttons, where the array index is the banner's current slot.
    /// </summary>
    public KTUIButton[] bannerGameObjects = null;
    public Ease easeType = Ease.OutExpo;
    public SnapButtonList snapButtonListScript;

    private Sequence scrollSeq = null;
    private int currentItem = 0;

    /// <summary>
    /// Slot 2 sits in front at z -1, and the other slots are mirrored on each side of it.
    /// </summary>
    private Vector3[] positions = new Vector3[] {
        new Vector3(-2, -.54f, 0), new Vector3(-1.4f, -0.27f, -0.1f), new Vector3(0, 0, -1), new Vector3(1.4f, -0.27f, -0.1f), new Vector3(2, -.54f, 0)
    };
    private Vector3[] scales = new Vector3[] {
        new Vector3(.25f, .25f, 1), new Vector3(.3f, .3f, 1), new Vector3(.4f, .4f, 1), new Vector3(.3f, .3f, 1), new Vector3(.25f, .25f, 1)
    };
    /// <summary>
    /// Alphas per slot: the outer slots are fully transparent and the center is opaque.
    /// </summary>
    private float[] alphas = new float[] {
        0, 0.6f, 1, 0.6f, 0
    };

    public void Start()
    {
        // The starting colors match the alphas table; slot 2 keeps its own color.
        bannerGameObjects[0].GetComponent<Image>().color = new Color(1f, 1f, 1f, 0);
        bannerGameObjects[1].GetComponent<Image>().color = new Color(1f, 1f, 1f, 0.6f);
        bannerGameObjects[3].GetComponent<Image>().color = new Color(1f, 1f, 1f, 0.6f);
        bannerGameObjects[4].GetComponent<Image>().color = new Color(1f, 1f, 1f, 0);

        bannerGameObjects[0].GetComponent<KTUIButton>().mouseProcessType = MouseProcessType.Flick;
        bannerGameObjects[1].GetComponent<KTUIButton>().mouseProcessType = MouseProcessType.Flick;
        bannerGameObjects[2].GetComponent<KTUIButton>().mouseProcessType = MouseProcessType.Flick;
        bannerGameObjects[3].GetComponent<KTUIButton>().mouseProcessType = MouseProcessType.Flick;
        bannerGameObjects[4].GetComponent<KTUIButton>().mouseProcessType = MouseProcessType.Flick;

        snapButtonListScript.init(5);
    }

    public void Update()
    {
    }

    public void OnPushButton(string name)
    {
            if (name == "scrRgt")
            {
                // Moves the selection forward with wrap-around, so 4 becomes 0.
                int newTarget = currentItem + 1 < 5 ? currentItem + 1 : 0;
                snapButtonListScript.DisableButton(newTarget, currentItem);
                Scroll(1);
                currentItem = newTarget;
            }
            else if (name == "scrLft")
            {
                // Moves the selection back with wrap-around, so 0 becomes 4.
                int newTarget = currentItem - 1 >= 0 ? currentItem - 1 : 4;
                snapButtonListScript.DisableButton(newTarget, currentItem);
                Scroll(-1);
                currentItem = newTarget;
            }
            else if (name.StartsWith("Banner"))
            {
                // "Banner3" parses to 3; a suffix that isn't a number makes Int32.Parse throw.
                int num = Int32.Parse(name.Replace("Banner", ""));
                // Only the selected banner opens a lottery: item 4 opens type 1, item 1 opens type
                // 2, and any other item opens type 0.
                if (num == currentItem)
                {
                    if (num == 4)
                    {
                        CationGameController.Instance.SceneReply_Lottery(1);
                    }
                    else if (num == 1)
                    {
                        CationGameController.Instance.SceneReply_Lottery(2);
                    }
                    else
                    {
                        CationGameController.Instance.SceneReply_Lottery(0);
                    }
                }
                else
                {
                    ScrollToItem(num);
                }
            }
    }

    public void OnSideSwipe(bool isRight)
    {
        // A right swipe steps back like scrLft, and a left swipe steps forward like scrRgt.
        if (isRight)
        {
            int newTarget = currentItem - 1 >= 0 ? currentItem - 1 : 4;
            snapButtonListScript.DisableButton(newTarget, currentItem);
            Scroll(-1);
            currentItem = newTarget;
        }
        else
        {
            int newTarget = currentItem + 1 < 5 ? currentItem + 1 : 0;
            snapButtonListScript.DisableButton(newTarget, currentItem);
            Scroll(1);
            currentItem = newTarget;
        }
    }

    public void ScrollToItem(int num)
    {
        if (currentItem != num)
        {
            snapButtonListScript.DisableButton(num, currentItem);
            // The difference is read modulo 5: +1 or -4 means one step forward, and +2 or -3 means
            // two. Example: going from 4 to 0 gives -4, so Scroll(1). Every non-zero difference
            // between 0..4 values falls into exactly one branch.
            if (num - currentItem == 1 || num - currentItem == -4)
            {
                Scroll(1);
            }
            else if (num - currentItem == 2 || num - currentItem == -3)
            {
                Scroll(2);
            }
            else if (currentItem - num == 1 || currentItem - num == -4)
            {
                Scroll(-1);
            }
            else if (currentItem - num == 2 || currentItem - num == -3)
            {
                Scroll(-2);
            }
            currentItem = num;
        }
    }

    /// <summary>
    /// To scroll negative, i.e. in left direction, use negative numbers.
    /// To scroll positive, i.e. in right direction, use positive numbers.
    /// eg. Scroll(1). Scroll(-1).
    /// Starting point is currentItem. Therefore, you need to update the value of currentItem yourself if you want to update the correct position.
    /// </summary>
    /// <param name="spaces"></param>
    public void Scroll(int spaces)
    {
        SoundManager.Instance.PlaySE(SE_ID.Global_Flick);
        KTUIButton[] tempBannerGameObjects = new KTUIButton[5];
        scrollSeq = DOTween.Sequence();

        for (int i = 0; i < 5; i++)
        {
            KTUIButton target = bannerGameObjects[i];
            int pos = 0;
            if (spaces > 0)
            {
                // The banner in slot i moves to slot i - spaces with wrap-around. With spaces 1,
                // slot 0 goes to 4 and slot 2 goes to 1.
                pos = i - spaces >= 0 ? i - spaces : i + (5 - spaces);
            }
            else
            {
                // With negative spaces the banner moves to slot i - spaces with wrap-around. With
                // -1, slots 0–3 move up by one and slot 4 goes to 0; with -2, slot 3 goes to 0 and
                // slot 4 goes to 1.
                pos = i < 5 + spaces ? i - spaces : i - (5 + spaces);
            }
            scrollSeq.Join(target.transform.DOLocalMove(positions[pos], 0.2f).OnComplete(target.ResetPositionOrg).SetEase(easeType));
            scrollSeq.Join(target.transform.DOScale(scales[pos], 0.2f).SetEase(easeType));
            scrollSeq.Join(target.GetComponent<SpriteRenderer>().DOFade(alphas[pos], 0.2f).SetEase(easeType));
            tempBannerGameObjects[pos] = target;

            // Banners in the outer, invisible slots are disabled, so only the three visible ones
            // can be pressed.
            if (pos == 0 || pos == 4)
            {
                target.disable = true;
            }
            else
            {
                target.disable = false;
            }
        }
        // The array is replaced so that each index again matches the slot its banner now occupies.
        bannerGameObjects = tempBannerGameObjects;
    }
}
