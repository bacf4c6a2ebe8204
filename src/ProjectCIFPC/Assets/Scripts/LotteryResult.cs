/*
 * Shows the result of a lottery draw. It reads the drawn card IDs from GameWorkData, preloads card
 * images and either the single-draw or the ten-draw flash clips, and plays them. Frame callbacks
 * from the cat clip drive the sounds and pickup effects, then hand off to CardSplash for one card
 * or to a grid of LotteryStill faces for several. The faces are revealed in order, pausing on each
 * new card until Continue resumes them, and then the menu slides in. "Again" prices a repeat draw,
 * checks the balance and opens a yes/no popup whose yes calls OnDrawLottery; that sends the
 * request, overwrites the shared result data and reloads this scene. Tutorial state changes the
 * flow: three-card draws use the ten-card layout, and once cards are confirmed the tutorial dialog
 * and battle take over.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using four.Runtime;
using FTRuntime;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class LotteryResult : SceneMainBase
{
    /// <summary>
    /// Instantiated once per card under cardPanel by InitResult when the result has several cards.
    /// </summary>
    public LotteryStill lotteryStillPrefab;
    
    /// <summary>
    /// Sprites for the "Again" button, chosen in OnStart by draw count, currency and whether the
    /// language is ZH_TW.
    /// </summary>
    [SerializeField] private Sprite btnMikuji1;
    [SerializeField] private Sprite btnMikujiPaid1;
    [SerializeField] private Sprite btnMikuji10;
    [SerializeField] private Sprite btnMikuji11;
    [SerializeField] private Sprite btnMikujiPaid11;
    [SerializeField] private Sprite btnMikuji1TW;
    [SerializeField] private Sprite btnMikujiPaid1TW;
    [SerializeField] private Sprite btnMikuji10TW;
    [SerializeField] private Sprite btnMikuji11TW;
    [SerializeField] private Sprite btnMikujiPaid11TW;
    /// <summary>
    /// Cloned by CreatePopup each time "Again" passes its balance check.
    /// </summary>
    [SerializeField] private KTUIYesNo lotteryBuyPopup;
    [SerializeField] private Transform pickupEffectParent;
    [SerializeField] private Transform cardPanel;
    [SerializeField] private Transform mainClip1Parent;
    [SerializeField] private Transform mainClip2Parent;
    [SerializeField] private Transform catClipParent;
    /// <summary>
    /// Reveals the single card of a one-card draw, and each new card during a multi-card reveal;
    /// Continue reads and sets its phase.
    /// </summary>
    [SerializeField] private CardSplash cardSplash;
    /// <summary>
    /// Title, resource and command start offset and transparent in OnStart, and OnDisplayMenu
    /// slides and fades them in.
    /// </summary>
    [SerializeField] private RectTransform title;
    [SerializeField] private RectTransform resource;
    [SerializeField] private RectTransform command;
    [SerializeField] private CanvasGroup warning;
    [SerializeField] private CanvasGroup againGroup;
    [SerializeField] private Image againButton;
    /// <summary>
    /// Its sprite also acts as state: CreatePopup compares it against the currency icons to pick
    /// which balance to check and which message to show.
    /// </summary>
    [SerializeField] private Image againCurrency;
    [SerializeField] private GameObject againPaidIcon;
    /// <summary>
    /// Holds the displayed cost; CreatePopup formats this text into the popup body rather than
    /// recomputing it.
    /// </summary>
    [SerializeField] private TextMeshProUGUI againCost;
    [SerializeField] private Image againIcon;
    /// <summary>
    /// Hidden by OnDisplayMenu once the menu is up.
    /// </summary>
    [SerializeField] private GameObject continueButton;
    /// <summary>
    /// Turned on by OnDisplayMenu while the tutorial is incomplete; its press arrives as the
    /// "TutorialScreenBlock" button.
    /// </summary>
    [SerializeField] private GameObject tutorialScreenBlock;
    
    public GameObject limitedUse;
    /// <summary>
    /// Shown only when the lottery's guaranteedRank is 7.
    /// </summary>
    public GameObject kiramekiConfirmed;
    
    [SerializeField] private Sprite kichiIcon;
    [SerializeField] private Sprite fukuIcon;
    [SerializeField] private Sprite kobanIcon;
    [SerializeField] private Sprite nyapoIcon;
    
    /// <summary>
    /// Indexed by card rank minus one, so the seven slots cover ranks 1 to 7; any other rank is out
    /// of range.
    /// </summary>
    public GameObject[] pickupEffectPrefab = new GameObject[7];
    public GameObject[] resultEffectPrefab = new GameObject[7];
    /// <summary>
    /// Filled by ReadFlash: six clips for a single draw, eight for a multi-card draw.
    /// </summary>
    private SwfClip[] mainClipOne = new SwfClip[6];
    private SwfClip[] mainClipTen = new SwfClip[8];
    /// <summary>
    /// Only the cat clip has a frame handler attached, so its frames drive the whole intro.
    /// </summary>
    private SwfClip catClipOne;
    private SwfClip catClipTen;
    /// <summary>
    /// Parallel to the result's cardIDList; filled by InitResult.
    /// </summary>
    private List<ConstCardData> cardDataList = new List<ConstCardData>();
    private List<LotteryStill> lotteryStillList = new List<LotteryStill>();
    /// <summary>
    /// Pickup effects added at the key frames; Continue and frame 214 stop their particles.
    /// </summary>
    private List<GameObject> pickupEffectList = new List<GameObject>();
    /// <summary>
    /// Index of the next LotteryStill to reveal; it persists across DisplayFace calls so a reveal
    /// paused on a new card resumes from there.
    /// </summary>
    private int currentID;
    /// <summary>
    /// False until DisplayFace first runs; on later runs it means the previous run stopped on a new
    /// card, which must be shown with DisplayFaceNew before continuing.
    /// </summary>
    private bool tenDrawInit;
    /// <summary>
    /// Zero while the intro clips play; set to 1 at frame 145 (single) or 220 (multi), after which
    /// Continue no longer skips the intro.
    /// </summary>
    private int phase;
    /// <summary>
    /// Blocks a second request while Send is waiting on the network.
    /// </summary>
    private bool isSending;
    /// <summary>
    /// Set just before the scene reloads for a redraw, so OnDestroyCalled leaves the static
    /// reference alone.
    /// </summary>
    private bool isRedraw;
    /// <summary>
    /// Anchored positions for two rows of five faces; also used for the three-card tutorial draw,
    /// which takes the first three.
    /// </summary>
    private Vector2[] facePos10 = {
        new Vector2(135f, -96f),
        new Vector2(335f, -52f),
        new Vector2(535f, -40f),
        new Vector2(735f, -52f),
        new Vector2(935f, -96f),
        new Vector2(135f, -300f),
        new Vector2(335f, -256f),
        new Vector2(535f, -244f),
        new Vector2(735f, -256f),
        new Vector2(935f, -300f)
    };

    /// <summary>
    /// Positions for eleven faces: six in the top row, five in the bottom.
    /// </summary>
    private Vector2[] facePos11 = {
        new Vector2(35f, -104f),
        new Vector2(235f, -56f),
        new Vector2(435f, -40f),
        new Vector2(635f, -40f),
        new Vector2(835f, -56f),
        new Vector2(1035f, -104f),
        new Vector2(135f, -300f),
        new Vector2(335f, -256f),
        new Vector2(535f, -244f),
        new Vector2(735f, -256f),
        new Vector2(935f, -300f)
    };

    /// <summary>
    /// Created in OnStart only while the tutorial is incomplete; tutorialRedraw and
    /// showTutorialAFterCardsConfirmed rely on it.
    /// </summary>
    private GameObject tutorialBlock;
    
    private static LotteryResult lotteryResult;

    /// <summary>
    /// Caches the first LotteryResult found in the scene. Unity's bool conversion treats a
    /// destroyed object as false, so a stale reference left by a redraw is looked up again.
    /// </summary>
    public static LotteryResult Instance()
    {
        if (!lotteryResult)
        {
            lotteryResult = FindObjectOfType(typeof(LotteryResult)) as LotteryResult;

            if (!lotteryResult)
            {
                Debug.LogError("There needs to be one active LotteryResult script on a GameObject in your scene.");
            }
        }
        
        return lotteryResult;
    }
    
    /// <summary>
    /// In tutorial state CARDS_CONFIRMED it only starts the tutorial follow-up and skips all result
    /// setup. Otherwise, when there are cards, it configures the "Again" button, hides the menu and
    /// builds the card views.
    /// </summary>
    protected override void OnStart()
    {
        base.OnStart();
        
        SoundManager.Instance.PlayBGM(BGM_PACK_ID.G_07);

        if (!GameData.Instance.playerData.isTutorialComplete())
        {
            tutorialBlock = Instantiate(KTUIRoot.Instance.tutorialBlockObject);
            if (GameData.Instance.playerData.getTutorialState() == TutorialState.CARDS_CONFIRMED)
            {
                StartCoroutine(showTutorialAFterCardsConfirmed());
            }
        }

        if (GameData.Instance.playerData.getTutorialState() != TutorialState.CARDS_CONFIRMED)
        {
            PlayerItemData itemData = GameData.Instance.playerItemData;
            LotteryData currentLData = GameWorkData.Instance.dataLotteryGacha.LotteryGachaResultData.lotteryData;

            if (GameWorkData.Instance.dataLotteryGacha.LotteryGachaResultData.cardIDList.Count > 0)
            {
                againPaidIcon.SetActive(currentLData.bRequireKobanPaid);
                
                kiramekiConfirmed.SetActive(currentLData.guaranteedRank == 7);

                // Any multi-card result, including an 11-card or three-card one, is priced as ten
                // draws: with nPrice 300 the cost text becomes "3,000".
                if (GameWorkData.Instance.dataLotteryGacha.LotteryGachaResultData.cardIDList.Count > 1)
                {
                    if (currentLData.bRequireKobanPaid)
                    {
                        againCurrency.sprite = kobanIcon;
                        againCost.text = (currentLData.nPrice * 10).ToString("N0");
                        againButton.sprite = LocalizationManager.GetLanguage() == Language.ZH_TW
                            ? btnMikujiPaid11TW
                            : btnMikujiPaid11;
                    }
                    else if (currentLData.bRequireKoban)
                    {
                        againCurrency.sprite = kobanIcon;
                        againCost.text = (currentLData.nPrice * 10).ToString("N0");
                        againButton.sprite = LocalizationManager.GetLanguage() == Language.ZH_TW
                            ? btnMikuji11TW
                            : btnMikuji11;
                    }
                    else
                    {
                        againCurrency.sprite = nyapoIcon;
                        againCost.text = (currentLData.nPrice * 10).ToString("N0");
                        againButton.sprite = LocalizationManager.GetLanguage() == Language.ZH_TW
                            ? btnMikuji10TW
                            : btnMikuji10;
                    }
                }
                else
                {
                    if (currentLData.bRequireKobanPaid)
                    {
                        againCurrency.sprite = kobanIcon;
                        againCost.text = (currentLData.nPrice).ToString("N0");
                        againButton.sprite = LocalizationManager.GetLanguage() == Language.ZH_TW
                            ? btnMikujiPaid1TW
                            : btnMikujiPaid1;
                    }
                    else
                    {
                        // The single non-paid koban draw prefers 5 kichi, then 1 fuku, then the
                        // koban price. With nKichi 4 and nFuku 2 it shows the fuku icon and "1".
                        if (currentLData.bRequireKoban)
                        {
                            if (itemData.nKichi >= 5)
                            {
                                againCurrency.sprite = kichiIcon;
                                againCost.text = "5";
                            }
                            else if (itemData.nFuku >= 1)
                            {
                                againCurrency.sprite = fukuIcon;
                                againCost.text = "1";
                            }
                            else
                            {
                                againCurrency.sprite = kobanIcon;
                                againCost.text = (currentLData.nPrice).ToString("N0");
                            }
                        }
                        else
                        {
                            againCurrency.sprite = nyapoIcon;
                            againCost.text = (currentLData.nPrice).ToString("N0");
                        }

                        againButton.sprite = LocalizationManager.GetLanguage() == Language.ZH_TW
                            ? btnMikuji1TW
                            : btnMikuji1;
                    }
                }

                // Start offsets and zero alpha; OnDisplayMenu animates X to 46, 10 and 0 and fades
                // each to 1.
                title.anchoredPosition = new Vector2(-346f, -19f);
                title.GetComponent<CanvasGroup>().alpha = 0f;
                resource.anchoredPosition = new Vector2(-280f, 10f);
                resource.GetComponent<CanvasGroup>().alpha = 0f;
                command.anchoredPosition = new Vector2(102f, 0f);
                command.GetComponent<CanvasGroup>().alpha = 0f;
                warning.alpha = 0f;
                againGroup.alpha = 0f;
                againIcon.color = againIcon.color.SetAlpha(0f);

                // Runs after the button setup, whatever the draw count.
                InitResult();
            }
        }
    }
    
    /// <summary>
    /// More than one card loads the ten-draw clips, and one card loads the single set. In
    /// CARDS_CONFIRMED nothing is loaded and the loading flag is simply cleared so buttons respond.
    /// </summary>
    protected override void GetReady()
    {
        if (GameData.Instance.playerData.getTutorialState() != TutorialState.CARDS_CONFIRMED)
        {
            if (GameWorkData.Instance.dataLotteryGacha.LotteryGachaResultData.cardIDList.Count > 1)
            {
                StartCoroutine(ReadFlash(false));
            }
            else
            {
                StartCoroutine(ReadFlash(true));
            }
        }
        else
        {
            isInitialLoading = false;
        }
    }
    
    protected override void OnDestroyCalled()
    {
        // During a redraw the static reference is kept; Instance() still finds the new object
        // through Unity's destroyed-object check.
        if (!isRedraw)
        {
            lotteryResult = null;
        }
        
        base.OnDestroyCalled();
    }
    
    /// <summary>
    /// Presses are ignored until ReadFlash (or GetReady in the tutorial) clears isInitialLoading.
    /// </summary>
    public void OnPushButton(string name)
    {
        if (isInitialLoading)
        {
            return;
        }
        
        switch (name)
        {
            case "Back":
                CationGameController.Instance.SceneReply_Lottery(GameWorkData.Instance.dataLotteryGacha.LotteryGachaResultData.lotteryData.nID);
                break;

            case "Continue":

                // For a single card in the intro past frame 5, every clip jumps to frame 145,
                // where OnChangeCurrentFrameOne starts the splash. Otherwise, including the first
                // five frames, the press goes to cardSplash.
                if (GameWorkData.Instance.dataLotteryGacha.LotteryGachaResultData.cardIDList.Count == 1)
                {
                    if (phase == 0 && catClipOne != null && catClipOne.currentFrame > 5)
                    {
                        foreach (SwfClip mainClip in mainClipOne)
                        {
                            if (mainClip != null)
                            {
                                mainClip.currentFrame = 145;
                            }
                        }
                        catClipOne.currentFrame = 145;
                    }
                    else
                    {
                        cardSplash.RunOneDrawAnimation();
                    }
                }
                else
                {
                    // The multi-card skip jumps to frame 220 and stops the particles that frame
                    // 214 would have stopped.
                    if (phase == 0 && catClipTen != null && catClipTen.currentFrame > 5)
                    {
                        foreach (SwfClip mainClip in mainClipTen)
                        {
                            if (mainClip != null)
                            {
                                mainClip.currentFrame = 220;
                            }
                        }
                        catClipTen.currentFrame = 220;
                        foreach (GameObject pickupEffect in pickupEffectList)
                        {
                            pickupEffect.GetComponentInChildren<ParticleSystem>().Stop(true, ParticleSystemStopBehavior.StopEmitting);
                        }
                    }
                    else
                    {
                        // A splash in phase 1 is skipped to its end. In phase 2 the splash is
                        // closed and DisplayFace resumes the paused reveal.
                        if (cardSplash.phase == 1)
                        {
                            cardSplash.SkipAnimation();
                        }
                        else if (cardSplash.phase == 2)
                        {
                            cardSplash.phase = 3;
                            cardSplash.RunTenDrawAnimation();

                            StartCoroutine(DisplayFace());
                        }
                    }
                }

                break;
            
            case "Again":
                
                // Results of 10 or 11 cards (and three) are offered as a ten draw.
                CreatePopup(GameWorkData.Instance.dataLotteryGacha.LotteryGachaResultData.cardIDList.Count == 1 ? 1 : 10);
                
                break;
            
            case "TutorialScreenBlock": // when tutorial is ongoing, show this after lottery. the whole screen is blocked.
                if (!GameData.Instance.playerData.isTutorialComplete())
                {
                    // Only tutorial states ordered before CARDS_CONFIRMED open the redraw.
                    if ((int)GameData.Instance.playerData.getTutorialState() < (int)TutorialState.CARDS_CONFIRMED)
                    {
                        StartCoroutine(tutorialRedraw());
                    }
                }
                
                break;
        }
    }

    /// <summary>
    /// Opens the tutorial redraw over the drawn cards, polls each frame until a card set is
    /// confirmed, closes it, then continues into the tutorial follow-up.
    /// </summary>
    public IEnumerator tutorialRedraw()
    {
        GameObject lotteryRedraw = Instantiate(tutorialBlock.GetComponent<TutorialBlockController>().PrefabLotteryRedraw);
        lotteryRedraw.GetComponent<LotteryRedraw>().init(cardDataList);
        
        // wait until confirmed card
        while (!lotteryRedraw.GetComponent<LotteryRedraw>().isConfirmed)
        {
            yield return null;
        }
        lotteryRedraw.GetComponent<LotteryRedraw>().Exit();

        // show tutorial after getting cards
        yield return StartCoroutine(showTutorialAFterCardsConfirmed());
    }

    /// <summary>
    /// Does nothing without tutorialBlock. Otherwise it waits for the LOTTERY_2 dialog to finish
    /// and one more frame, then starts the tutorial battle without waiting for it.
    /// </summary>
    public IEnumerator showTutorialAFterCardsConfirmed()
    {
        if (tutorialBlock != null)
        {
            yield return StartCoroutine(tutorialBlock.GetComponent<TutorialBlockController>().showDialog(TutorialProgress.LOTTERY_2, false));
      
            yield return null;

            StartCoroutine(tutorialBlock.GetComponent<TutorialBlockController>().startTutorialBattle());
        }
    }
    
    /// <summary>
    /// Scripted by the single-draw cat clip's current frame. Each listed frame fires once, with
    /// sounds at 50, 95 and 118.
    /// </summary>
    public void OnChangeCurrentFrameOne(SwfClip swfClip)
    {
        if (swfClip.currentFrame == 50)
        {
            SoundManager.Instance.PlaySE(SE_ID.G_014);
        }
        else if (swfClip.currentFrame == 85)
        {
            // The effect matches the rank of the only card.
            pickupEffectList.Add(Instantiate(pickupEffectPrefab[cardDataList[0].nRank - 1], pickupEffectParent));
            SoundManager.Instance.PlaySE(SE_ID.N_112);
        }
        else if (swfClip.currentFrame == 95)
        {
            SoundManager.Instance.PlaySE(SE_ID.G_071);
        }
        else if (swfClip.currentFrame == 118)
        {
            SoundManager.Instance.PlaySE(SE_ID.G_026);
        }
        else if (swfClip.currentFrame == 145)
        {
            // At 145 the effects are hidden, the splash starts and phase becomes 1.
            pickupEffectParent.gameObject.SetActive(false);
            StartCoroutine(cardSplash.StartAnimation(null));

            phase = 1;
        }
        else if (swfClip.currentFrame == 149)
        {
            // Fades each main clip's tint alpha to zero over 0.8 seconds.
            foreach (var clip in mainClipOne)
            {
                DOTween.ToAlpha(() => clip.tint, x => clip.tint = x, 0, 0.8f);
            }
        }
    }
    
    /// <summary>
    /// Scripted by the ten-draw cat clip's current frame, in the same way as the single-draw
    /// handler.
    /// </summary>
    public void OnChangeCurrentFrameTen(SwfClip swfClip)
    {
        if (swfClip.currentFrame == 50)
        {
            SoundManager.Instance.PlaySE(SE_ID.G_014);
        }
        else if (swfClip.currentFrame == 88)
        {
            SoundManager.Instance.PlaySE(SE_ID.N_112);
        }
        else if (swfClip.currentFrame == 157)
        {
            // Ranks are sorted descending so the strongest cards get effects. For ranks 3, 7, 5, 2
            // the first three effects use ranks 7, 5 and 3.
            List<int> cardRankList = new List<int>();

            foreach (ConstCardData data in cardDataList)
            {
                cardRankList.Add(data.nRank);
            }

            cardRankList.Sort();
            cardRankList.Reverse();

            pickupEffectList.Add(Instantiate(pickupEffectPrefab[cardRankList[0] - 1], pickupEffectParent));
            pickupEffectList[0].transform.transform.localPosition = new Vector3(0.6f, -0.4f);
            pickupEffectList.Add(Instantiate(pickupEffectPrefab[cardRankList[1] - 1], pickupEffectParent));
            pickupEffectList[1].transform.transform.localPosition = new Vector3(3.38f, 1.4f);
            pickupEffectList.Add(Instantiate(pickupEffectPrefab[cardRankList[2] - 1], pickupEffectParent));
            pickupEffectList[2].transform.transform.localPosition = new Vector3(-4.63f, 0.5f);
            SoundManager.Instance.PlaySE(SE_ID.G_071);
            // The fourth effect is added only after the tutorial, so a three-card tutorial draw
            // never reads index 3.
            if (GameData.Instance.playerData.isTutorialComplete())
            {
                pickupEffectList.Add(Instantiate(pickupEffectPrefab[cardRankList[3] - 1], pickupEffectParent));
                pickupEffectList[3].transform.transform.localPosition = new Vector3(6.14f, -1.97f);
            }
        }
        else if (swfClip.currentFrame == 188)
        {
            SoundManager.Instance.PlaySE(SE_ID.G_026);
        }
        else if (swfClip.currentFrame == 214)
        {
            foreach (GameObject pickupEffect in pickupEffectList)
            {
                pickupEffect.GetComponentInChildren<ParticleSystem>().Stop(true, ParticleSystemStopBehavior.StopEmitting);
            }
        }
        else if (swfClip.currentFrame == 220)
        {
            // Ends the intro and starts turning over the still cards.
            phase = 1;
            
            StartCoroutine(DisplayCat());
        }
        else if (swfClip.currentFrame == 225)
        {
            // Stops the clip five frames after the reveal begins.
            swfClip.GetComponent<SwfClipController>().Stop(false);
        }
    }

    /// <summary>
    /// Brings in the result menu once every face has been shown: title, resource and command slide
    /// in after 0.3 seconds, and the warning and the "Again" controls follow.
    /// </summary>
    public void OnDisplayMenu()
    {
        title.DOAnchorPosX(46f, 0.4f).SetDelay(0.3f);
        title.GetComponent<CanvasGroup>().DOFade(1f, 0.4f).SetDelay(0.3f);
        resource.DOAnchorPosX(10f, 0.4f).SetDelay(0.3f);
        resource.GetComponent<CanvasGroup>().DOFade(1f, 0.4f).SetDelay(0.3f);
        command.DOAnchorPosX(0f, 0.4f).SetDelay(0.3f);
        command.GetComponent<CanvasGroup>().DOFade(1f, 0.4f).SetDelay(0.3f);
        
        int cardIndex = 0;

        for (; cardIndex < GameData.Instance.cardData.Length; cardIndex++)
        {
            if (GameData.Instance.cardData[cardIndex] == null)
            {
                break;
            }
        }

        // isExceed is computed in Send from the card count against nCardLimit.
        if (GameWorkData.Instance.dataLotteryGacha.LotteryGachaResultData.isExceed)
        {
            warning.DOFade(1f, 0.2f).SetDelay(1f);
        }

        // The continue button is hidden only after the "Again" icon finishes fading in; without a
        // repeat it is hidden at once.
        if (GameWorkData.Instance.dataLotteryGacha.LotteryGachaResultData.canAgain)
        {
            againGroup.gameObject.SetActive(true);
            againGroup.DOFade(1f, 0.1f).SetDelay(1.2f);
            againIcon.DOFade(1f, 0.1f).SetDelay(1.25f).OnComplete((() => continueButton.SetActive(false)));
        }
        else
        {
            againGroup.gameObject.SetActive(false);
            continueButton.SetActive(false);
        }
        
        if (!GameData.Instance.playerData.isTutorialComplete())
        {
            // to set the whole screen as a button once the animation is done.
            tutorialScreenBlock.SetActive(true);
        }
    }

    /// <summary>
    /// Called by name from the popup's yes button. It repeats the current lottery with the same
    /// card count and paid flag as the shown result.
    /// </summary>
    public void OnDrawLottery()
    {
        LotteryGachaResultData dataLottery = GameWorkData.Instance.dataLotteryGacha.LotteryGachaResultData;
        StartCoroutine(Send(dataLottery.nID, dataLottery.cardIDList.Count, dataLottery.lotteryData.bRequireKobanPaid));
    }

    /// <summary>
    /// Builds cardDataList from the result IDs. One card goes to cardSplash; 10 or 11 cards, or 3
    /// during the tutorial, get a LotteryStill each. Any other count creates no stills.
    /// </summary>
    private void InitResult()
    {
        List<int> cardIDList = GameWorkData.Instance.dataLotteryGacha.LotteryGachaResultData.cardIDList;
        List<bool> isNewList = GameWorkData.Instance.dataLotteryGacha.LotteryGachaResultData.isNewList;

        for (int ind = 0; ind < cardIDList.Count; ind++)
        {
            cardDataList.Add(ConstData.Instance.cardData[cardIDList[ind]]);
        }

        if (cardIDList.Count == 1)
        {
            cardSplash.Init(cardIDList[0], isNewList[0]);
        }
        else if (cardIDList.Count == 10 || cardIDList.Count == 11 || (!GameData.Instance.playerData.isTutorialComplete() && cardIDList.Count == 3))
        {
            for (int ind = 0; ind < cardIDList.Count; ind++)
            {
                LotteryStill _lotteryStill = Instantiate(lotteryStillPrefab, cardPanel);
                // Ten-card and three-card tutorial draws use facePos10, and 11-card draws use
                // facePos11.
                if (cardIDList.Count == 10 || (!GameData.Instance.playerData.isTutorialComplete() && cardIDList.Count == 3))
                {
                    _lotteryStill.transform.AsRT().anchoredPosition = facePos10[ind];
                }
                else
                {
                    _lotteryStill.transform.AsRT().anchoredPosition = facePos11[ind];
                }
                _lotteryStill.SetCardFace(cardIDList[ind], isNewList[ind]);
                lotteryStillList.Add(_lotteryStill);
            }
        }
    }

    /// <summary>
    /// Checks the balance the current "Again" currency draws from, showing a lack dialog and
    /// returning if it is short. Otherwise it fills a purchase popup showing the balance before and
    /// after.
    /// </summary>
    private void CreatePopup(int drawCount)
    {
        LotteryData currentLData = GameWorkData.Instance.dataLotteryGacha.LotteryGachaResultData.lotteryData;
        SelfData playerData = GameData.Instance.playerData;
        PlayerItemData itemData = GameData.Instance.playerItemData;

        if (currentLData.bRequireKobanPaid)
        {
            // Paid draws check nKobanPaid against price times count, so with nPrice 300 and a ten
            // draw 3000 is needed.
            if (playerData.nKobanPaid < currentLData.nPrice * drawCount)
            {
                KTUIRoot.KobanPaidLackConfirmYesNo();
                return;
            }
        }
        else
        {
            // Kichi and fuku need no check here, because OnStart picks them only when 5 kichi or 1
            // fuku are held.
            if (againCurrency.sprite == kobanIcon && 
                playerData.nKoban - (currentLData.nPrice * drawCount) < 0)
            {
                KTUIRoot.KobanLackConfirmYesNo();
                return;
            }
            
            if (againCurrency.sprite == nyapoIcon && 
                    playerData.nLotteryPoint - (currentLData.nPrice * drawCount) < 0)
            {
                KTUIRoot.Confirm(
                    LocalizationManager.GetValue("MSG_LOTTERY_DIALOGHEADER_LACKING_NYAPO"),
                    LocalizationManager.GetValue("MSG_LOTTERY_DIALOGBODY_LACKING_NYAPO"),
                    "MSG_GENERAL_CLOSE");
                return;
            }
        }
        
        KTUIYesNo lotteryPopup = Instantiate(lotteryBuyPopup);
        lotteryPopup.titleTMPText.text = currentLData.name;

        if (currentLData.bRequireKobanPaid)
        {
            // Builds keys such as MSG_LOTTERY_DIALOGBODY_TEN_KOBAN_PAID and fills in the cost text
            // shown on the button.
            lotteryPopup.contentTMPText.text = string.Format(LocalizationManager.GetValue("MSG_LOTTERY_DIALOGBODY_" + (drawCount == 1 ? "SINGLE" : "TEN") + "_KOBAN_PAID"),
                (againCost.text));

            lotteryPopup.gameObject.FindFromNameInChild("KobanPrevText").GetComponent<TextMeshProUGUI>().text = playerData.nKoban.ToString("N0");
            lotteryPopup.gameObject.FindFromNameInChild("KobanAfterText").GetComponent<TextMeshProUGUI>().text = (playerData.nKoban - (currentLData.nPrice * drawCount)).ToString("N0");
        }
        else if (againCurrency.sprite == kichiIcon)
        {
            lotteryPopup.contentTMPText.text = string.Format(LocalizationManager.GetValue("MSG_LOTTERY_DIALOGBODY_SINGLE_KICHI"),
                (againCost.text));
            
            lotteryPopup.gameObject.FindFromNameInChild("KobanPrevText").GetComponent<TextMeshProUGUI>().text = itemData.nKichi.ToString("N0");
            // The kichi option always spends 5, matching OnStart.
            lotteryPopup.gameObject.FindFromNameInChild("KobanAfterText").GetComponent<TextMeshProUGUI>().text = (itemData.nKichi - 5).ToString("N0");
        }
        else if (againCurrency.sprite == fukuIcon)
        {
            lotteryPopup.contentTMPText.text = string.Format(LocalizationManager.GetValue("MSG_LOTTERY_DIALOGBODY_SINGLE_FUKU"),
                (againCost.text));
            
            lotteryPopup.gameObject.FindFromNameInChild("KobanPrevText").GetComponent<TextMeshProUGUI>().text = itemData.nFuku.ToString("N0");
            lotteryPopup.gameObject.FindFromNameInChild("KobanAfterText").GetComponent<TextMeshProUGUI>().text = (itemData.nFuku - 1).ToString("N0");
        }
        else if (againCurrency.sprite == kobanIcon)
        {
            lotteryPopup.contentTMPText.text = string.Format(LocalizationManager.GetValue("MSG_LOTTERY_DIALOGBODY_" + (drawCount == 1 ? "SINGLE" : "TEN") + "_KOBAN"),
                (againCost.text));
            
            lotteryPopup.gameObject.FindFromNameInChild("KobanPrevText").GetComponent<TextMeshProUGUI>().text = playerData.nKoban.ToString("N0");
            lotteryPopup.gameObject.FindFromNameInChild("KobanAfterText").GetComponent<TextMeshProUGUI>().text = (playerData.nKoban - (currentLData.nPrice * drawCount)).ToString("N0");
        }
        else
        {
            lotteryPopup.contentTMPText.text = string.Format(LocalizationManager.GetValue("MSG_LOTTERY_DIALOGBODY_" + (drawCount == 1 ? "SINGLE" : "TEN") + "_NYAPO"),
                (againCost.text));
            
            lotteryPopup.gameObject.FindFromNameInChild("KobanPrevText").GetComponent<TextMeshProUGUI>().text = playerData.nLotteryPoint.ToString("N0");
            lotteryPopup.gameObject.FindFromNameInChild("KobanAfterText").GetComponent<TextMeshProUGUI>().text = (playerData.nLotteryPoint - (currentLData.nPrice * drawCount)).ToString("N0");
        }
        
        // Both the before and after icons copy the button's currency sprite.
        lotteryPopup.gameObject.FindFromNameInChild("PrevKobanContainer").FindFromNameInChild("KobanIcon")
            .GetComponent<Image>().sprite = againCurrency.sprite;

        lotteryPopup.gameObject.FindFromNameInChild("AfterKobanContainer").FindFromNameInChild("KobanIcon")
            .GetComponent<Image>().sprite = againCurrency.sprite;
        
        // The popup calls back into this object by method name when yes is pressed.
        lotteryPopup.recieveObject = this.gameObject;
        lotteryPopup.yesMethod = "OnDrawLottery";
    }
    
    /// <summary>
    /// Shows the processing overlay, waits for card images, then loads the six main clips and the
    /// cat clip for one card, or eight main clips and the cat clip for several. It attaches the
    /// matching frame handler, then unblocks buttons.
    /// </summary>
    private IEnumerator ReadFlash(bool isSingle)
    {
        KTUIRoot.ShowProcessing();

        yield return StartCoroutine(ReadCardImage());
        
        if (isSingle)
        {
            ResourceReadAsyncMulti multiAsync = new ResourceReadAsyncMulti();

            // Resource keys are two-digit, e.g. "01_gacha_01_main_06"; the same key is used to
            // fetch the result.
            for (int ind = 1; ind <= 6; ind++)
            {
                multiAsync.Add(
                    string.Format("01_gacha_01_main_{0:D2}", ind), FlashReader.Instance.Get(string.Format("01_gacha_01_main_{0:D2}_prefab", ind))
                    );
            }
            multiAsync.Add("01_gacha_01_cat_ef", FlashReader.Instance.Get("01_gacha_01_cat_ef_prefab"));

            // The wait is skipped when every resource was already available.
            if (!multiAsync.isFinish)
            {
                yield return StartCoroutine(multiAsync.WaitForReadEnd());
            }

            for (int ind = 0; ind < 6; ind++)
            {
                GameObject mainClipRes = multiAsync.GetResource(string.Format("01_gacha_01_main_{0:D2}", ind + 1)) as GameObject;
                mainClipOne[ind] = Instantiate(mainClipRes, mainClip1Parent).GetComponent<SwfClip>();
            }
            GameObject catClipRes = multiAsync.GetResource("01_gacha_01_cat_ef") as GameObject;
            catClipOne = Instantiate(catClipRes, catClipParent).GetComponent<SwfClip>();
            catClipOne.OnChangeCurrentFrameEvent += OnChangeCurrentFrameOne;
        }
        else
        {
            ResourceReadAsyncMulti multiAsync = new ResourceReadAsyncMulti();

            for (int ind = 1; ind <= 8; ind++)
            {
                multiAsync.Add(
                    string.Format("01_gacha_10_main_{0:D2}", ind), FlashReader.Instance.Get(string.Format("01_gacha_10_main_{0:D2}_prefab", ind))
                    );
            }
            multiAsync.Add("01_gacha_10_cat_ef", FlashReader.Instance.Get("01_gacha_10_cat_ef_prefab"));

            if (!multiAsync.isFinish)
            {
                yield return StartCoroutine(multiAsync.WaitForReadEnd());
            }

            for (var ind = 0; ind < 8; ind++)
            {
                GameObject mainClipRes = multiAsync.GetResource(string.Format("01_gacha_10_main_{0:D2}", ind + 1)) as GameObject;

                // The first seven ten-draw clips go under mainClip1Parent and the eighth under
                // mainClip2Parent.
                if (ind < 7)
                {
                    mainClipTen[ind] = Instantiate(mainClipRes, mainClip1Parent).GetComponent<SwfClip>();
                }
                else
                {
                    mainClipTen[ind] = Instantiate(mainClipRes, mainClip2Parent).GetComponent<SwfClip>();
                }
            }
            GameObject catClipRes = multiAsync.GetResource("01_gacha_10_cat_ef") as GameObject;
            catClipTen = Instantiate(catClipRes, catClipParent).GetComponent<SwfClip>();
            catClipTen.OnChangeCurrentFrameEvent += OnChangeCurrentFrameTen;
        }

        // Cleared only after the clips exist, so Continue cannot touch them earlier.
        isInitialLoading = false;

        KTUIRoot.HideProcessing();
    }

    /// <summary>
    /// Preloads card images only for new cards, or for every card in a three-card draw; DisplayFace
    /// and the splash show them later.
    /// </summary>
    private IEnumerator ReadCardImage()
    {
        List<int> cardIDList = GameWorkData.Instance.dataLotteryGacha.LotteryGachaResultData.cardIDList;
        List<bool> isNew = GameWorkData.Instance.dataLotteryGacha.LotteryGachaResultData.isNewList;
        ResourceReadAsyncMulti multiAsync = new ResourceReadAsyncMulti();

        for (int ind = 0; ind < cardIDList.Count; ind++)
        {
            if (cardIDList.Count == 3 || isNew[ind])
            {
                multiAsync.Add(CardCharaReader.Instance.Get(ConstData.Instance.cardData[cardIDList[ind]].nImageId));
           }
        }
        
        if (!multiAsync.isFinish)
        {
            yield return StartCoroutine(multiAsync.WaitForReadEnd());
        }
    }

    /// <summary>
    /// Flips each still to its cat side 0.1 seconds apart, waits one second, then starts revealing
    /// faces.
    /// </summary>
    private IEnumerator DisplayCat()
    {
        foreach (LotteryStill lotteryStill in lotteryStillList)
        {
            lotteryStill.DisplayCat();
            yield return new WaitForSeconds(0.1f);
        }
        
        yield return new WaitForSeconds(1f);
        StartCoroutine(DisplayFace());
    }
    
    /// <summary>
    /// Reveals faces from currentID onward, stopping at the first new card to play its splash.
    /// Continue resumes the reveal when the splash reaches phase 2. Example with 10 cards where
    /// index 3 is new: cards 0 to 2 appear 0.3 seconds apart, then card 3's splash plays and the
    /// loop breaks with currentID 3. On resume, card 3 gets DisplayFaceNew, currentID becomes 4 and
    /// the loop goes on. Once past the last card the menu is shown.
    /// </summary>
    private IEnumerator DisplayFace()
    {
        List<int> cids = GameWorkData.Instance.dataLotteryGacha.LotteryGachaResultData.cardIDList;
        List<bool> isNew = GameWorkData.Instance.dataLotteryGacha.LotteryGachaResultData.isNewList;

        if (tenDrawInit)
        {
            yield return new WaitForSeconds(0.5f);
            lotteryStillList[currentID].DisplayFaceNew();
            SoundManager.Instance.PlaySE(SE_ID.G_063);
            currentID++;
            yield return new WaitForSeconds(0.1f);
        }
        else
        {
            tenDrawInit = true;
        }
        
        while (currentID < cids.Count)
        {
            lotteryStillList[currentID].DisplayFace();
            SoundManager.Instance.PlaySE(SE_ID.G_022);
            if (isNew[currentID])
            {
                yield return new WaitForSeconds(0.3f);
                cardSplash.Init(cids[currentID], true);
                StartCoroutine(cardSplash.StartAnimation(null));
                break;
            }
            // There is no pause after the last card.
            if (currentID < cids.Count - 1)
            {
                yield return new WaitForSeconds(0.3f);
            }
            currentID++;
        }
        if (currentID >= cids.Count)
        {
            OnDisplayMenu();
        }
    }
    
    /// <summary>
    /// Requests a new draw for lottery nID with nNum cards. On success it stores the new result in
    /// GameWorkData and reloads the result scene; on failure it returns to the title with the error
    /// code.
    /// </summary>
    private IEnumerator Send(int nID, int nNum, bool isPaid)
    {
        if (!isSending)
        {
            isSending = true;

            AsyncProcess asyncProcess = new AsyncProcess(new AsyncProcess_Network<NetworkSendData_LotteryGacha, NetworkReceiveData_LotteryGacha>(new NetworkSendData_LotteryGacha(nID, nNum, false, isPaid)));
            yield return asyncProcess.WaitEnd();

            if (asyncProcess.isSuccess)
            {
                AsyncProcess_ResultData_Network<NetworkReceiveData_LotteryGacha> DATA = asyncProcess.GetResult(0) as AsyncProcess_ResultData_Network<NetworkReceiveData_LotteryGacha>;

                // Counts the filled card slots before the first empty one, i.e. the cards held
                // before the draw is applied.
                int i = 0;

                for (; i < GameData.Instance.cardData.Length; i++)
                {
                    if (GameData.Instance.cardData[i] == null)
                    {
                        break;
                    }
                }

                GameData.Instance.RecieveData(DATA.recieveData.gd);

                GameWorkData.Instance.dataLotteryGacha.LotteryGachaResultData.nID = nID;
                GameWorkData.Instance.dataLotteryGacha.LotteryGachaResultData.cardIDList = DATA.recieveData.cid;
                GameWorkData.Instance.dataLotteryGacha.LotteryGachaResultData.isNewList = DATA.recieveData.nc;
                // With 95 cards held, 10 drawn and a limit of 100, 105 > 100 marks the result as
                // exceeding the limit.
                GameWorkData.Instance.dataLotteryGacha.LotteryGachaResultData.isExceed = (DATA.recieveData.cid.Count + i) > GameData.Instance.playerData.nCardLimit; // new cards are 'over the limit'

                // Any positive ag allows another "Again".
                GameWorkData.Instance.dataLotteryGacha.LotteryGachaResultData.canAgain = DATA.recieveData.ag > 0;

                // Must be set before the reload so OnDestroyCalled keeps the static reference.
                isRedraw = true;

                CationGameController.Instance.SceneReply_LotteryResult();
            }
            else
            {
                CationGameController.Instance.SceneReply_Error_GotoTitle(asyncProcess.m_nErrorCode);
            }

            // Cleared after either outcome, so a later press can send again.
            isSending = false;
        }
    }
}
