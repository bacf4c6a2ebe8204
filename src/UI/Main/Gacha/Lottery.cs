/*
 * Runs the lottery screen. After the base scene signals ready, it fetches the ongoing lotteries
 * from the server and builds one scroll banner per lottery. OnChangeBanner then refreshes costs,
 * icons and button states for a page. A draw button stores the chosen lottery, count and payment
 * flags in fields, and CreatePopup checks the balance before opening a confirm popup. That popup's
 * yes callback, OnDrawLottery, passes those fields to Send, which posts the draw, stores the
 * result in GameWorkData and switches to the result scene. CreatePopup reads the icon sprites that
 * OnChangeBanner set, so OnChangeBanner must run for the current page first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using Spine.Unity;
using TMPro;

public class Lottery : SceneMainBase {
    /// <summary>
    /// Static, so it outlives this screen. A value of 0 opens on the first banner; any other value
    /// is matched against LotteryData.nID in DisplayBanner to pick the opening page.
    /// </summary>
    public static int START_SCREEN = 0;

    [SerializeField]
    Image bannerPrefab = null;

    [SerializeField]
    KTUIToggle feedPagePrefab = null;

    [SerializeField]
    Sprite btnMikuji1 = null;

    [SerializeField]
    Sprite btnMikujiPaid1 = null;

    [SerializeField]
    Sprite btnMikuji10 = null;

    [SerializeField]
    Sprite btnMikuji11 = null;

    [SerializeField]
    Sprite btnMikujiPaid11 = null;

    [SerializeField]
    Sprite btnMikuji1TW = null;

    [SerializeField]
    Sprite btnMikujiPaid1TW = null;

    [SerializeField]
    Sprite btnMikuji10TW = null;

    [SerializeField]
    Sprite btnMikuji11TW = null;

    [SerializeField]
    Sprite btnMikujiPaid11TW = null;

    [SerializeField]
    HorizontalScrollSnap bannerScroll = null;

    [SerializeField]
    private PaginationManager pagination = null;

    [SerializeField]
    KTUIYesNo lotteryBuyPopup = null;

    [SerializeField]
    GameObject endDateHeader = null;

    [SerializeField]
    TextMeshProUGUI endDate = null;

    [SerializeField]
    TextMeshProUGUI explain = null;

    [SerializeField]
    KTUIButton drawOne = null;

    [SerializeField]
    KTUIButton drawTen = null;

    [SerializeField]
    Image drawOneButton = null;

    [SerializeField]
    Image drawTenButton = null;

    [SerializeField]
    Image drawOneIcon = null;

    [SerializeField]
    Image drawTenIcon = null;

    [SerializeField]
    GameObject drawOnePaidIcon = null;

    [SerializeField]
    GameObject drawTenPaidIcon = null;

    [SerializeField]
    TextMeshProUGUI drawOneCost = null;

    [SerializeField]
    TextMeshProUGUI drawTenCost = null;

    [SerializeField]
    GameObject featureCardContainer = null;

    [SerializeField]
    CardCharaIcon featureCard = null;

    [SerializeField]
    Sprite kichiIcon = null;

    [SerializeField]
    Sprite fukuIcon = null;

    [SerializeField]
    Sprite kobanIcon = null;

    [SerializeField]
    Sprite nyapoIcon = null;

    /// <summary>
    /// Shown by OnChangeBanner when the lottery's guaranteedRank is not 7 and nDrawCount is exactly
    /// 1.
    /// </summary>
    public UnityEngine.GameObject limitedUse;

    /// <summary>
    /// Shown by OnChangeBanner only when guaranteedRank equals 7.
    /// </summary>
    public GameObject kiramekiConfirmed;

    public GameObject drawOneAllUsed;

    public GameObject drawTenAllUsed;

    public TalkController masterTalk;

    /// <summary>
    /// The running dialog cloned from masterTalk by ReplayFeature. It is null when no dialog is
    /// open, and that null check stops a second dialog from starting.
    /// </summary>
    private TalkController talk;

    public ParticleAnime swipeParticle;

    public GameObject drawThreeButton;

    /// <summary>
    /// Filled once by GetOngoingLottery in server order. Banner pages are created in the same
    /// order, so bannerScroll.CurrentPage indexes this list directly.
    /// </summary>
    List<LotteryData> lotteryDataList = new List<LotteryData>();

    /// <summary>
    /// gachaCount, gachaID, isBargain and isPaid are written by the draw buttons before the popup
    /// opens. OnDrawLottery and Send read them later, so they must not change while the popup is
    /// up.
    /// </summary>
    int gachaCount = 0;

    int gachaID = 0;

    /// <summary>
    /// Every assignment here sets it to false, and it goes to the server as part of the draw
    /// request.
    /// </summary>
    bool isBargain = false;

    bool isPaid = false;

    /// <summary>
    /// Set by OnChangeBanner only for banners that have a feature card. When a banner has none, the
    /// previous card stays here. The FeatureCard and ReplayFeature buttons read it.
    /// </summary>
    ConstCardData featureCardData;

    /// <summary>
    /// Set while a draw request is in flight so that a second Send call does nothing until the
    /// first one finishes.
    /// </summary>
    bool isSending = false;

    protected override void OnAwake() {
        base.OnAwake();
    }

    protected override void OnStart() {
        base.OnStart();

        SoundManager.Instance.PlayBGM(BGM_PACK_ID.G_07, float.MinValue);

        // While the tutorial or the lottery first-view step is unfinished, a tutorial block object
        // is spawned over the screen.
        if (!GameData.Instance.playerData.isTutorialComplete() || !GameData.Instance.playerData.hasFinishFirstView(TutorialFirstView.LOTTERY)) {
            var o = GameObject.Instantiate(KTUIRoot.Instance.tutorialBlockObject);
        }
        
        if(!GameData.Instance.playerData.isTutorialComplete()) {
            // The three-draw tutorial button appears only before the tutorial is complete.
            drawThreeButton.SetActive(true);
        }
    }

    protected override void GetReady() {
        // Loading begins here rather than in OnStart; GetOngoingLottery clears isInitialLoading
        // when it ends.
        StartCoroutine(GetOngoingLottery());
    }

    /// <summary>
    /// Dispatches on the button's name string. It is a coroutine so that ReplayFeature can wait for
    /// its dialog to finish inside the switch.
    /// </summary>
    public IEnumerator OnPushButton(string name) {
        switch (name) {
            case "Back":
                CationGameController.Instance.SceneReply_CationHome();
                break;
            case "DrawOneButton":
                // The selected lottery is looked up by the scroll's current page, which relies on
                // the page order matching lotteryDataList.
                LotteryData lotteryDataSelected_DrawOneButton = lotteryDataList[bannerScroll.CurrentPage];
                gachaID = lotteryDataSelected_DrawOneButton.nID;
                gachaCount = 1;
                isBargain = false;
                isPaid = lotteryDataSelected_DrawOneButton.bRequireKobanPaid;
                CreatePopup(1);
                break;
            case "DrawTenButton":
                LotteryData lotteryDataSelected_DrawTenButton = lotteryDataList[bannerScroll.CurrentPage];
                gachaID = lotteryDataSelected_DrawTenButton.nID;
                gachaCount = 10;
                isBargain = false;
                isPaid = lotteryDataSelected_DrawTenButton.bRequireKobanPaid;
                CreatePopup(10);
                break;
            case "FeatureCard":
                KTUIRoot.CardDetail(featureCardData);
                break;
            case "DetailButton":
                WebViewWindow.Open(LocalizationManager.GetValue("MSG_GENERAL_LOTTERY_DETAILS"), WebAddress.getLotteryUrl(lotteryDataList[bannerScroll.CurrentPage].nID, lotteryDataList[bannerScroll.CurrentPage].bRequireKobanPaid ? 1 : 0), null);
                break;
            case "TutorialDrawThreeButton":
                // Sends lottery ID 0 with 3 draws directly. This skips CreatePopup and its balance
                // checks, and isPaid keeps whatever value it was last given.
                StartCoroutine(Send(0, 3));
                break;
            case "ReplayFeature":
                // Dialog lines are looked up by the feature card's id, so a feature card must have
                // been shown at least once.
                ConstTalkLotteryData[] talkLotteryData = ConstTalkLotteryData.getTalkLotteryDataByFeatureCardId(featureCardData.id);
                if (talkLotteryData != null) {
                    if (talkLotteryData.Length > 0) {
                        // Only one dialog at a time. The coroutine waits until the dialog reports
                        // isEnd, then destroys the clone and clears talk so the button works
                        // again.
                        if (talk == null) {
                            talk = Instantiate(masterTalk);
                            StartCoroutine(talk.showDialog(talkLotteryData));

                            yield return new WaitWhile(() => !talk.isEnd);

                            Destroy(talk.gameObject);
                            talk = null;
                        }
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Rebuilds all per-lottery UI for a page index. It must run before CreatePopup, which branches
    /// on the icon sprites chosen here.
    /// </summary>
    public void OnChangeBanner(int page) {
        LotteryData lotteryDataSelected = lotteryDataList[page];

        endDateHeader.SetActive(lotteryDataSelected.bTimeLimited);
        endDate.gameObject.SetActive(lotteryDataSelected.bTimeLimited);
        // The end date text is filled even for lotteries without a time limit; it is just hidden
        // for them.
        endDate.text = string.Format(LocalizationManager.GetValue("MSG_GENERAL_UNTIL_DATE"), lotteryDataSelected.endDate.ToString("MM/dd HH:mm"));
        explain.gameObject.SetActive(lotteryDataSelected.summary != string.Empty);
        explain.text = lotteryDataSelected.summary;

        drawOne.gameObject.SetActive(lotteryDataSelected.bDrawSingleAllow);
        drawTen.gameObject.SetActive(lotteryDataSelected.bDrawTenAllow);

        // guaranteedRank is compared with 7 here and on the next line, so exactly one of the two
        // badges can show, or neither.
        kiramekiConfirmed.SetActive(lotteryDataSelected.guaranteedRank == 7);
        limitedUse.SetActive(lotteryDataSelected.guaranteedRank != 7 && lotteryDataSelected.nDrawCount == 1);

        drawOnePaidIcon.SetActive(lotteryDataSelected.bRequireKobanPaid);
        drawTenPaidIcon.SetActive(lotteryDataSelected.bRequireKobanPaid);
        
        // A positive nDrawCount is a per-player cap, and 0 means no cap. For example, nDrawCount 1
        // with nPlayerDrawCount 1 disables both buttons and shows the all-used overlays; with
        // nDrawCount 0 they stay enabled.
        drawOne.disable = lotteryDataSelected.nDrawCount > 0 && !(lotteryDataSelected.nPlayerDrawCount < lotteryDataSelected.nDrawCount);
        drawTen.disable = lotteryDataSelected.nDrawCount > 0 && !(lotteryDataSelected.nPlayerDrawCount < lotteryDataSelected.nDrawCount);
        drawOneAllUsed.SetActive(lotteryDataSelected.nDrawCount > 0 && !(lotteryDataSelected.nPlayerDrawCount < lotteryDataSelected.nDrawCount));
        drawTenAllUsed.SetActive(lotteryDataSelected.nDrawCount > 0 && !(lotteryDataSelected.nPlayerDrawCount < lotteryDataSelected.nDrawCount));

        // There are three cost modes: paid koban, regular koban (where a single draw may use kichi
        // or fuku instead), and otherwise nyapo. The sprites set here later tell CreatePopup which
        // balance to check.
        if(lotteryDataSelected.bRequireKoban || lotteryDataSelected.bRequireKobanPaid) {
            if(lotteryDataSelected.bRequireKobanPaid) {
                // In the paid branch only the cost text and button art change; drawOneIcon keeps
                // whatever sprite it had before.
                drawOneCost.text = lotteryDataSelected.nPrice.ToString("N0");
                drawOneButton.sprite = LocalizationManager.GetLanguage() == Language.ZH_TW ? btnMikujiPaid1TW : btnMikujiPaid1;
                drawTenButton.sprite = LocalizationManager.GetLanguage() == Language.ZH_TW ? btnMikujiPaid11TW : btnMikujiPaid11;
            } else {
                PlayerItemData playerItemData =  GameData.Instance.playerItemData;

                // A single draw costs 5 kichi if the player has at least 5, else 1 fuku if they
                // have any, else koban. For example, nKichi 3 with nFuku 2 gives the fuku icon and
                // a cost of "1".
                if(playerItemData.nKichi >= 5) {
                    drawOneIcon.sprite = kichiIcon;
                    drawOneCost.text = "5";
                } else if(playerItemData.nFuku >= 1) {
                    drawOneIcon.sprite = fukuIcon;
                    drawOneCost.text = "1";
                } else {
                    drawOneIcon.sprite = kobanIcon;
                    drawOneCost.text = lotteryDataSelected.nPrice.ToString("N0");
                }
                
                drawOneButton.sprite = LocalizationManager.GetLanguage() == Language.ZH_TW ? btnMikuji1TW : btnMikuji1;
                drawTenButton.sprite = LocalizationManager.GetLanguage() == Language.ZH_TW ? btnMikuji11TW : btnMikuji11;
            }
            
            // The ten-draw in both koban modes always shows the koban icon at ten times the price.
            // For example, nPrice 300 shows "3,000", since N0 adds group separators.
            drawTenIcon.sprite = kobanIcon;
            drawTenCost.text = (lotteryDataSelected.nPrice * 10).ToString("N0");
        } else {
            drawOneIcon.sprite = nyapoIcon;
            drawOneCost.text = lotteryDataSelected.nPrice.ToString("N0");
            drawOneButton.sprite = LocalizationManager.GetLanguage() == Language.ZH_TW ? btnMikuji1TW : btnMikuji1;
            // Point lotteries use the 10-draw button art, while the koban modes use the 11-draw
            // art.
            drawTenButton.sprite = LocalizationManager.GetLanguage() == Language.ZH_TW ? btnMikuji10TW : btnMikuji10;

            drawTenIcon.sprite = nyapoIcon;
            drawTenCost.text = (lotteryDataSelected.nPrice * 10).ToString("N0");
        }

        if (lotteryDataSelected.nFeatureCardID == 0) {
            featureCardContainer.SetActive(false);
        } else {
            featureCardContainer.SetActive(true);
            // Card data is indexed directly by the feature card ID.
            featureCardData = ConstData.Instance.cardData[lotteryDataSelected.nFeatureCardID];
            // The icon's Image is disabled and any child SkeletonGraphic is cleared and disabled
            // before faceID is assigned, so the previous banner's card animation is not left on
            // screen.
            featureCard.GetComponent<Image>().enabled = false;
            SkeletonGraphic skeleton = featureCard.GetComponentInChildren<SkeletonGraphic>();
            if (skeleton != null) {
                skeleton.skeletonDataAsset = null;
                skeleton.Clear();
                skeleton.enabled = false;
            }

            featureCard.faceID = featureCardData.nImageId;
        }

        // The swipe particle restarts on each banner change.
        swipeParticle.restartAnime();
    }

    /// <summary>
    /// Called by name through the popup's yesMethod, so renaming it breaks the confirm flow. It
    /// uses the fields stored by OnPushButton.
    /// </summary>
    public void OnDrawLottery() {
        StartCoroutine(Send(gachaID, gachaCount));
    }

    /// <summary>
    /// Works in two phases. First it checks the relevant balance and returns early with a shortage
    /// dialog. Then it builds the confirm popup showing the balance before and after the draw.
    /// </summary>
    void CreatePopup(int drawCount) {
        LotteryData lotteryDataSelected = lotteryDataList[bannerScroll.CurrentPage];
        SelfData playerData =  GameData.Instance.playerData;
        PlayerItemData playerItemData =  GameData.Instance.playerItemData;

        if(drawCount == 1) {
            if(lotteryDataSelected.bRequireKobanPaid) {
                // For example, nKobanPaid 200 against nPrice 300 gives -100, so the paid-koban
                // shortage dialog opens and no popup is built.
                if(playerData.nKobanPaid - lotteryDataSelected.nPrice < 0) {
                    KTUIRoot.KobanPaidLackConfirmYesNo();
                    return;
                }
            } else if(drawOneIcon.sprite == kobanIcon) {
                if(playerData.nKoban - lotteryDataSelected.nPrice < 0) {
                    KTUIRoot.KobanLackConfirmYesNo();
                    return;
                }
            } else if(drawOneIcon.sprite == nyapoIcon) {
                if(playerData.nLotteryPoint - lotteryDataSelected.nPrice < 0) {
                    KTUIRoot.Confirm(LocalizationManager.GetValue("MSG_LOTTERY_DIALOGHEADER_LACKING_NYAPO"), LocalizationManager.GetValue("MSG_LOTTERY_DIALOGBODY_LACKING_NYAPO"), "MSG_GENERAL_CLOSE", TextAlignmentOptions.Center);
                    return;
                }
            }
        } else {
            if(lotteryDataSelected.bRequireKobanPaid) {
                if(playerData.nKobanPaid - lotteryDataSelected.nPrice * drawCount < 0) {
                    KTUIRoot.KobanPaidLackConfirmYesNo();
                    return;
                }
            } else if(lotteryDataSelected.bRequireKoban) {
                // Only the koban ten-draw is checked, and OnChangeBanner sets drawTenIcon to koban
                // in every koban branch.
                if(drawTenIcon.sprite == kobanIcon) {
                    if(playerData.nKoban - lotteryDataSelected.nPrice * drawCount < 0) {
                        KTUIRoot.KobanLackConfirmYesNo();
                        return;
                    }
                }
            } else {
                // This branch tests drawOneIcon, which OnChangeBanner sets to nyapo for point
                // lotteries.
                if(drawOneIcon.sprite == nyapoIcon) {
                    if(playerData.nLotteryPoint - lotteryDataSelected.nPrice * drawCount < 0) {
                        KTUIRoot.Confirm(LocalizationManager.GetValue("MSG_LOTTERY_DIALOGHEADER_LACKING_NYAPO"), LocalizationManager.GetValue("MSG_LOTTERY_DIALOGBODY_LACKING_NYAPO"), "MSG_GENERAL_CLOSE", TextAlignmentOptions.Center);
                        return;
                    }
                }
            }
        }

        // A new popup instance is created on every call.
        KTUIYesNo popup = Instantiate(lotteryBuyPopup);
        popup.titleTMPText.text = lotteryDataSelected.name;
        if(drawCount == 1) {
            if(lotteryDataSelected.bRequireKobanPaid) {
                popup.contentTMPText.text = string.Format(LocalizationManager.GetValue("MSG_LOTTERY_DIALOGBODY_SINGLE_KOBAN_PAID"), drawOneCost.text);
                popup.gameObject.FindFromNameInChild("KobanPrevText").GetComponent<TextMeshProUGUI>().text = playerData.nKoban.ToString("N0");
                popup.gameObject.FindFromNameInChild("KobanAfterText").GetComponent<TextMeshProUGUI>().text = (playerData.nKoban - lotteryDataSelected.nPrice).ToString("N0");
            } else {
                if(drawOneIcon.sprite == kichiIcon) {
                    popup.contentTMPText.text = string.Format(LocalizationManager.GetValue("MSG_LOTTERY_DIALOGBODY_SINGLE_KICHI"), drawOneCost.text);
                    popup.gameObject.FindFromNameInChild("KobanPrevText").GetComponent<TextMeshProUGUI>().text = playerItemData.nKichi.ToString("N0");
                    // The after value subtracts the fixed kichi cost of 5. For example, 7 held
                    // shows 7, then 2.
                    popup.gameObject.FindFromNameInChild("KobanAfterText").GetComponent<TextMeshProUGUI>().text = (playerItemData.nKichi - 5).ToString("N0");
                } else if(drawOneIcon.sprite == fukuIcon) {
                    popup.contentTMPText.text = string.Format(LocalizationManager.GetValue("MSG_LOTTERY_DIALOGBODY_SINGLE_FUKU"), drawOneCost.text);
                    popup.gameObject.FindFromNameInChild("KobanPrevText").GetComponent<TextMeshProUGUI>().text = playerItemData.nFuku.ToString("N0");
                    popup.gameObject.FindFromNameInChild("KobanAfterText").GetComponent<TextMeshProUGUI>().text = (playerItemData.nFuku - 1).ToString("N0");
                } else if(drawOneIcon.sprite == kobanIcon) {
                    popup.contentTMPText.text = string.Format(LocalizationManager.GetValue("MSG_LOTTERY_DIALOGBODY_SINGLE_KOBAN"), drawOneCost.text);
                    popup.gameObject.FindFromNameInChild("KobanPrevText").GetComponent<TextMeshProUGUI>().text = playerData.nKoban.ToString("N0");
                    popup.gameObject.FindFromNameInChild("KobanAfterText").GetComponent<TextMeshProUGUI>().text = (playerData.nKoban - lotteryDataSelected.nPrice).ToString("N0");
                } else {
                    popup.contentTMPText.text = string.Format(LocalizationManager.GetValue("MSG_LOTTERY_DIALOGBODY_SINGLE_NYAPO"), drawOneCost.text);
                    popup.gameObject.FindFromNameInChild("KobanPrevText").GetComponent<TextMeshProUGUI>().text = playerData.nLotteryPoint.ToString("N0");
                    popup.gameObject.FindFromNameInChild("KobanAfterText").GetComponent<TextMeshProUGUI>().text = (playerData.nLotteryPoint - lotteryDataSelected.nPrice).ToString("N0");
                }
            }

            // Both the before and after containers reuse the single-draw button's icon, so the
            // popup shows the same currency as the button.
            popup.gameObject.FindFromNameInChild("PrevKobanContainer").FindFromNameInChild("KobanIcon").GetComponent<Image>().sprite = drawOneIcon.sprite;
            popup.gameObject.FindFromNameInChild("AfterKobanContainer").FindFromNameInChild("KobanIcon").GetComponent<Image>().sprite = drawOneIcon.sprite;
        } else {
            if(lotteryDataSelected.bRequireKobanPaid) {
                popup.contentTMPText.text = string.Format(LocalizationManager.GetValue("MSG_LOTTERY_DIALOGBODY_TEN_KOBAN_PAID"), drawTenCost.text);
                popup.gameObject.FindFromNameInChild("KobanPrevText").GetComponent<TextMeshProUGUI>().text = playerData.nKoban.ToString("N0");
                // The after value subtracts price times drawCount. For example, 5,000 koban with
                // nPrice 300 shows 2,000.
                popup.gameObject.FindFromNameInChild("KobanAfterText").GetComponent<TextMeshProUGUI>().text = (playerData.nKoban - lotteryDataSelected.nPrice * drawCount).ToString("N0");
            } else if(drawTenIcon.sprite == kobanIcon) {
                popup.contentTMPText.text = string.Format(LocalizationManager.GetValue("MSG_LOTTERY_DIALOGBODY_TEN_KOBAN"), drawTenCost.text);
                popup.gameObject.FindFromNameInChild("KobanPrevText").GetComponent<TextMeshProUGUI>().text = playerData.nKoban.ToString("N0");
                popup.gameObject.FindFromNameInChild("KobanAfterText").GetComponent<TextMeshProUGUI>().text = (playerData.nKoban - lotteryDataSelected.nPrice * drawCount).ToString("N0");
            } else {
                popup.contentTMPText.text = string.Format(LocalizationManager.GetValue("MSG_LOTTERY_DIALOGBODY_TEN_NYAPO"), drawTenCost.text);
                popup.gameObject.FindFromNameInChild("KobanPrevText").GetComponent<TextMeshProUGUI>().text = playerData.nLotteryPoint.ToString("N0");
                popup.gameObject.FindFromNameInChild("KobanAfterText").GetComponent<TextMeshProUGUI>().text = (playerData.nLotteryPoint - lotteryDataSelected.nPrice * drawCount).ToString("N0");
            }

            popup.gameObject.FindFromNameInChild("PrevKobanContainer").FindFromNameInChild("KobanIcon").GetComponent<Image>().sprite = drawTenIcon.sprite;
            popup.gameObject.FindFromNameInChild("AfterKobanContainer").FindFromNameInChild("KobanIcon").GetComponent<Image>().sprite = drawTenIcon.sprite;
        }

        // The yes button calls OnDrawLottery on this object by method name.
        popup.recieveObject = gameObject;
        popup.yesMethod = "OnDrawLottery";
    }

    /// <summary>
    /// Creates the banners in list order and waits for each image to load before adding its
    /// pagination toggle. Each banner's position therefore matches both its list index and its
    /// toggle.
    /// </summary>
    IEnumerator DisplayBanner() {
        foreach(LotteryData lotteryData in lotteryDataList) {
            Image banner =  Instantiate(bannerPrefab);
            banner.name = "Banner_" + lotteryData.nID;
            bannerScroll.AddChild(banner.gameObject);
            yield return StartCoroutine(SetBannerImage(banner, lotteryData.bannerImage));
            KTUIToggle feedPage = Instantiate(feedPagePrefab, pagination.transform);
            feedPage.Group = pagination;
        }

        // Pagination dots appear only when there is more than one lottery. With one or none, the
        // next block turns off swiping and the arrow buttons.
        if(lotteryDataList.Count > 1) {
            pagination.gameObject.SetActive(true);
        }

        if(lotteryDataList.Count <= 1) {
            bannerScroll._scroll_rect.horizontal = false;
            bannerScroll.PrevButton.SetActive(false);
            bannerScroll.NextButton.SetActive(false);
        }

        // The infinite scroll is initialised only after every banner child has been added.
        bannerScroll.GetComponent<UI_InfiniteScroll>().Init();

        // The default screen calls OnChangeBanner(0) directly. Otherwise the scroll jumps to the
        // page whose lottery ID matches START_SCREEN.
        if(START_SCREEN == 0) {
            OnChangeBanner(0);
        } else {
            int index = lotteryDataList.FindIndex(x => x.nID == START_SCREEN);
            bannerScroll.ChangePage(index);
        }
    }

    /// <summary>
    /// Polls the reader once per frame until it finishes. If the reader or its resource is null,
    /// the banner keeps the prefab's sprite.
    /// </summary>
    IEnumerator SetBannerImage(Image banner, string bannerName) {
        ResourceManager<Texture2D, Sprite>.ResourceReadAsync reader = BannerLotteryReader.Instance.Get(bannerName);
        if(reader != null) {
            while(!reader.isFinish) {
                yield return null;
            }

            if(reader.resource != null) {
                banner.sprite = reader.resource as Sprite;
            }
        }
    }

    /// <summary>
    /// Makes one network request and turns each received record into a LotteryData before the
    /// banners are built. On failure it reports the error code and returns to the title.
    /// </summary>
    IEnumerator GetOngoingLottery() {
        AsyncProcess asyncProcess = new AsyncProcess(new AsyncProcess_Network<NetworkSendData_GetOngoingLottery, NetworkReceiveData_GetOngoingLottery>(new NetworkSendData_GetOngoingLottery()));

        yield return asyncProcess.WaitEnd();

        if(asyncProcess.isSuccess) {
            AsyncProcess_ResultData_Network<NetworkReceiveData_GetOngoingLottery> data = asyncProcess.GetResult(0) as AsyncProcess_ResultData_Network<NetworkReceiveData_GetOngoingLottery>;

            foreach(LotteryData.NetworkData nl in data.recieveData.ll) {
                LotteryData l = new LotteryData();
                l.RecieveData(nl);
                lotteryDataList.Add(l);
            }

            yield return StartCoroutine(DisplayBanner());
        } else {
            CationGameController.Instance.SceneReply_Error_GotoTitle(asyncProcess.m_nErrorCode);
        }

        // Cleared after both success and failure, so the base scene stops waiting either way.
        isInitialLoading = false;
    }

    /// <summary>
    /// Returns at once if a request is already in flight. Otherwise it sends the draw and hands the
    /// result to the result scene.
    /// </summary>
    IEnumerator Send(int nID, int nNum) {
        if(!isSending) {
            isSending = true;

            AsyncProcess asyncProcess = new AsyncProcess(new AsyncProcess_Network<NetworkSendData_LotteryGacha, NetworkReceiveData_LotteryGacha>(new NetworkSendData_LotteryGacha(nID, nNum, isBargain, isPaid)));

            yield return asyncProcess.WaitEnd();
        
            if(asyncProcess.isSuccess) {
                AsyncProcess_ResultData_Network<NetworkReceiveData_LotteryGacha> resultData = asyncProcess.GetResult(0) as AsyncProcess_ResultData_Network<NetworkReceiveData_LotteryGacha>;

                // Counts cards held before the draw: i ends at the first null slot, or at the
                // array length if no slot is empty. For example, slots [a, b, null, ...] give i =
                // 2.
                int i = 0;
                for(; i < GameData.Instance.cardData.Length; i++) {
                    if(GameData.Instance.cardData[i] == null) {
                        break;
                    }
                }

                // Merging runs after the count, so i still reflects the holdings from before the
                // draw.
                GameData.Instance.RecieveData(resultData.recieveData.gd);
                GameWorkData.Instance.dataLotteryGacha.LotteryGachaResultData.nID = nID;
                // The lottery comes from the current page, while nID is the argument; for the
                // tutorial draw, nID is 0.
                GameWorkData.Instance.dataLotteryGacha.LotteryGachaResultData.lotteryData = lotteryDataList[bannerScroll.CurrentPage];
                GameWorkData.Instance.dataLotteryGacha.LotteryGachaResultData.cardIDList = resultData.recieveData.cid;
                GameWorkData.Instance.dataLotteryGacha.LotteryGachaResultData.isNewList = resultData.recieveData.nc;
                // For example, 10 drawn cards with i = 95 and nCardLimit 100 gives 105 > 100, so
                // isExceed is true.
                GameWorkData.Instance.dataLotteryGacha.LotteryGachaResultData.isExceed = resultData.recieveData.cid.Count + i > GameData.Instance.playerData.nCardLimit;
                GameWorkData.Instance.dataLotteryGacha.LotteryGachaResultData.canAgain = resultData.recieveData.ag > 0;
                CationGameController.Instance.SceneReply_LotteryResult();
            } else {
                CationGameController.Instance.SceneReply_Error_GotoTitle(asyncProcess.m_nErrorCode);
            }

            // Reset after both success and failure so that later draws can be sent.
            isSending = false;
        }
    }
}
