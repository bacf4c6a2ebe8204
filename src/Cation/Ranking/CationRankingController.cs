/*
 * Fetches one page of a ranking from the server and lays it out in three parts: a row of banners
 * for switching the ranking type, a header whose panels depend on that type, and a pooled list of
 * rank rows with the player's own row highlighted. Every change of type, page or sort goes through
 * Init, which picks the payload type, sends the request and rebuilds the UI from the reply.
 * OnPushButton and WarSort only work out the new arguments and restart Init. The static fields
 * showRankingType and backScene are set from outside to choose the first type shown and the scene
 * that Back returns to.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class CationRankingController : SceneMainBase
{
    /// <summary>
    /// Templates cloned into listContent and rankContent whenever the pools below hold fewer items
    /// than the reply needs.
    /// </summary>
    public RequestBannerItemController  masterBannerItem;
    public RankingItemController        masterRankingItem;
    /// <summary>
    /// The row whose rank equals the player's rank on the loaded page, or null when the player is
    /// not on that page; null makes the list scroll back to the top.
    /// </summary>
    private RankingItemController       playerRankingItem = null;

    public Transform        listContent;
    public Transform        rankContent;
    public GameObject       periodBase;
    public TMP_Text         remainValue;
    public TMP_Text         periodValue;
    public GameObject       previousBase;
    public TMP_Text         previousValue;
    public GameObject       wrestleStatsBase;
    public TMP_Text         tierValue;
    public TMP_Text         largestPointValue;
    public GameObject       warStatsBase;
    public TMP_Text         warRankValue;
    public TMP_Text         warPointValue;
    public KTUIButton       leftBtn;
    /// <summary>
    /// The disable flags of leftBtn and rightBtn are recalculated on every successful load from
    /// currPage and maxPage.
    /// </summary>
    public KTUIButton       rightBtn;
    public KTUIButton       leftMostBtn;
    public GameObject       noteBase;
    public TMP_Text         noteText;
    public GameObject       tabulatingBase;
    public TMP_Text         tabulatingText;
    public TMP_Text         paramText;
    public ScrollRect       rankingScrollRect;
    /// <summary>
    /// Hidden at the start of every load and shown only for the daily war sorts while the war's
    /// phase is 1.
    /// </summary>
    public GameObject       rankingWarning;

    /// <summary>
    /// Side and sort filters for the WAR view; WarSort reads the side pair and the sort pair
    /// together to choose one of four WarRankingType values.
    /// </summary>
    public KTUIToggle       daimyo1;
    public KTUIToggle       daimyo2;
    public KTUIToggle       warPointSort;
    public KTUIToggle       warDailySort;

    public TMP_Text         warPeriodValue;
    public GameObject       sevenGun;

    /// <summary>
    /// Pools reused across loads: items beyond what a reply needs are deactivated, not destroyed,
    /// and are reactivated on later loads.
    /// </summary>
    private List<RequestBannerItemController>   listBannerItem  = new List<RequestBannerItemController>();
    private List<RankingItemController>         listRankingItem = new List<RankingItemController>();

    private BannerData[] bannerDatas;
    private RankData[] rankDatas;

    /// <summary>
    /// Copied from each successful reply; currPage is the page the server returned, which can
    /// differ from the requested one because requests with page 0 are answered with a real page
    /// number.
    /// </summary>
    private int currPage;
    private int maxPage;
    private int rank;
    private int prevRank;
    private int timeLeft;

    /// <summary>
    /// rankingType is the type last loaded; the wrestle and war sorts are kept in fields so that
    /// returning to those types through a banner reuses the last chosen sort.
    /// </summary>
    private RankingType         rankingType;
    private WrestleRankingType  wrestleRankingType;
    private WarRankingType      warRankingType;
    /// <summary>
    /// False until the first WAR load has picked a side from the reply; it stops that load's nested
    /// reload from repeating.
    /// </summary>
    private bool                warInit = false;

    /// <summary>
    /// Read once when the scene becomes ready and reset to DAIMYO_RELATION at the end of each load,
    /// so a value set from outside affects only the next entry.
    /// </summary>
    public static RankingType           showRankingType = RankingType.DAIMYO_RELATION;
    /// <summary>
    /// Chooses the scene that Back returns to; any value not listed in OnPushButton returns to
    /// EventMain.
    /// </summary>
    public static CationGameController.GameScene backScene;

    protected override void GetReady()
    {
        // The first load uses whatever type another scene stored in showRankingType, with page 0
        // and sort 0.
        StartCoroutine(Init(showRankingType));
    }

    /// <summary>
    /// Maps the ranking type to the reply's generic payload type: string for DAIMYO_RELATION and
    /// MOCK, and the network data types of the wrestle and war parameters for the other two. A type
    /// not listed here starts no load.
    /// </summary>
    IEnumerator Init(RankingType rankingType = RankingType.DAIMYO_RELATION, int page = 0, int sortType = 0)
    {
        switch (rankingType)
        {
            case RankingType.DAIMYO_RELATION:
            case RankingType.MOCK:
            {
                yield return StartCoroutine(Init<string>(rankingType, page, sortType));
            }
            break;
                
            case RankingType.WRESTLE:
            {
                yield return StartCoroutine(Init<WrestleGenericParam.NetworkData>(rankingType, page, sortType));
            }
            break;
                
            case RankingType.WAR:
            {
                yield return StartCoroutine(Init<WarGenericParam.NetworkData>(rankingType, page, sortType));
            }
            break;
        }
    }

    /// <summary>
    /// Performs one full load: request, error handling, paging, banners, header panels, rank rows,
    /// then the scroll position. Page 0 is what ToPlayer and every type or sort change send, and
    /// only a page 0 load scrolls to the player's row. The WAR branch can call this method again,
    /// nested, before the rows are built.
    /// </summary>
    IEnumerator Init<GenericParamType>(RankingType rankingType = RankingType.DAIMYO_RELATION, int page = 0, int sortType = 0)
    {
        showRankingType         = rankingType;
        // Halts scroll inertia first so that the content position set at the end of the load is
        // not carried on by the previous movement.
        rankingScrollRect.StopMovement();

        // Cleared before the request so a failed or player-less load cannot scroll to a row left
        // over from the previous page.
        playerRankingItem       = null;


        AsyncProcess asyncProcess   = new AsyncProcess(new AsyncProcess_Network<NetworkSendData_GetRankingData, NetworkRecieveData_GetRankingData<GenericParamType>>(new NetworkSendData_GetRankingData(page, rankingType, sortType)));
        // The request runs with a fade and a progress display while this coroutine waits for it to
        // finish.
        asyncProcess.m_isFade                                       = true;
        asyncProcess.m_isShowProgress                               = true;

        yield return asyncProcess.WaitEnd();
        if(asyncProcess.isSuccess == false)
        {
            // A failed request leaves the screen as it was and hands the error code to the game
            // controller, which returns to the title.
            CationGameController.Instance.SceneReply_Error_GotoTitle(asyncProcess.m_nErrorCode);
        }
        else
        {
            AsyncProcess_ResultData_Network<NetworkRecieveData_GetRankingData<GenericParamType>> data = asyncProcess.GetResult(0) as AsyncProcess_ResultData_Network<NetworkRecieveData_GetRankingData<GenericParamType>>;
            
            // Each array is sized from the reply's list length and then filled by converting every
            // network entry into its data object.
            bannerDatas                 = new BannerData[data.recieveData.bnd.Length];
            bannerDatas.RecieveData<BannerData, BannerData.NetworkData>(data.recieveData.bnd);

            rankDatas                   = new RankData[data.recieveData.rdl.Length];
            rankDatas.RecieveData<RankData, RankData.NetworkData>(data.recieveData.rdl);

            currPage                    = data.recieveData.pg;
            maxPage                     = data.recieveData.mpg;
            rank                        = data.recieveData.rnk;
            prevRank                    = data.recieveData.prv_rnk;
            timeLeft                    = (int)data.recieveData.tl;

            this.rankingType            = rankingType;

            // For example, a reply with pg 3 and mpg 3 enables left and disables right, and pg 1
            // with mpg 1 disables both.
            if(currPage <= 1) leftBtn.disable = true;
            else leftBtn.disable = false;

            if(currPage == maxPage) rightBtn.disable = true;
            else rightBtn.disable = false;

            int counter                 = 0;
            // All banners share one toggle group component on this object, which is added on the
            // first load if the object does not have one.
            KTUIToggleGroup toggleGroup = this.gameObject.GetComponent<KTUIToggleGroup>();
            if(toggleGroup == null)
            {
                toggleGroup = this.gameObject.AddComponent<KTUIToggleGroup>();
            }

            foreach(BannerData bannerData in bannerDatas)
            {
                RequestBannerItemController workBanner = null;
                // The pool grows only when the reply has more banners than any earlier reply;
                // otherwise an existing banner is reused and reactivated.
                if(counter >= listBannerItem.Count)
                {
                    workBanner              = GameObject.Instantiate(masterBannerItem, listContent);
                    listBannerItem.Add(workBanner);
                }
                else
                {
                    workBanner              = listBannerItem[counter];
                    listBannerItem[counter].gameObject.SetActive(true);
                }
                // A banner starts selected when its id equals the ranking type being loaded.
                workBanner.Init(
                    bannerData.bannerName,
                    toggleGroup,
                    bannerData.nID == (int)rankingType
                    );
                // The name encodes the banner id, and OnPushButton parses it back, so
                // "RankingType" plus the id must stay in this format.
                workBanner.name             = "RankingType" + bannerData.nID.ToString();
                counter++;
            }
            // Hides pooled banners left over from an earlier reply that had more entries.
            while(counter < listBannerItem.Count)
            {
                listBannerItem[counter].gameObject.SetActive(false);
                counter++;
            }

            rankingWarning.SetActive(false);
            switch(rankingType)
            {
                // Any ranking type without its own case below takes this minimal layout, which
                // shows no period, previous rank, stats or note.
                default:
                case RankingType.MOCK:
                {
                    periodBase.gameObject.SetActive(false);
                    remainValue.text        = "-";

                    previousBase.gameObject.SetActive(false);
                    wrestleStatsBase.gameObject.SetActive(false);
                    warStatsBase.gameObject.SetActive(false);

                    noteBase.SetActive(false);
                    periodValue.text        = string.Empty;

                    paramText.text          = LocalizationManager.instance.GetLocalizedValue("MSG_GENERAL_REPUTATION");

                    if(data.recieveData.st == 1) // 集計中
                    {
                        tabulatingBase.SetActive(true);
                        tabulatingText.text = LocalizationManager.instance.GetLocalizedValue("MSG_GENERAL_AWAITING_RANKING_RESULTS");
                    }
                    else
                    {
                        tabulatingBase.SetActive(false);
                    }
                }
                break;

                case RankingType.DAIMYO_RELATION:
                {
                    periodBase.gameObject.SetActive(true);

                    previousBase.gameObject.SetActive(true);
                    wrestleStatsBase.gameObject.SetActive(false);
                    warStatsBase.gameObject.SetActive(false);

                    // A previous rank of 0 or below is shown as a dash.
                    if(prevRank > 0)
                    {
                        previousValue.text = prevRank.ToString();
                    }
                    else
                    {
                        previousValue.text = "-";
                    }
                    noteBase.SetActive(true);
                    periodValue.text        = string.Empty;

                    if(data.recieveData.st == 1) // 集計中
                    {
                        tabulatingBase.SetActive(true);
                        tabulatingText.text = LocalizationManager.instance.GetLocalizedValue("MSG_DAIMYO_AWAITING_RESULT");

                        noteText.text       = LocalizationManager.instance.GetLocalizedValue("MSG_DAIMYO_RANKING_WARNING");

                        remainValue.text    = "-";
                    }
                    else
                    {
                        // timeLeft is cast back to unsigned for formatting; while results are
                        // being tallied the remaining time is shown as a dash instead.
                        remainValue.text    = GameFuncs.getLeftTimeString((uint)timeLeft);
                        tabulatingBase.SetActive(false);
                        noteText.text       = LocalizationManager.instance.GetLocalizedValue("MSG_DAIMYO_RANKING_WARNING");

                    }

                    paramText.text          = LocalizationManager.instance.GetLocalizedValue("MSG_DAIMYO_FRIENDLINESS");
                }
                break;
                
                case RankingType.WRESTLE:
                {
                    WrestleGenericParam wrestleGenericParam = new WrestleGenericParam();
                    // The generic payload is converted into a wrestle parameter object that
                    // supplies the tier, highest score and date range.
                    wrestleGenericParam.RecieveData(data.recieveData.generic as WrestleGenericParam.NetworkData);
                    
                    periodBase.gameObject.SetActive(true);
                    previousBase.gameObject.SetActive(false);
                    wrestleStatsBase.gameObject.SetActive(true);
                    warStatsBase.gameObject.SetActive(false);

                    // Grades of 0 or below fall back to the tier 1 text; for example, grade 3
                    // reads the key MSG_WRESTLE_TIER_3.
                    if(wrestleGenericParam.grade > 0)
                    {
                        tierValue.text          = LocalizationManager.instance.GetLocalizedValue("MSG_GENERAL_RANKING_COLON") + LocalizationManager.instance.GetLocalizedValue("MSG_WRESTLE_TIER_" + wrestleGenericParam.grade.ToString());
                    }
                    else
                    {
                        tierValue.text          = LocalizationManager.instance.GetLocalizedValue("MSG_GENERAL_RANKING_COLON") + LocalizationManager.instance.GetLocalizedValue("MSG_WRESTLE_TIER_1");
                    }
                    largestPointValue.text      = LocalizationManager.instance.GetLocalizedValue("MSG_WRESTLE_HIGHEST_SCORE_COLON") + wrestleGenericParam.maxBattlePoint.ToString();
                    noteBase.SetActive(false);
                    remainValue.text            = string.Empty;
                    // The localized date format receives the start and end dates, both formatted
                    // without the year.
                    periodValue.text            = string.Format(LocalizationManager.instance.GetLocalizedValue("MSG_GENERAL_DATES"), wrestleGenericParam.startDate.ToYearlessShortString(), wrestleGenericParam.endDate.ToYearlessShortString());

                    if(data.recieveData.st == 1) // 集計中
                    {
                        tabulatingBase.SetActive(true);
                        tabulatingText.text     = LocalizationManager.instance.GetLocalizedValue("MSG_DAIMYO_AWAITING_RESULT");
                    }
                    else
                    {
                        tabulatingBase.SetActive(false);
                    }

                    paramText.text              = string.Empty;
                    // The column label follows the sort that was requested, not anything in the
                    // reply; a sort value outside the three cases leaves it empty.
                    switch((WrestleRankingType)sortType)
                    {
                        case WrestleRankingType.WIN_RATE:
                            paramText.text      = LocalizationManager.instance.GetLocalizedValue("MSG_WRESTLE_WIN_RATIO");
                            break;
                        case WrestleRankingType.TOTAL_WIN:
                            paramText.text      = LocalizationManager.instance.GetLocalizedValue("MSG_WRESTLE_WIN_COUNT");
                            break;
                        case WrestleRankingType.TOTAL_POINT:
                            paramText.text      = LocalizationManager.instance.GetLocalizedValue("MSG_WRESTLE_TOTAL_WIN_SCORE");
                            break;
                    }
                }
                break;
                    
                case RankingType.WAR:
                {
                    WarGenericParam warGenericParam = new WarGenericParam();
                    warGenericParam.RecieveData(data.recieveData.generic as WarGenericParam.NetworkData);
                    
                    periodBase.gameObject.SetActive(false);
                    previousBase.gameObject.SetActive(false);
                    wrestleStatsBase.gameObject.SetActive(false);
                    warStatsBase.gameObject.SetActive(true);
                    // "N0" formats the number with group separators and no decimals under the
                    // current culture, for example 12345 as 12,345.
                    warRankValue.text           = LocalizationManager.GetValue("MSG_GENERAL_PLACEMENT") + "：" + warGenericParam.rank.ToString("N0");
                    warPointValue.text          = LocalizationManager.GetValue("MSG_WAR_POINTS") + "：" + warGenericParam.points.ToString("N0");
                    noteBase.SetActive(false);
                    remainValue.text            = string.Empty;
                    warPeriodValue.text         = string.Format(LocalizationManager.GetValue("MSG_GENERAL_DATES"), warGenericParam.startDate.ToYearlessShortString(), warGenericParam.endDate.ToYearlessShortString());

                    if(data.recieveData.st == 1) // 集計中
                    {
                        tabulatingBase.SetActive(true);
                        tabulatingText.text     = LocalizationManager.GetValue("MSG_DAIMYO_AWAITING_RESULT");
                    }
                    else
                    {
                        tabulatingBase.SetActive(false);
                    }

                    // The true argument includes inactive children, so every text under each side
                    // toggle shows that side's daimyo name, whichever state graphic is visible.
                    foreach(TextMeshProUGUI text in daimyo1.GetComponentsInChildren<TextMeshProUGUI>(true))
                    {
                        text.text = LocalizationManager.GetValue("MSG_DAIMYO_DAIMYO_" + warGenericParam.daimyoLeft);
                    }
                    foreach(TextMeshProUGUI text in daimyo2.GetComponentsInChildren<TextMeshProUGUI>(true))
                    {
                        text.text = LocalizationManager.GetValue("MSG_DAIMYO_DAIMYO_" + warGenericParam.daimyoRight);
                    }
                    
                    paramText.text              = LocalizationManager.GetValue("MSG_WAR_POINTS");

                    sevenGun.SetActive(warGenericParam.isSevenGun);

                    
                    // The warning is shown only when a daily sort was requested and the war
                    // reports phase 1.
                    if(sortType == (int)WarRankingType.DAILY_RANKER_LEFT || sortType == (int)WarRankingType.DAILY_RANKER_RIGHT)
                    {
                        if(warGenericParam.phase == 1)
                        {
                            rankingWarning.SetActive(true);
                        }
                    }                
                    // On the first WAR load only, the side reported in the reply (1 or 2) selects
                    // the total-points sort for that side and turns its toggle on. The page is
                    // then reloaded with that sort in a nested call. Any other side value keeps
                    // the current warRankingType.
                    if(warInit == false)
                    {
                        if(warGenericParam.side == 1)
                        {
                            warRankingType = WarRankingType.TOTAL_POINT_LEFT;
                            daimyo1.isOn = true;
                        }
                        else if(warGenericParam.side == 2)
                        {
                            warRankingType = WarRankingType.TOTAL_POINT_RIGHT;
                            daimyo2.isOn = true;
                        }
                        warInit = true;
                        // The nested call replaces rankDatas, rank and the page fields, so the row
                        // loop below in this outer call builds the rows from the nested reply.
                        yield return StartCoroutine(Init<WarGenericParam.NetworkData>(rankingType, page, (int)warRankingType));
                    }
                }
                break;
            }
            
            counter = 0;

            // Same pooling pattern as the banners, under rankContent.
            foreach(RankData rankData in rankDatas)
            {
                RankingItemController workRanking = null;
                if(counter >= listRankingItem.Count)
                {
                    workRanking             = GameObject.Instantiate(masterRankingItem, rankContent);
                    listRankingItem.Add(workRanking);
                }
                else
                {
                    workRanking             = listRankingItem[counter];
                    listRankingItem[counter].gameObject.SetActive(true);
                }
                workRanking.Init(
                    rankData,
                    rankingType
                    );
                // The player's row is found by matching ranks; if several rows share the player's
                // rank, the last of them is the one kept.
                if(rank == rankData.rank)   
                {
                    workRanking.SetPlayer();
                    playerRankingItem = workRanking;
                }
                
                counter++;
            }
            // Hides pooled rows left over from a longer earlier page.
            while(counter < listRankingItem.Count)
            {
                listRankingItem[counter].gameObject.SetActive(false);
                counter++;
            }
        }

        // Waits one frame before reading the player row's anchoredPosition.
        yield return null;
        // Scaling by Vector2.down zeroes x and negates y, so a row at (40, -600) moves the content
        // to (0, 600) and puts that row at the top.
        if(page == 0 && playerRankingItem != null)
        {
            (rankContent as RectTransform).anchoredPosition = Vector2.Scale(((RectTransform)playerRankingItem.transform).anchoredPosition, Vector2.down);

        }
        else
        {
            (rankContent as RectTransform).anchoredPosition = Vector2.zero;
        }
        // Resetting here means a later entry into the scene, without a new value, opens the
        // default type.
        showRankingType         = RankingType.DAIMYO_RELATION;
        // Runs after both success and failure, clearing the initial loading flag that the base
        // class holds.
        isInitialLoading        = false;
    }

    /// <summary>
    /// Maps the current side and sort toggles to a WarRankingType and reloads from page 0 only when
    /// that value changes. A toggle state that matches none of the four pairs does nothing.
    /// </summary>
    IEnumerator WarSort()
    {
        // Waits one frame before reading the toggles, so it reads their state on the frame after
        // the event that started this coroutine.
        yield return null;

        if(warPointSort.isOn && daimyo1.isOn)
        {
            if(warRankingType != WarRankingType.TOTAL_POINT_LEFT)
            {
                warRankingType = WarRankingType.TOTAL_POINT_LEFT;
                StartCoroutine(Init(rankingType, 0, (int)WarRankingType.TOTAL_POINT_LEFT));
            }
        }
        else if(warPointSort.isOn && daimyo2.isOn)
        {
            if(warRankingType != WarRankingType.TOTAL_POINT_RIGHT)
            {
                warRankingType = WarRankingType.TOTAL_POINT_RIGHT;
                StartCoroutine(Init(rankingType, 0, (int)WarRankingType.TOTAL_POINT_RIGHT));
            }
        }
        else if(warDailySort.isOn && daimyo1.isOn)
        {
            if(warRankingType != WarRankingType.DAILY_RANKER_LEFT)
            {
                warRankingType = WarRankingType.DAILY_RANKER_LEFT;
                StartCoroutine(Init(rankingType, 0, (int)WarRankingType.DAILY_RANKER_LEFT));
            }
        }
        else if(warDailySort.isOn && daimyo2.isOn)
        {
            if(warRankingType != WarRankingType.DAILY_RANKER_RIGHT)
            {
                warRankingType = WarRankingType.DAILY_RANKER_RIGHT;
                StartCoroutine(Init(rankingType, 0, (int)WarRankingType.DAILY_RANKER_RIGHT));
            }
        }
    }

    /// <summary>
    /// Receives the button name and routes it. Paging and the ToPlayer button keep the current type
    /// and its remembered sort, the wrestle sort buttons reload only on change, and the war filter
    /// buttons defer to WarSort.
    /// </summary>
    public void OnPushButton(string name)
    {
        if(name == "Back")
        {
            // Each known scene has a matching controller reply; EventMain also serves as the
            // fallback.
            switch(backScene)
            {
                default:
                case CationGameController.GameScene.EventMain:
                    CationGameController.Instance.SceneReply_EventMain();
                    break;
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
                case CationGameController.GameScene.Profile:
                    CationGameController.Instance.SceneReply_Profile();
                    break;
                case CationGameController.GameScene.Menu:
                    CationGameController.Instance.SceneReply_GoMenu();
                    break;
            }
        }
        else if(name.Contains("RankingType"))
        {
            // Strips the prefix and parses the rest, so "RankingType3" gives type 3; a suffix that
            // is not a number makes int.Parse throw.
            RankingType type = (RankingType)int.Parse(name.Replace("RankingType", string.Empty));
            if(type == RankingType.WAR)
                StartCoroutine(Init(type, 0, (int)warRankingType));
            else if(type == RankingType.WRESTLE)
                StartCoroutine(Init(type, 0, (int)wrestleRankingType));
            else
                StartCoroutine(Init(type));
        }
        else if(name == "Left")
        {
            // The page is clamped at 1, so Left on page 1 reloads page 1; types other than WAR
            // pass the wrestle sort value.
            if(rankingType == RankingType.WAR)
                StartCoroutine(Init(rankingType, Mathf.Max(currPage - 1, 1), (int)warRankingType));
            else
                StartCoroutine(Init(rankingType, Mathf.Max(currPage - 1, 1), (int)wrestleRankingType));
        }
        else if(name == "Right")
        {
            // There is no upper clamp here, because rightBtn is disabled when currPage equals
            // maxPage.
            if(rankingType == RankingType.WAR)
                StartCoroutine(Init(rankingType, currPage + 1, (int)warRankingType));
            else
                StartCoroutine(Init(rankingType, currPage + 1, (int)wrestleRankingType));             
        }
        else if(name == "LeftMost")
        {
            // Jumps to page 1 with the sort kept for the current type.
            if(rankingType == RankingType.WAR)
                StartCoroutine(Init(rankingType,     1, (int)warRankingType));
            else
                StartCoroutine(Init(rankingType,     1, (int)wrestleRankingType));
        }
        else if(name == "ToPlayer")
        {
            // Page 0 loads the page the server chooses and then scrolls to the player's row if
            // that page contains it.
            if(rankingType == RankingType.WAR)
                StartCoroutine(Init(rankingType, 0, (int)warRankingType));
            else
                StartCoroutine(Init(rankingType, 0, (int)wrestleRankingType));
        }
        else if(name == "winRateSort")
        {
            // Clicking the sort that is already active sends no request.
            if(wrestleRankingType != WrestleRankingType.WIN_RATE)
            {
                wrestleRankingType = WrestleRankingType.WIN_RATE;
                StartCoroutine(Init(rankingType, 0, (int)wrestleRankingType));
            }
        }
        else if(name == "winCountSort")
        {
            if(wrestleRankingType != WrestleRankingType.TOTAL_WIN)
            {
                wrestleRankingType = WrestleRankingType.TOTAL_WIN;
                StartCoroutine(Init(rankingType, 0, (int)wrestleRankingType));
            }
        }
        else if(name == "pointSort")
        {
            if(wrestleRankingType != WrestleRankingType.TOTAL_POINT)
            {
                wrestleRankingType = WrestleRankingType.TOTAL_POINT;
                StartCoroutine(Init(rankingType, 0, (int)wrestleRankingType));
            }
        }
        else if(name == "WarPointSort" || name == "WarDailySort" || name == "Daimyo_1" || name == "Daimyo_2")
        {
            // All four war filter buttons go through WarSort, which combines the side toggle and
            // the sort toggle into one sort value.
            StartCoroutine(WarSort());
        }
        
    }
}
