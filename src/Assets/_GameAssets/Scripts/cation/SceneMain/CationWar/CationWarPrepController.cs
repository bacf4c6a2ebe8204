/*
 * Runs the war preparation scene: the player picks a deck and one of three opponents, starts a
 * battle on the server, watches a short result animation and then moves on to the next battle.
 * Init loads the scene either from data already in GameWorkData (a fresh lane join) or through
 * getWarPrepData, which refreshes the shared GameWorkData state and rebuilds the opponent buttons.
 * Button presses arrive in OnPushButton, which calls confirmStartWarBattle to send the battle
 * request, run battleAnim and store the replay and result data in static fields. nextBattle then
 * slides the battlefield and reloads prep data, and autoBattling repeats that cycle until auto
 * mode is turned off or riceballs run short. The inCoroutine and autoing flags keep button input
 * from overlapping a running request or loop.
 */
using System;
using System.Collections;
using UnityEngine;
using DG.Tweening;
using TMPro;

public class CationWarPrepController : SceneMainBase
{
    /// <summary>
    /// Set in OnAwake so other code can reach the live scene controller.
    /// </summary>
    public static CationWarPrepController Instance = null;

    /// <summary>
    /// When true, Init builds the screen from opponent data already held in GameWorkData and skips
    /// the prep-data request. joinLaneInit and confirmStartWarBattle both clear it.
    /// </summary>
    public static bool isFreshJoinLane;

    /// <summary>
    /// Toggled by the AutoButton. While it is true, a battle hides the replay and next buttons and
    /// autoBattling keeps looping.
    /// </summary>
    private bool isAuto;
    /// <summary>
    /// True while autoBattling runs. OnPushButton then ignores every button except AutoButton, Back
    /// and Help.
    /// </summary>
    private bool autoing;
    /// <summary>
    /// Set when riceballs are short, so autoBattling stops after the current step. It is cleared
    /// when the loop exits.
    /// </summary>
    private bool breakAuto;

    public TMP_Text headerText;

    public GameObject streakText;
    public TMP_Text streakValue;
    public TMP_Text streakValueChild;
    /// <summary>
    /// Seeded from the server's streak value in getWarPrepData and raised locally for each result
    /// of 1 in battleAnim.
    /// </summary>
    private int streakCount;

    public GameObject[] battleResult;
    public TMP_Text battlePoint;

    public WarOpponentButtonController masterWarOpponent;
    public Transform[] warOpponentButtonPos;
    private WarOpponentButtonController warOpponent1;
    private WarOpponentButtonController warOpponent2;
    private WarOpponentButtonController warOpponent3;

    public ZENNEDEXToggleGroup warOpponentToggleGroup;

    public CanvasAnime opponentButtonCanvas;

    /// <summary>
    /// Zero-based index into warOpponentList and the opponent buttons. The default of 1 selects the
    /// middle opponent.
    /// </summary>
    private int selectedOpponent = 1;

    /// <summary>
    /// Chooses the full-power cost and animation. Set from the server flag in getWarPrepData or
    /// from the pressed button in OnPushButton.
    /// </summary>
    private bool fullPower;
    public ZENNEDEXButton normalButton;
    public ZENNEDEXButton fullPowerButton;
    public ZENNEDEXButton startButton;

    public TMP_Text startButtonText;

    /// <summary>
    /// True while a network request or battle sequence is running. OnPushButton checks it to drop
    /// input other than AutoButton.
    /// </summary>
    private bool inCoroutine;
    public ShopFoodRecoverDialogController masterWarRiceballRecoverDialog;

    public ZENNEDEXToggle autoBattle;
    public static bool isAutoBattle;
    public TMP_Text warningText;

    public WarStatsController masterWarStats;
    public Transform warStatsPos;
    private WarStatsController warStats;

    /// <summary>
    /// Zero-based deck index. It is sent to the server and stored as a war deck id plus 1.
    /// </summary>
    private int deckId;
    public PrepDeckList playerDeck;
    public GameObject manageDeck;
    public CanvasAnime playerDeckCanvas;
    public PrepDeck warDeck;
    public CanvasAnime warDeckCanvas;

    public BattleBGIcon battlefieldOut;
    public BattleBGIcon battlefieldIn;
    public UnityEngine.UI.Image weather;

    /// <summary>
    /// Battlefield slide positions. The incoming field moves from bfInFrom to bfOrigin and the
    /// outgoing field from bfOrigin to bfOutTo, each over bfMoveTime while fading over bfFadeTime.
    /// </summary>
    private Vector3 bfOrigin = new Vector3(0f, -0.685f, 9f);
    private Vector3 bfInFrom = new Vector3(5.24f, 1.52f, 9f);
    private Vector3 bfOutTo = new Vector3(-5.24f, -2.85f, 9f);
    private float bfMoveTime = 0.5f;
    private float bfFadeTime = 0.25f;

    public DumController masterDum;
    public Transform fDumPos;
    public Transform eDumPos;
    private DumController fDum;
    private DumController eDum;

    public ZENNEDEXButton replayBattleButton;
    public ZENNEDEXButton nextButton;

    protected override void OnAwake()
    {
        base.OnAwake();
        Instance = this;

        // Marks war as the current event type before any later setup reads it.
        GameWorkData.Instance.chosenEventType = CationEventType.WAR;
    }

    protected override void OnStart()
    {
        base.OnStart();

        SoundManager.Instance.PlayBGM(BGM_PACK_ID.G_09);
    }

    //読み込み前
    protected override void GetReady()
    {
        // If the consecutive battles have already ended, the war result scene is requested. Init
        // still starts in every case.
        switch (GameWorkData.Instance.warPlayer.battleStatus)
        {
            case WarBattlePlayerStatus.NONE: break;
            case WarBattlePlayerStatus.CONSEC_BTL_ENDED:
                CationGameController.Instance.SceneReply_WarResult();
                break;
        }

        StartCoroutine(Init());
    }

    private IEnumerator Init()
    {
        headerText.text = string.Format(LocalizationManager.GetValue("MSG_WAR_LOCATION"), LocalizationManager.GetValue("MSG_MAP_POINT_" + GameWorkData.Instance.warInfo.mapPointId));
        playerDeck.Init(GameData.Instance.deckData);
        warStats = Instantiate(masterWarStats, warStatsPos);
        warStats.transform.localPosition = Vector3.zero;
        warStats.Init(GameWorkData.Instance.warPlayer, false);
        yield return null;
        // The saved deck index "mdid" is written when leaving for deck management or departing.
        // The page is restored one frame after playerDeck.Init.
        playerDeck.horizontalScrollSnap.ChangePage(PlayerPrefs.GetInt("mdid"));

        replayBattleButton.gameObject.SetActive(false);
        nextButton.gameObject.SetActive(false);

        // A fresh lane join reuses opponents already in GameWorkData. Otherwise getWarPrepData
        // fetches state and builds the opponent buttons.
        if (isFreshJoinLane)
        {
            joinLaneInit();
        }
        else
        {
            yield return StartCoroutine(getWarPrepData());
        }

        ConstWarFieldData temp = ConstData.Instance.warFieldData[2];
        int landType = ConstWarFieldDataArrayExtension.getBattleFieldFromMapPointAndLaneAndTerritory(ConstData.Instance.warFieldData, GameWorkData.Instance.warInfo.mapPointId, GameWorkData.Instance.warPlayer.lane, GameWorkData.Instance.warInfo.territoryFlag);
        // Maps the field type to a battlefield icon id, for example landType 3 gives nID 5. Both
        // renderers get the same id, so the slide in changeBattleFieldAnim shows matching art.
        battlefieldOut.nID = landType * 2 - 1;
        battlefieldIn.nID = battlefieldOut.nID;

        // Loading is not marked finished until both battlefield renderers have a sprite.
        yield return new WaitWhile(() => (battlefieldIn.rdr as SpriteRenderer).sprite == null);
        yield return new WaitWhile(() => (battlefieldOut.rdr as SpriteRenderer).sprite == null);
        weather.sprite = SpriteCorrecter.GetWeather(GameWorkData.Instance.warInfo.getWeather(GameWorkData.Instance.warPlayer.lane));

        isInitialLoading = false;
    }
    private void joinLaneInit()
    {
        // Cleared first, so a later reload of this scene takes the network path.
        isFreshJoinLane = false;

        streakText.SetActive(false);

        normalButton.gameObject.SetActive(true);
        startButton.gameObject.SetActive(false);

        playerDeckCanvas.FadeIn();

        // Each button object is named "opponent_N" with N its list index. OnPushButton parses that
        // name back into selectedOpponent. Only the middle toggle starts on, which matches
        // selectedOpponent = 1 below.
        warOpponent1 = Instantiate(masterWarOpponent, warOpponentButtonPos[0]);
        warOpponent1.transform.localPosition = Vector3.zero;
        warOpponent1.gameObject.name = "opponent_0";
        warOpponent1.button.messageReciever = gameObject;
        warOpponent1.toggle.Group = warOpponentToggleGroup;
        warOpponent1.toggle.isOn = false;
        warOpponent1.Init(GameWorkData.Instance.warOpponentList[0]);
        warOpponent2 = Instantiate(masterWarOpponent, warOpponentButtonPos[1]);
        warOpponent2.transform.localPosition = Vector3.zero;
        warOpponent2.gameObject.name = "opponent_1";
        warOpponent2.button.messageReciever = gameObject;
        warOpponent2.toggle.Group = warOpponentToggleGroup;
        warOpponent2.toggle.isOn = true;
        warOpponent2.Init(GameWorkData.Instance.warOpponentList[1]);
        warOpponent3 = Instantiate(masterWarOpponent, warOpponentButtonPos[2]);
        warOpponent3.transform.localPosition = Vector3.zero;
        warOpponent3.gameObject.name = "opponent_2";
        warOpponent3.button.messageReciever = gameObject;
        warOpponent3.toggle.Group = warOpponentToggleGroup;
        warOpponent3.toggle.isOn = false;
        warOpponent3.Init(GameWorkData.Instance.warOpponentList[2]);

        selectedOpponent = 1;
        UpdateOpponentDum(GameWorkData.Instance.warOpponentList[selectedOpponent].deck.getLeaderMilType(), GameWorkData.Instance.warOpponentList[selectedOpponent].deck.getLeaderJob());
    }
    private IEnumerator getWarPrepData()
    {
        inCoroutine = true;

        // No fade is shown, but a progress indicator is shown while the prep data is requested.
        var process = new AsyncProcess(new AsyncProcess_Network<NetworkSendData_GetWarPrepData, NetworkReceiveData_GetWarPrepData>(new NetworkSendData_GetWarPrepData()));
        process.m_isFade = false;
        process.m_isShowProgress = true;
        yield return process.WaitEnd();

        if (process.isSuccess == false)
        {
            // Loading is ended first, so the error dialog or scene change is not blocked by the
            // loading state.
            isInitialLoading = false;

            switch ((E_ERROR)process.m_nErrorCode)
            {
                // A war that is not in session returns to the war main scene after a notice. Any
                // other error goes to the title through the error handler.
                case E_ERROR.WAR_NOT_IN_SESSION: {
                    ZENNEDEXConfirm.Blocked confirm = new ZENNEDEXConfirm.Blocked();
                    yield return StartCoroutine(confirm.Confirm(LocalizationManager.instance.GetLocalizedValue("MSG_WAR_DIALOGBODY_CANNOT_PARTICIPATE"), LocalizationManager.instance.GetLocalizedValue("MSG_GENERAL_WAR")));
                    CationGameController.Instance.SceneReply_WarMain();
                }
                    break;
                default:
                    CationGameController.Instance.SceneReply_Error_GotoTitle(process.m_nErrorCode, true);
                    break;
            }
            inCoroutine = false;
            yield break;
        }

        var requestData = process.GetResult(0) as AsyncProcess_ResultData_Network<NetworkReceiveData_GetWarPrepData>;

        // Overwrites the shared player, war info, war deck and opponent data. Everything below
        // reads these fresh values.
        GameWorkData.Instance.warPlayer.RecieveData(requestData.recieveData.wpd);
        GameWorkData.Instance.warInfo.RecieveData(requestData.recieveData.wid);
        GameWorkData.Instance.warPlayerDeck.RecieveData(requestData.recieveData.wpdd);
        GameWorkData.Instance.warOpponentList.RecieveData(requestData.recieveData.wpod);

        // A positive wapn value shows a phase-change notice before the screen is updated.
        if (requestData.recieveData.wapn > 0)
        {
            ZENNEDEXConfirm.Blocked confirm = new ZENNEDEXConfirm.Blocked();
            yield return confirm.Confirm(LocalizationManager.instance.GetLocalizedValue("MSG_WAR_PHASE_CHANGE"), LocalizationManager.instance.GetLocalizedValue("MSG_GENERAL_WAR"));
        }

        fullPower = requestData.recieveData.fp > 0;
        // A streak of 0 or less hides the streak label. Otherwise both the label and streakCount
        // take the server value.
        if (requestData.recieveData.stk > 0)
        {
            streakText.SetActive(true);

            streakCount = requestData.recieveData.stk;
            streakValue.text = streakCount.ToString();
        }
        else
        {
            streakText.SetActive(false);
        }

        switch (GameWorkData.Instance.warPlayer.battleStatus)
        {
            // Before the run starts, the player chooses power and deck. During a run only the
            // start button shows, labelled by the stored fullPower flag, and the locked war deck
            // with its leader is shown instead.
            case WarBattlePlayerStatus.CONSEC_BTL_NOT_STARTED:
                normalButton.gameObject.SetActive(true);
                startButton.gameObject.SetActive(false);

                playerDeckCanvas.FadeIn();
                break;
            case WarBattlePlayerStatus.IN_CONSEC_BTL:
                normalButton.gameObject.SetActive(false);
                fullPowerButton.gameObject.SetActive(false);
                startButton.gameObject.SetActive(true);

                if (fullPower)
                {
                    startButtonText.text = LocalizationManager.instance.GetLocalizedValue("MSG_WAR_FULL_POWER");
                }
                else
                {
                    startButtonText.text = LocalizationManager.instance.GetLocalizedValue("MSG_GENERAL_DEPART");
                }

                warDeck.Init(GameWorkData.Instance.warPlayerDeck.cards, (int)GameWorkData.Instance.warPlayerDeck.ldr);
                warDeckCanvas.FadeIn();
                break;
        }

        // Buttons are created only on the first load. Later calls from nextBattle keep the
        // existing objects and only re-run Init with the new opponent data. Each toggle starts on
        // the current selectedOpponent.
        if (warOpponent1 == null)
        {
            warOpponent1 = Instantiate(masterWarOpponent, warOpponentButtonPos[0]);
            warOpponent1.transform.localPosition = Vector3.zero;
            warOpponent1.gameObject.name = "opponent_0";
            warOpponent1.button.messageReciever = gameObject;
            warOpponent1.toggle.Group = warOpponentToggleGroup;
            warOpponent1.toggle.isOn = selectedOpponent == 0;
        }
        warOpponent1.Init(GameWorkData.Instance.warOpponentList[0]);
        if (warOpponent2 == null)
        {
            warOpponent2 = Instantiate(masterWarOpponent, warOpponentButtonPos[1]);
            warOpponent2.transform.localPosition = Vector3.zero;
            warOpponent2.gameObject.name = "opponent_1";
            warOpponent2.button.messageReciever = gameObject;
            warOpponent2.toggle.Group = warOpponentToggleGroup;
            warOpponent2.toggle.isOn = selectedOpponent == 1;
        }
        warOpponent2.Init(GameWorkData.Instance.warOpponentList[1]);
        if (warOpponent3 == null)
        {
            warOpponent3 = Instantiate(masterWarOpponent, warOpponentButtonPos[2]);
            warOpponent3.transform.localPosition = Vector3.zero;
            warOpponent3.gameObject.name = "opponent_2";
            warOpponent3.button.messageReciever = gameObject;
            warOpponent3.toggle.Group = warOpponentToggleGroup;
            warOpponent3.toggle.isOn = selectedOpponent == 2;
        }
        warOpponent3.Init(GameWorkData.Instance.warOpponentList[2]);

        UpdateOpponentDum(GameWorkData.Instance.warOpponentList[selectedOpponent].deck.getLeaderMilType(), GameWorkData.Instance.warOpponentList[selectedOpponent].deck.getLeaderJob());

        // Fades the opponent buttons back in after changeOpponentStart faded them out during a
        // battle.
        yield return StartCoroutine(changeOpponentDone());

        inCoroutine = false;
    }

    private IEnumerator confirmStartWarBattle(bool fullPower = false)
    {
        // Riceballs are checked only before the run starts: full power needs 3, normal needs 1. If
        // there are too few, auto is stopped, a recovery dialog is offered, and the coroutine ends
        // without starting a battle, even after a purchase.
        if (GameWorkData.Instance.warPlayer.battleStatus == WarBattlePlayerStatus.CONSEC_BTL_NOT_STARTED)
        {
            while (GameWorkData.Instance.warPlayer.riceball < (fullPower ? 3 : 1))
            {
                breakAuto = true;

                //おにぎり不足
                ZENNEDEXYesNo.Blocked yesNo = new ZENNEDEXYesNo.Blocked();
                string messageTitle = LocalizationManager.instance.GetLocalizedValue("MSG_WAR_RICEBALL_RECOVER");
                string messageBody = LocalizationManager.instance.GetLocalizedValue("MSG_WAR_DIALOGBODY_RICEBALL_LACKING");
                yield return StartCoroutine(yesNo.YesNo(messageTitle, messageBody));
                if (yesNo.isYes)
                {
                    yield return new WaitForSeconds(0.5f);
                    ShopFoodRecoverDialogController shopFoodRecoverDialog = Instantiate(masterWarRiceballRecoverDialog);
                    shopFoodRecoverDialog.foodType = FoodType.RICEBALL;

                    // Waits until the recovery dialog object has been destroyed.
                    yield return new WaitWhile(() => shopFoodRecoverDialog != null);
                }
                inCoroutine = false;
                yield break;
            }
        }

        // From here until the end, input is blocked and the selection UI is hidden.
        inCoroutine = true;

        normalButton.gameObject.SetActive(false);
        fullPowerButton.gameObject.SetActive(false);
        startButton.gameObject.SetActive(false);

        isFreshJoinLane = false;

        playerDeckCanvas.FadeOut();
        warDeckCanvas.FadeOut();

        // Not awaited, so the opponent buttons fade out while the request runs.
        StartCoroutine(changeOpponentStart());

        // Sends the one-based deck id (deckId 0 is sent as 1), the power flag and the chosen
        // opponent's difficulty.
        var process = new AsyncProcess(new AsyncProcess_Network<NetworkSendData_GetWarBattleResult, NetworkRecieveData_GetWarBattleResult>(new NetworkSendData_GetWarBattleResult((byte)(deckId + 1), fullPower, GameWorkData.Instance.warOpponentList[selectedOpponent].difficulty)));
        process.m_isFade = false;
        process.m_isShowProgress = true;
        yield return process.WaitEnd();

        if (process.isSuccess == false)
        {
            switch ((E_ERROR)process.m_nErrorCode)
            {
                case E_ERROR.WAR_NOT_IN_SESSION: {
                        ZENNEDEXConfirm.Blocked confirm = new ZENNEDEXConfirm.Blocked();
                        yield return StartCoroutine(confirm.Confirm(LocalizationManager.instance.GetLocalizedValue("MSG_WAR_DIALOGBODY_CANNOT_PARTICIPATE"), LocalizationManager.instance.GetLocalizedValue("MSG_GENERAL_WRESTLE")));
                        CationGameController.Instance.SceneReply_WarMain();
                    }
                    break;
                default:
                    CationGameController.Instance.SceneReply_Error_GotoTitle(process.m_nErrorCode, true);
                    break;
            }
            inCoroutine = false;
            yield break;
        }

        var requestData = process.GetResult(0) as AsyncProcess_ResultData_Network<NetworkRecieveData_GetWarBattleResult>;

        // The result and replay scenes read these static fields later, so they are filled before
        // any scene change. dl is set to null, and slashes in the report date become dashes, for
        // example "a/b/c" becomes "a-b-c".
        GameData.Instance.RecieveData(requestData.recieveData.gd);

        // リプレイ用のデータ
        CationBattleResultController.deckId = deckId + 1;
        CationBattleReplayFactory.latestHeader = new CationBattleReplayFactory.Header();
        CationBattleReplayFactory.latestHeader.reportID = requestData.recieveData.rep.id;
        CationBattleReplayFactory.latestHeader.reportData.RecieveData(requestData.recieveData.rep);
        CationBattleReplayFactory.latestHeader.dateString = requestData.recieveData.rep.dt.Replace('/', '-');
        CationBattleReplayFactory.dl = null;

        CationBattleResultController.battleResult = requestData.recieveData.res;
        CationBattleResultController.opponentName = GameWorkData.Instance.warOpponentList[selectedOpponent].name;

        battlePoint.text = string.Format(LocalizationManager.instance.GetLocalizedValue("MSG_WAR_POINTS_EARNED"), requestData.recieveData.bp.ToString());

        // The player and deck are refreshed before Rank is read, so Rank holds the value after
        // this battle.
        GameWorkData.Instance.warPlayer.RecieveData(requestData.recieveData.wpd);
        GameWorkData.Instance.warPlayerDeck.RecieveData(requestData.recieveData.wpdd);

        CationBattleResultController.Rank = GameWorkData.Instance.warPlayer.rank;
        CationBattleResultController.eventType = CationEventType.WAR;

        yield return battleAnim(requestData.recieveData.res);

        // Holds on the result for 1.5 seconds before offering replay and next. In auto mode those
        // buttons stay hidden and autoBattling moves on.
        yield return new WaitForSeconds(1.5f);

        replayBattleButton.gameObject.SetActive(!isAuto);
        nextButton.gameObject.SetActive(!isAuto);

        inCoroutine = false;
    }

    void OnApplicationPause(bool pauseStatus)
    {
        // On returning from the background during a war, the prep scene is reloaded unless a
        // battle replay is open.
        if (!pauseStatus && GameWorkData.Instance.isWar && CationBattleReplayController.Instance == null)
        {
            CationGameController.Instance.ChangeScene(CationGameController.GameScene.WarPrep, true);
        }
    }

    private IEnumerator OnPushButton(string name)
    {
        // AutoButton is handled before the inCoroutine check, so auto can be switched off
        // mid-battle. autoBattling then stops at its next check. Turning auto on needs a
        // confirmation first.
        if (name == "AutoButton")
        {
            if (!isAuto)
            {
                ZENNEDEXConfirm.Blocked confirm = new ZENNEDEXConfirm.Blocked();
                yield return confirm.Confirm(LocalizationManager.instance.GetLocalizedValue("MSG_WAR_DIALOGBODY_AUTO"), LocalizationManager.instance.GetLocalizedValue("MSG_GENERAL_AUTO_PROGRESS"));
                isAuto = true;
            }
            else
            {
                isAuto = false;
            }
        }
        // While a request or animation runs, every other button is ignored.
        if (inCoroutine)
        {
            yield break;
        }

        if (name == "Back")
        {
            CationGameController.Instance.SceneReply_WarMain();
        }
        else if (name == "Help")
        {
            WebViewWindow.Open(LocalizationManager.GetValue("MSG_GENERAL_HOW_TO_PLAY"), WebAddress.getHelpUrl(WebAddress.HelpPages.War));
        }
        // During auto battling only Back and Help, handled above, still respond.
        if (autoing)
        {
            yield break;
        }

        if (name == "ManageDeck")
        {
            // Stores the previous-scene marker and the current deck index, so returning from deck
            // management can restore the page.
            PlayerPrefs.SetInt("ps", 46);

            GameWorkData.Instance.prevScene = CationGameController.GameScene.WarPrep;
            PlayerPrefs.SetInt("mdid", deckId);
            CationGameController.Instance.SceneReply_ManageDeck();
        }
        else if (name.Contains("opponent_"))
        {
            // For example "opponent_2" parses to 2. The opponent model is rebuilt only when the
            // selection actually changes.
            int i = int.Parse(name.Replace("opponent_", ""));
            if (selectedOpponent != i)
            {
                UpdateOpponentDum(GameWorkData.Instance.warOpponentList[i].deck.getLeaderMilType(), GameWorkData.Instance.warOpponentList[i].deck.getLeaderJob());
                selectedOpponent = i;
            }
        }
        else if (name == "StartButton")
        {
            if (isAuto)
            {
                yield return StartCoroutine(autoBattling());
            }
            else
            {
                // The start button is shown only during a run, where fullPower comes from the
                // server flag.
                yield return StartCoroutine(confirmStartWarBattle(fullPower));
            }
        }
        else if (name == "NormalPower" || name == "FullPower")
        {
            ZENNEDEXYesNo.Blocked yesno = new ZENNEDEXYesNo.Blocked();
            yield return yesno.YesNo(ZENNEDEXRoot.YesNo(LocalizationManager.instance.GetLocalizedValue("MSG_GENERAL_DEPART"), LocalizationManager.instance.GetLocalizedValue("MSG_WAR_DIALOGBODY_DEPART")));
            if (yesno.isYes)
            {
                PlayerPrefs.SetInt("mdid", deckId);
                // Records the chosen deck (deckId 0 is stored as 1) and sets the power mode from
                // the pressed button before starting.
                GameData.Instance.playerRequestData.warDeckId = (byte)(deckId + 1);

                fullPower = name == "FullPower";
                if (isAuto)
                {
                    yield return StartCoroutine(autoBattling());
                }
                else
                {
                    yield return StartCoroutine(confirmStartWarBattle(fullPower));
                }
            }
        }
        else if (name == "ReplayBattle")
        {
            // Plays the replay built from CationBattleReplayFactory.latestHeader, then restores
            // this scene's BGM.
            yield return StartCoroutine(CationGameController.Instance.SceneLoad_BattleReplay("WarPrep"));
            SoundManager.Instance.PlayBGM(BGM_PACK_ID.G_09);
        }
        else if (name == "NextBattle")
        {
            yield return StartCoroutine(nextBattle());
        }
    }

    private IEnumerator nextBattle()
    {
        replayBattleButton.gameObject.SetActive(false);
        nextButton.gameObject.SetActive(false);
        // During a run, the result markers are cleared, the battlefield slides and fresh opponents
        // are loaded. When the run has ended, the result scene is opened. Other states do nothing.
        switch (GameWorkData.Instance.warPlayer.battleStatus)
        {
            case WarBattlePlayerStatus.IN_CONSEC_BTL: {
                    foreach (GameObject battleRes in battleResult)
                    {
                        battleRes.SetActive(false);
                    }

                    battlePoint.text = "";

                    yield return StartCoroutine(changeBattleFieldAnim());

                    yield return StartCoroutine(getWarPrepData());
                }
                break;
            case WarBattlePlayerStatus.CONSEC_BTL_ENDED:
                CationGameController.Instance.SceneReply_WarResult();
                break;
            default:
                break;
        }
    }

    private IEnumerator autoBattling()
    {
        // Opponent and start buttons are locked for the loop and unlocked after it, whichever way
        // it exits.
        warOpponent1.button.disable = true;
        warOpponent2.button.disable = true;
        warOpponent3.button.disable = true;

        startButton.disable = true;

        autoing = true;
        // Each pass runs one battle, advances to the next one and waits 1 second. The flags are
        // checked after every step, so turning off auto or running short of riceballs ends the
        // loop at the next check.
        while (isAuto)
        {
            yield return StartCoroutine(confirmStartWarBattle(fullPower));
            if (!isAuto || breakAuto)
            {
                break;
            }
            yield return StartCoroutine(nextBattle());
            if (!isAuto || breakAuto)
            {
                break;
            }
            yield return new WaitForSeconds(1f);
        }
        autoing = false;
        // breakAuto is reset, so a later auto run is not stopped straight away.
        breakAuto = false;

        warOpponent1.button.disable = false;
        warOpponent2.button.disable = false;
        warOpponent3.button.disable = false;

        startButton.disable = false;
    }

    private void UpdatePlayerDum()
    {
        if (fDum != null)
        {
            Destroy(fDum.gameObject);
        }
        fDum = Instantiate(masterDum, fDumPos);
        fDum.transform.localPosition = Vector3.zero;

        // ldr is a one-based leader slot, so ldr - 1 is the slot index. For example ldr 3 reads
        // slot 2. The leader card's military type and job set the player model's appearance.
        fDum.init((DumController.Military)CardDataArrayExtension.GetCardFromUniqueID(GameData.Instance.cardData, GameData.Instance.deckData[deckId].GetCardUniqueID(GameData.Instance.deckData[deckId].ldr - 1)).nMilType,
            true, 1, true, CardDataArrayExtension.GetCardFromUniqueID(GameData.Instance.cardData, GameData.Instance.deckData[deckId].GetCardUniqueID(GameData.Instance.deckData[deckId].ldr - 1)).nJob);
    }

    private void UpdateOpponentDum(byte milType, byte job)
    {
        // The previous opponent model is destroyed before the new one is created, so only one
        // exists at a time.
        if (eDum != null)
        {
            Destroy(eDum.gameObject);
        }
        eDum = Instantiate(masterDum, eDumPos);
        eDum.transform.localPosition = Vector3.zero;
        eDum.init((DumController.Military)milType, false, 1, true, job);
        eDum.moveInWar();
    }

    public void OnChangeDeck(int did)
    {
        deckId = did;

        int count = 0;
        bool flag = true;
        // Checks the five slots. count tracks the filled slots and flag goes false if the leader
        // slot is empty. For example, cards in slots 1 and 3 with ldr 2 give count 2 but flag
        // false, so both depart buttons are disabled.
        for (int i = 1; i <= 5; i++)
        {
            if (i == GameData.Instance.deckData[deckId].ldr &&
                GameData.Instance.deckData[deckId].GetCardUniqueID(i - 1) <= 0)
            {
                flag = false;
            }
            if (GameData.Instance.deckData[deckId].GetCardUniqueID(i - 1) > 0)
            {
                count++;
            }
        }
        normalButton.disable = count < 2 || !flag;
        fullPowerButton.disable = count < 2 || !flag;

        playerDeck.OnChangeDeck(did);

        UpdatePlayerDum();
    }

    private IEnumerator battleAnim(int result)
    {
        // Waits 0.5 seconds first. Result values other than 1, 2 and 3 end after this delay.
        yield return new WaitForSeconds(0.5f);

        switch (result)
        {
            case 1:
                // In full power mode a charge effect plays before the attack.
                if (fullPower)
                {
                    yield return StartCoroutine(fDum.animateAction(AnimeController.AnimeEnum.STD, AnimeController.DirecEnum.NOCHANGE, DumController._Effect.SKILL_CHARGE));
                }
                // The attacker's animation is started without waiting, so it runs alongside the
                // awaited damage animation of the other side.
                StartCoroutine(fDum.animateAction(AnimeController.AnimeEnum.ATK, AnimeController.DirecEnum.NOCHANGE, DumController._Effect.ATTACK));
                yield return StartCoroutine(eDum.animateAction(AnimeController.AnimeEnum.DMG, AnimeController.DirecEnum.NOCHANGE, DumController._Effect.DAMAGE));
                yield return StartCoroutine(eDum.animateAction(AnimeController.AnimeEnum.OUT, AnimeController.DirecEnum.NOCHANGE, DumController._Effect.LAST));
                eDum.outing = true;
                eDum.moveOutShrine();
                SoundManager.Instance.PlaySE(SE_ID.Shrine_Win);
                battleResult[0].SetActive(true);
                streakCount++;
                streakText.SetActive(true);
                streakValue.text = streakCount.ToString();
                streakValueChild.text = streakCount.ToString();
                // Uses DontRequireReceiver, so no error occurs if nothing handles restartAnime.
                streakValueChild.SendMessage("restartAnime", SendMessageOptions.DontRequireReceiver);
                break;
            case 2:
                StartCoroutine(eDum.animateAction(AnimeController.AnimeEnum.ATK, AnimeController.DirecEnum.NOCHANGE, DumController._Effect.ATTACK));
                yield return StartCoroutine(fDum.animateAction(AnimeController.AnimeEnum.DMG, AnimeController.DirecEnum.NOCHANGE, DumController._Effect.DAMAGE));
                yield return StartCoroutine(fDum.animateAction(AnimeController.AnimeEnum.OUT, AnimeController.DirecEnum.NOCHANGE, DumController._Effect.LAST));
                fDum.outing = true;
                fDum.moveOutShrine();
                SoundManager.Instance.PlaySE(SE_ID.N_116);
                battleResult[1].SetActive(true);
                break;
            // Both sides attack and take damage in turn, and neither model leaves.
            case 3:
                StartCoroutine(fDum.animateAction(AnimeController.AnimeEnum.ATK, AnimeController.DirecEnum.NOCHANGE, DumController._Effect.ATTACK));
                yield return StartCoroutine(eDum.animateAction(AnimeController.AnimeEnum.DMG, AnimeController.DirecEnum.NOCHANGE, DumController._Effect.DAMAGE));
                StartCoroutine(eDum.animateAction(AnimeController.AnimeEnum.ATK, AnimeController.DirecEnum.NOCHANGE, DumController._Effect.ATTACK));
                yield return StartCoroutine(fDum.animateAction(AnimeController.AnimeEnum.DMG, AnimeController.DirecEnum.NOCHANGE, DumController._Effect.DAMAGE));
                SoundManager.Instance.PlaySE(SE_ID.Shrine_StartBattle);
                battleResult[2].SetActive(true);
                break;
        }
    }

    private IEnumerator changeBattleFieldAnim()
    {
        // The opponent model leaves at once, and the player model walks while the fields slide.
        eDum.outing = true;
        eDum.moveOutQuick();

        fDum.ChangeDumAnimation(AnimeController.AnimeEnum.WLK);

        // in
        (battlefieldIn.rdr as SpriteRenderer).DOFade(1f, bfFadeTime).SetEase(Ease.Linear);
        battlefieldIn.transform.DOLocalMove(bfOrigin, bfMoveTime).SetEase(Ease.Linear).ChangeStartValue(bfInFrom);

        // out
        (battlefieldOut.rdr as SpriteRenderer).DOFade(0f, bfFadeTime).SetEase(Ease.Linear);
        // Only the outgoing tween is awaited. Both use bfMoveTime, so they end together. On
        // completion the outgoing field is parked at bfInFrom, ready to slide in next time.
        yield return battlefieldOut.transform.DOLocalMove(bfOutTo, bfMoveTime).SetEase(Ease.Linear).OnComplete(() => { battlefieldOut.transform.localPosition = bfInFrom; }).WaitForCompletion();

        fDum.ChangeDumAnimation(AnimeController.AnimeEnum.STD);

        // The two references are swapped, so the field now on screen becomes battlefieldOut for
        // the next slide.
        BattleBGIcon temp = battlefieldOut;
        battlefieldOut = battlefieldIn;
        battlefieldIn = temp;
    }

    //対戦相手変更
    private IEnumerator changeOpponentStart()
    {
        // Started without waiting from confirmStartWarBattle, so the fade runs during the battle
        // request.
        yield return opponentButtonCanvas.FadeOutRoutine();
    }
    private IEnumerator changeOpponentDone()
    {
        yield return opponentButtonCanvas.FadeInRoutine();
    }
}
