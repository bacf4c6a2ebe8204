/*
 * Builds a reward screen that lists ongoing request banners, plus optional wrestling and war event
 * banners, and shows the rewards for whichever banner is selected. When the scene becomes ready,
 * Init runs as a coroutine: it fetches ongoing request types from the server, stores the result in
 * GameData and GameWorkData, builds or reactivates the banners, then calls InitRewards.
 * InitRewards reads requestId, isWrestle/hasWrestle and isWar/hasWar to choose between the request
 * panel and the event panel, and refills pooled reward item views. OnPushButton changes that
 * selection state from UI button names and calls InitRewards again.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Stores;

public class CationRewardController : SceneMainBase
{
    /// <summary>
    /// Template that is cloned under requestRewardContent for each request reward row; the clones
    /// are pooled in listRewardItem.
    /// </summary>
    public RewardItemController masterRewardItem;
    /// <summary>
    /// Created lazily in InitRewards and kept for reuse, so rows are never destroyed, only reused,
    /// hidden or added to.
    /// </summary>
    List<RewardItemController> listRewardItem;
    public WrestleRewardItemController masterWrestleRewardItem;
    List<WrestleRewardItemController> listWrestleRewardItem = new List<WrestleRewardItemController>();
    public WarRewardItem masterWarRewardItem;
    List<WarRewardItem> listWarRewardItem = new List<WarRewardItem>();
    /// <summary>
    /// Static, so the selected request survives leaving and re-entering the scene; 0 means no
    /// request is selected yet.
    /// </summary>
    public static int requestId = 0;
    public RequestBannerItemController masterDaimyoBannerItem;
    /// <summary>
    /// Filled once, on the first Init; it also holds the wrestle and war banners, so reactivating
    /// this list brings those back too.
    /// </summary>
    List<RequestBannerItemController> listDaimyoBannerItem;
    List<RequestBannerItemController> listNonDaimyoBannerItem;
    RequestBannerItemController wrestleItem;
    RequestBannerItemController warItem;

    [SerializeField]
    public ScrollRect rewardScrollRect;
    [SerializeField]
    public Transform requestRewardContent = null;

    [SerializeField]
    public ScrollRect eventRewardScrollRect;
    [SerializeField]
    public Transform eventRewardContent = null;

    [SerializeField]
    public Transform eventContent = null;
    /// <summary>
    /// Banner that Init scrolls to after layout: the preselected request, or the wrestle or war
    /// banner when that tab was requested.
    /// </summary>
    RectTransform eventAutoScrollTo;

    //button request
    [SerializeField]
    public TMPro.TMP_Text completionValue = null;
    [SerializeField]
    public GameObject periodBase;
    [SerializeField]
    public TMPro.TMP_Text periodValue = null;
    [SerializeField]
    public TMPro.TMP_Text friendPtValue = null;
    [SerializeField]
    public GameObject iconFriend = null;
    [SerializeField]
    public GameObject iconContri = null;
    [SerializeField]
    public GameObject requestBase = null;

    //button wrestling
    [SerializeField]
    public GameObject eventBase = null;
    [SerializeField]
    public GameObject rankingReward = null;
    [SerializeField]
    public RankingFeatureCardController featureCardReward = null;
    [SerializeField]
    public TMPro.TMP_Text tierText = null;
    [SerializeField]
    public TMPro.TMP_Text rankText = null;
    /// <summary>
    /// One-shot flag read by GetReady: it is copied into isWrestle and then cleared, so only the
    /// next scene entry opens the wrestling tab.
    /// </summary>
    public static bool showWrestle = false;
    public static bool showWar = false;
    [SerializeField]
    public GameObject statsBase = null;
    [SerializeField]
    public GameObject wrestleButton = null;
    /// <summary>
    /// hasWrestle means wrestle info arrived and its status is not INVALID; isWrestle means the
    /// wrestling tab is the current selection.
    /// </summary>
    bool hasWrestle = false;
    bool isWrestle = false;
    [SerializeField]
    public TMPro.TMP_Text tierValue = null;
    [SerializeField]
    public TMPro.TMP_Text largestPointValue = null;
    [SerializeField]
    public TMPro.TMP_Text eventPeriodValue = null;
    [SerializeField]
    public GameObject warButton = null;
    /// <summary>
    /// Same pairing as hasWrestle/isWrestle, applied to the war event.
    /// </summary>
    bool hasWar = false;
    bool isWar = false;
    [SerializeField]
    public TMPro.TMP_Text warRankValue = null;
    [SerializeField]
    public TMPro.TMP_Text warPointValue = null;
    [SerializeField]
    public TMPro.TMP_Text warPeriodValue = null;

    [SerializeField]
    public GameObject sevenGun = null;

    /// <summary>
    /// Chooses which war reward list InitRewards shows; it is set by the Streak, Occupy and
    /// Placement buttons.
    /// </summary>
    WarRewardType warRewardType;

    /// <summary>
    /// Static scene that the Back button returns to; any value not handled in OnPushButton falls
    /// back to the event main scene.
    /// </summary>
    public static CationGameController.GameScene backScene;

    protected override void GetReady()
    {
        // The static show flags are consumed here before Init runs, so Init and the banner
        // preselection already see the requested tab.
        if (showWrestle) { isWrestle = true; showWrestle = false; }
        if (showWar) { isWar = true; showWar = false; }
        StartCoroutine(Init(true));
    }

    /// <summary>
    /// Coroutine that performs one network round trip, then builds the banners, fills the rewards
    /// and optionally scrolls the banner list; isInitialLoading is only cleared at the very end.
    /// </summary>
    IEnumerator Init(bool autoScroll = false)
    {
        // Resets the reward list to its origin and stops any leftover scroll inertia before the
        // content is rebuilt.
        requestRewardContent.localPosition = Vector3.zero;
        rewardScrollRect.StopMovement();

        periodBase.SetActive(false);

        AsyncProcess asyncProcess = new AsyncProcess(new AsyncProcess_Network<NetworkSendData_GetOngoingRequestTypes,
                NetworkRecieveData_GetOngoingRequestTypes>(new NetworkSendData_GetOngoingRequestTypes()));
        yield return asyncProcess.WaitEnd();
        // On failure the error code is handed to the game controller; the banner building further
        // down still runs, using whatever GameData already holds.
        if (!asyncProcess.isSuccess) { CationGameController.Instance.SceneReply_Error_GotoTitle(asyncProcess.m_nErrorCode, true); }
        else
        {
            AsyncProcess_ResultData_Network<NetworkRecieveData_GetOngoingRequestTypes> result = asyncProcess.GetResult(0) as AsyncProcess_ResultData_Network<NetworkRecieveData_GetOngoingRequestTypes>;

            GameData.Instance.RecieveData(result.recieveData.gd);

            // Wrestle and war data are only read when request type data is present, so without rtd
            // both hasWrestle and hasWar stay false.
            if (result.recieveData.rtd != null)
            {
                GameData.Instance.requestTypeData.RecieveData(result.recieveData.rtd);

                if (result.recieveData.wrid != null)
                {
                    GameWorkData.Instance.wrestlePlayer.RecieveData(result.recieveData.wrpd);

                    GameWorkData.Instance.wrestleInfo.RecieveData(result.recieveData.wrid);

                    // hasWrestle is only ever set to true here, never reset inside this method.
                    if (GameWorkData.Instance.wrestleInfo.status != WrestleStatus.INVALID)
                    {
                        hasWrestle = true;
                    }
                }

                if (result.recieveData.waid != null)
                {
                    GameWorkData.Instance.warPlayer.RecieveData(result.recieveData.wapd);

                    GameWorkData.Instance.warInfo.RecieveData(result.recieveData.waid);

                    if (GameWorkData.Instance.warInfo.status != WarStatus.INVALID)
                    {
                        hasWar = true;
                    }
                    // The sevenGun object is only updated when war info is present; a nonzero gun
                    // value shows it.
                    sevenGun.SetActive(result.recieveData.gun != 0 ? true : false);
                }
            }

            // Zero is treated as not yet set, so the first nonzero phase received is kept on later
            // visits.
            if (GameWorkData.Instance.warChangePhase == 0)
            {
                GameWorkData.Instance.warChangePhase = result.recieveData.wapn;
            }
            // War reward data is cached in GameWorkData: it is created only when nothing is cached
            // and the response contains warrd.
            if (GameWorkData.Instance.warRewardData == null)
            {
                if (result.recieveData.warrd != null)
                {
                    GameWorkData.Instance.warRewardData = new WarRewardData();
                    GameWorkData.Instance.warRewardData.RecieveData(result.recieveData.warrd);
                }
            }
            // Phase rewards are cached the same way, and an empty array in the response leaves the
            // cache null.
            if (GameWorkData.Instance.warPhaseRewards == null)
            {
                if (result.recieveData.warprd != null && result.recieveData.warprd.Length > 0)
                {
                    GameWorkData.Instance.warPhaseRewards = new WarPhaseRewardData[result.recieveData.warprd.Length];
                    GameWorkData.Instance.warPhaseRewards.RecieveData(result.recieveData.warprd);
                }
            }
        }

        // Reuses the toggle group on this object, or adds one, so that all banners share a single
        // selection group.
        ZENNEDEXToggleGroup toggleGroup = this.gameObject.GetComponent<ZENNEDEXToggleGroup>();
        if (toggleGroup == null)
        {
            toggleGroup = this.gameObject.AddComponent<ZENNEDEXToggleGroup>();
        }

        if (listDaimyoBannerItem == null)
        {
            listDaimyoBannerItem = new List<RequestBannerItemController>();
            listNonDaimyoBannerItem = new List<RequestBannerItemController>();
        }
        // An empty list means a first build; otherwise the existing banners are only reactivated
        // and reinitialised.
        if (listDaimyoBannerItem.Count == 0)
        {
            // Keeps non-null request types whose constant request data has a positive
            // affection_reward_id; only those get a banner.
            var requestIt = from d in GameData.Instance.requestTypeData
                            where d != null
                            where ConstData.Instance.requestData[d.id].affection_reward_id > 0
                            select d;
            foreach (var d in requestIt)
            {
                RequestBannerItemController bannerItem = Instantiate<RequestBannerItemController>(masterDaimyoBannerItem, eventContent);
                // The first listed request becomes the default selection only when no event tab is
                // being opened and nothing was selected before. Example: isWrestle false,
                // requestId 0, first id 5 gives requestId 5, and that banner starts selected.
                if ((!isWrestle || !hasWrestle) && (!isWar || !hasWar) && requestId == 0) { requestId = d.id; }
                bannerItem.Init(d.id, toggleGroup, requestId == d.id);
                if (requestId == d.id) { eventAutoScrollTo = bannerItem.transform as RectTransform; }
                // The "rq_" + id name is the string that OnPushButton parses back into requestId.
                bannerItem.name = "rq_" + d.id.ToString();
                listDaimyoBannerItem.Add(bannerItem);
            }

            if (hasWrestle)
            {
                wrestleItem = Instantiate<RequestBannerItemController>(masterDaimyoBannerItem, eventContent);
                // Uses the event's banner value and is selected only when the wrestling tab was
                // requested; "wr" is the name OnPushButton matches.
                wrestleItem.Init(GameWorkData.Instance.wrestleInfo.banner, toggleGroup, isWrestle);
                if (isWrestle) { eventAutoScrollTo = wrestleItem.transform as RectTransform; }
                wrestleItem.name = "wr";
                listDaimyoBannerItem.Add(wrestleItem);
            }

            if (hasWar)
            {
                warItem = Instantiate<RequestBannerItemController>(masterDaimyoBannerItem, eventContent);
                // Same as the wrestle banner, for the war event; its name "wa" is matched in
                // OnPushButton.
                warItem.Init(GameWorkData.Instance.warInfo.banner, toggleGroup, isWar);
                if (isWar) { eventAutoScrollTo = warItem.transform as RectTransform; }
                warItem.name = "wa";
                listDaimyoBannerItem.Add(warItem);
            }
        }
        else
        {
            // Reactivates every banner built earlier, wrestle and war included, since those were
            // added to this list too.
            for (int i = 1; i <= listDaimyoBannerItem.Count; i++)
            {
                listDaimyoBannerItem[i-1].gameObject.SetActive(true);
            }

            for (int i = 0; i < listNonDaimyoBannerItem.Count; i++)
            {
                listNonDaimyoBannerItem[i].gameObject.SetActive(true);
            }

            if (hasWrestle)
            {
                // On a rebuild the event banners are initialised unselected, whatever isWrestle or
                // isWar holds.
                wrestleItem.Init(GameWorkData.Instance.wrestleInfo.banner, toggleGroup, false);
                wrestleItem.gameObject.SetActive(true);
            }

            if (hasWar)
            {
                warItem.Init(GameWorkData.Instance.warInfo.banner, toggleGroup, false);
                warItem.gameObject.SetActive(true);
            }
        }

        InitRewards();

        if (autoScroll && eventAutoScrollTo != null)
        {
            // Waits one frame so that layout has positioned the banners before their
            // anchoredPosition is read. Scaling by (0,-1) drops x and negates y: a banner at
            // (40,-300) moves the content to (0,300), bringing that banner to the top of the view.
            yield return null;
            (eventContent as RectTransform).anchoredPosition = Vector2.Scale(eventAutoScrollTo.anchoredPosition, Vector3.down);
        }

        isInitialLoading = false;

        yield break;
    }

    /// <summary>
    /// Shows either the request panel or the event panel, depending on the selection state, and
    /// refills the pooled rows for that panel.
    /// </summary>
    void InitRewards()
    {
        // The request panel is shown unless a selected event tab also has data. Example: isWrestle
        // true but hasWrestle false still passes this test, so the selected request shows. With
        // requestId 0, control falls through to the event panel.
        if ((!isWrestle || !hasWrestle) && (!isWar || !hasWar))
        {
            if (requestId > 0)
            {

                // A normalized position of 1 is the top of a vertical ScrollRect.
                rewardScrollRect.verticalNormalizedPosition = 1;

                requestBase.SetActive(true);
                eventBase.SetActive(false);

                //daimyou affection event
                if (requestId <= 16)
                {
                    // The text reads cumulative friend level over maximum affection, with only the
                    // friend icon visible.
                    friendPtValue.text = GameData.Instance.daimyoRelationData.getFriendDisplayLevelCumulative(requestId) + "/" + GameData.Instance.daimyoRelationData.getMaxDaimyoAffection();
                    iconFriend.SetActive(true);
                    iconContri.SetActive(false);
                    periodBase.SetActive(false);
                }
                else
                {
                    // Stays null when no request type data exists or the id is not found, which
                    // hides the period and forces "-" below.
                    RequestTypeData requestTypeData = null;
                    if (GameData.Instance.requestTypeData != null)
                    {
                        requestTypeData = GameData.Instance.requestTypeData.GetRequestTypeDataFromRequestId(requestId);
                        if (requestTypeData != null)
                        {
                            //in a period
                            periodValue.text = GameFuncs.getLeftTimeString((uint)requestTypeData.timeLeft);
                            periodBase.SetActive(true);
                        }
                    }

                    //any event
                    if (ConstData.Instance.requestData[requestId].affection_reward_id > 0 && requestTypeData != null)
                    {
                        friendPtValue.text = requestTypeData.relationPoint.ToString();
                        iconContri.SetActive(true);
                    }
                    else
                    {
                        friendPtValue.text = "-";
                        iconContri.SetActive(false);
                    }

                    iconFriend.SetActive(false);
                }

                // Pooled rows are reused in order; rows beyond the reward count are hidden, and
                // any missing rows are created afterwards.
                List<ConstAffectionRewardData> rewardList = ConstData.Instance.affectionRewardData.getRewardsOfRequest(requestId);
                if (listRewardItem == null)
                {
                    listRewardItem = new List<RewardItemController>();
                }

                List<Transform> moveList = new List<Transform>();

                int i = 0, complete = 0;
                foreach (RewardItemController g in listRewardItem)
                {
                    if (rewardList != null && i < rewardList.Count)
                    {
                        // Rows whose Init returns true are counted in complete and collected in
                        // moveList so they can be moved to the end.
                        if (g.Init(rewardList[i], this.gameObject))
                        {
                            moveList.Add(g.transform);
                            complete++;
                        }
                        g.gameObject.SetActive(true);
                        i++;
                    }
                    else
                    {
                        g.gameObject.SetActive(false);
                    }
                    // Moving every pooled row to the end in list order restores list order among
                    // siblings before the rows in moveList are moved.
                    g.transform.SetAsLastSibling();
                }

                for (; i < rewardList.Count; i++)
                {
                    // New rows are created only for the rewards that the pool could not cover.
                    RewardItemController g = Instantiate<RewardItemController>(masterRewardItem, requestRewardContent);
                    listRewardItem.Add(g);
                    if (g.Init(rewardList[i], this.gameObject))
                    {
                        moveList.Add(g.transform);
                        complete++;
                    }
                }

                // Rows whose Init returned true are moved after the others while keeping their
                // relative order. Example: 5 rewards where rows 1 and 3 return true gives the
                // order 0,2,4,1,3 and the text "2/5".
                foreach (Transform trans in moveList)
                {
                    trans.SetAsLastSibling();
                }
                completionValue.text = complete.ToString() + "/" + rewardList.Count.ToString();
                return;
            }
        }

        //wrestling event
        eventRewardScrollRect.verticalNormalizedPosition = 1;

        requestBase.SetActive(false);
        eventBase.SetActive(true);
        statsBase.SetActive(true);
        wrestleButton.SetActive(isWrestle);
        warButton.SetActive(isWar);

        if (isWrestle)
        {
            // A grade of 0 or less shows the tier 1 text.
            if (GameWorkData.Instance.wrestlePlayer.grade > 0)
            {
                tierValue.text = LocalizationManager.instance.GetLocalizedValue("MSG_GENERAL_RANKING_COLON")
                        + LocalizationManager.instance.GetLocalizedValue("MSG_WRESTLE_TIER_" + GameWorkData.Instance.wrestlePlayer.grade.ToString());
            }
            else
            {
                tierValue.text = LocalizationManager.instance.GetLocalizedValue("MSG_GENERAL_RANKING_COLON")
                        + LocalizationManager.instance.GetLocalizedValue("MSG_WRESTLE_TIER_1");
            }
            // "N0" formats with group separators and no decimals, for example 12345 becomes
            // "12,345" under an English culture.
            largestPointValue.text = LocalizationManager.instance.GetLocalizedValue("MSG_BATTLE_REPORT_POINTS_TOTAL")
                    + GameWorkData.Instance.wrestlePlayer.battlePoint.ToString("N0");
            eventPeriodValue.text = string.Format(LocalizationManager.instance.GetLocalizedValue("MSG_GENERAL_DATES"),
                    GameWorkData.Instance.wrestleInfo.startDate.ToYearlessShortString(),
                    GameWorkData.Instance.wrestleInfo.endDate.ToYearlessShortString());

            // The rows come from the ranking reward table for the event's rankRewardVer, and the
            // column headers read ranking and placement.
            List<ConstWrestleRankingRewardData> rewardList = ConstData.Instance.wrestleRankingRewardData.getRewardsOfVersion(GameWorkData.Instance.wrestleInfo.rankRewardVer);
            tierText.text = LocalizationManager.GetValue("MSG_GENERAL_RANKING");
            rankText.text = LocalizationManager.GetValue("MSG_GENERAL_PLACEMENT");

            // Pool pattern: rows are reused by index and reactivated, extra rows are created as
            // needed, and leftover rows are hidden below.
            int i = 0;
            foreach (ConstWrestleRankingRewardData d in rewardList)
            {
                WrestleRewardItemController g = null;
                if (i >= listWrestleRewardItem.Count)
                {
                    g = Instantiate<WrestleRewardItemController>(masterWrestleRewardItem, eventRewardContent);
                    listWrestleRewardItem.Add(g);
                }
                else
                {
                    g = listWrestleRewardItem[i];
                    listWrestleRewardItem[i].gameObject.SetActive(true);
                }

                g.Init(d, GameWorkData.Instance.wrestleInfo);
                i++;
            }

            for (; i < listWrestleRewardItem.Count; i++)
            {
                listWrestleRewardItem[i].gameObject.SetActive(false);
            }

            // Wraps the event's reward card constant data in a CardData so the featured card view
            // can display it.
            CardData cardData = new CardData();
            cardData.cardData = ConstData.Instance.cardData[GameWorkData.Instance.wrestleInfo.rewardCardId];
            featureCardReward.Init(cardData);
        }
        else
        {
            // When the wrestling tab is not selected, all of its rows are hidden so they do not
            // mix with the war rows in the shared content.
            foreach (WrestleRewardItemController g in listWrestleRewardItem)
            {
                g.gameObject.SetActive(false);
            }
        }

        //war stat
        if (isWar)
        {
            warRankValue.text = LocalizationManager.GetValue("MSG_GENERAL_PLACEMENT") + "：" + GameWorkData.Instance.warPlayer.rank;
            warPointValue.text = LocalizationManager.GetValue("MSG_WAR_POINTS") + "：" + GameWorkData.Instance.warPlayer.totalWarPoint;
            warPeriodValue.text = string.Format(LocalizationManager.GetValue("MSG_GENERAL_DATES"),
                GameWorkData.Instance.warInfo.startDate.ToYearlessShortString(),
                GameWorkData.Instance.warInfo.endDate.ToYearlessShortString()
                );

            // The war reward list depends on warRewardType, and the header text changes to match.
            tierText.text = LocalizationManager.GetValue("MSG_GENERAL_CATEGORY");
            List<ConstWarRewardData> rewardList = null;
            switch (warRewardType)
            {
                case WarRewardType.STREAK:
                    rankText.text = LocalizationManager.GetValue("MSG_GENERAL_CONDITION");
                    rewardList = ConstData.Instance.warWinStreakRewardData.GetRewardsOfVersion(GameWorkData.Instance.warInfo.streakWinRewardVer);
                    break;
                case WarRewardType.OCCUPY:
                    rankText.text = LocalizationManager.GetValue("MSG_GENERAL_CONDITION");
                    rewardList = ConstData.Instance.warDaimyoWinRewardData.GetRewardsOfVersion(GameWorkData.Instance.warInfo.daimyoWinRewardVer);
                    // Occupy shows the daimyo-win rewards first, then the end-occupy rewards, then
                    // the occupy rewards, all in one list.
                    rewardList.AddRange(ConstData.Instance.warEndOccupyRewardData.GetRewardsOfVersion((int)GameWorkData.Instance.warInfo.endOccupyRewardVer));
                    rewardList.AddRange(ConstData.Instance.warOccupyRewardData.GetRewardsOfVersion((int)GameWorkData.Instance.warInfo.occupyRewardVer));
                    break;
                case WarRewardType.PLACEMENT:
                    rankText.text = LocalizationManager.GetValue("MSG_GENERAL_PLACEMENT");
                    // Placement shows the daily ranking rewards first, then the total ranking
                    // rewards.
                    rewardList = ConstData.Instance.warDailyRankingRewardData.GetRewardsOfVersion(GameWorkData.Instance.warInfo.dailyRankRewardVer);
                    rewardList.AddRange(ConstData.Instance.warRankingRewardData.GetRewardsOfVersion(GameWorkData.Instance.warInfo.totalRankRewardVer));
                    break;
            }

            // Uses the same pooling as the wrestle rows, with listWarRewardItem under
            // eventRewardContent.
            int i = 0;
            foreach (ConstWarRewardData d in rewardList)
            {
                WarRewardItem g = null;
                if (i >= listWarRewardItem.Count)
                {
                    g = Instantiate<WarRewardItem>(masterWarRewardItem, eventRewardContent);
                    listWarRewardItem.Add(g);
                }
                else
                {
                    g = listWarRewardItem[i];
                    listWarRewardItem[i].gameObject.SetActive(true);
                }

                g.Init(d, GameWorkData.Instance.warInfo);
                i++;
            }

            for (; i < listWarRewardItem.Count; i++)
            {
                listWarRewardItem[i].gameObject.SetActive(false);
            }
            // Asks the layout system to recalculate the content size after rows were shown, hidden
            // or added.
            LayoutRebuilder.MarkLayoutForRebuild(eventRewardContent.GetComponent<RectTransform>());

            // The featured card here comes from the war event's rewardCardId.
            CardData cardData = new CardData();
            cardData.cardData = ConstData.Instance.cardData[GameWorkData.Instance.warInfo.rewardCardId];
            featureCardReward.Init(cardData);
        }
        else
        {
            foreach (WarRewardItem g in listWarRewardItem)
            {
                g.gameObject.SetActive(false);
            }
        }

    }

    /// <summary>
    /// Handles clicks by button name. The switch covers Back, "rq_" banners and the wr/wa banners,
    /// and the if-chain after it handles panel buttons; a name matching neither does nothing.
    /// </summary>
    public void OnPushButton(string name)
    {
        switch (name)
        {
            case "Back":
                // The return scene comes from the static backScene, and any unlisted value goes to
                // the event main scene.
                switch (backScene)
                {
                    case CationGameController.GameScene.WarMain:
                        CationGameController.Instance.SceneReply_WarMain();
                        break;
                    case CationGameController.GameScene.WrestleRegist:
                        CationGameController.Instance.SceneReply_WrestleRegist();
                        break;
                    case CationGameController.GameScene.WrestleMain:
                        CationGameController.Instance.SceneReply_WrestleMain();
                        break;
                    case CationGameController.GameScene.DaimyoMain:
                        CationGameController.Instance.SceneReply_DaimyoMain();
                        break;
                    case CationGameController.GameScene.EventDiff:
                        CationGameController.Instance.SceneReply_EventDiff();
                        break;
                    default:
                        CationGameController.Instance.SceneReply_EventMain();
                        break;
                }
                break;
            default:
                if (name.StartsWith("rq_"))
                {
                    // The banner name is parsed back to an id, for example "rq_17" gives 17; both
                    // event tabs are cleared so that InitRewards takes the request panel.
                    requestId = int.Parse(name.Replace("rq_", string.Empty));
                    isWrestle = false;
                    isWar = false;
                    InitRewards();
                }
                else if ((name == "wr") && (hasWrestle))
                {
                    requestId = 0;
                    isWrestle = true;
                    isWar = false;
                    InitRewards();
                }
                else if ((name == "wa") && (hasWar))
                {
                    requestId = 0;
                    isWrestle = false;
                    isWar = true;
                    InitRewards();
                }
                break;
        }

        if (name == "ToPresent")
        {
            CationGameController.Instance.SceneReply_Present();
        }
        else if (name == "RankRewardButton")
        {
            // Only toggles visibility between the ranking list and the featured card; the rows are
            // not rebuilt.
            rankingReward.SetActive(true);
            featureCardReward.gameObject.SetActive(false);
        }
        else if (name == "StreakRewardButton")
        {
            rankingReward.SetActive(true);
            featureCardReward.gameObject.SetActive(false);
            // Each war category button sets the reward type first and then rebuilds, so
            // InitRewards reads the new type.
            warRewardType = WarRewardType.STREAK;
            InitRewards();
        }
        else if (name == "OccupyRewardButton")
        {
            rankingReward.SetActive(true);
            featureCardReward.gameObject.SetActive(false);
            warRewardType = WarRewardType.OCCUPY;
            InitRewards();
        }
        else if (name == "PlacementRewardButton")
        {
            rankingReward.SetActive(true);
            featureCardReward.gameObject.SetActive(false);
            warRewardType = WarRewardType.PLACEMENT;
            InitRewards();
        }
        else if (name == "FeaturedCardButton")
        {
            // Shows the featured card in place of the reward list without changing any selection.
            rankingReward.SetActive(false);
            featureCardReward.gameObject.SetActive(true);
        }
    }
}
