/*
 * Loading screen that shows a progress bar with percent text, a carousel of cat cards with page
 * toggles, and a row of running cats that scrolls in a loop. Start saves the cats' start position
 * and resets progress to 0. After that, Update starts the cat tween whenever none is active.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI.Extensions;

public class DownloadAnime : MonoBehaviour
{
    [SerializeField]
    private CardDisplay cardDisplayPrefab;
    [SerializeField]
    private KTUIToggle feedPagePrefab;
    [SerializeField]
    private HorizontalScrollSnap scrollSnap;
    [SerializeField]
    private PaginationManager pagination;

    [SerializeField]
    private UnityEngine.UI.Image loadingBarImage;
    [SerializeField]
    private RectTransform runningCats;
    [SerializeField]
    private TMPro.TextMeshProUGUI progressText;

    private Vector3 runningCatsInitPos;

    private Tweener tw;

    private bool init;

    private int[] displayCatIds = new int[]{};

    void Start()
    {
        this.runningCatsInitPos = this.runningCats.anchoredPosition3D;
        this.SetProgress(0);
    }

    void Update()
    {
        // After the first start, OnComplete replaces tw with the next loop, so tw is null again
        // only after StopRunningCats kills the tween.
        if(this.tw == null)
        {
            this.AnimateRunningCats();
        }
    }

    public void SetLoadingCats(params int[] catIds)
    {
        // Cards and pages are built once; later calls only jump back to the first screen.
        if(!this.init)
        {
            // A null list hides the carousel and leaves init false, so a later call can still
            // build it.
            if(catIds == null)
            {
                this.scrollSnap.gameObject.SetActive(false);
                return;
            }

            foreach (var catId in catIds)
            {
                var cardDisplay = Instantiate<CardDisplay>(this.cardDisplayPrefab);
                // catId is used directly as an index into cardData.
                cardDisplay.Init(ConstData.Instance.cardData[catId]);
                this.scrollSnap.AddChild(cardDisplay.gameObject);

                // Each card gets one pagination toggle in the same group, so page count matches
                // card count.
                var page = Instantiate<KTUIToggle>(this.feedPagePrefab, this.pagination.transform);
                page.Group = this.pagination;
            }

            // The infinite-scroll component is set up only after all cards are added.
            this.scrollSnap.GetComponent<UI_InfiniteScroll>().Init();

            this.init = true;
        }

        this.scrollSnap.GoToScreen(0);
    }

    public void SetProgress(float progress)
    {
        var clampValue = Mathf.Clamp01(progress);
        this.loadingBarImage.fillAmount = clampValue;
        // The "#0%" format multiplies by 100, so 0.5 shows as "50%".
        this.progressText.text = (clampValue).ToString("#0%");
    }

    private void StopRunningCats()
    {
        if(this.tw != null)
        {
            this.tw.Kill();
            this.tw = null;
        }
    }

    private void AnimateRunningCats()
    {
        this.runningCats.anchoredPosition3D = this.runningCatsInitPos;
        // DOMoveX moves the world-space X to 10 over 7 seconds at linear speed. On completion the
        // same method snaps the cats back to the saved position and starts again.
        this.tw = this.runningCats.DOMoveX(10f, 7f, false).SetEase(Ease.Linear).OnComplete(this.AnimateRunningCats);
    }
}
