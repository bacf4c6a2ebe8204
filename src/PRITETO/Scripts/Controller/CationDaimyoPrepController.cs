/*
 * Runs the pre-battle preparation screen for three modes: mock battles, wrestle battles, and
 * ordinary request battles against a fixed NPC deck. GetReady reads the mode from GameWorkData and
 * starts the mock or wrestle setup download. OnStart then fills both deck lists and the field,
 * weather and header, and AfterStart restores or locks the deck page. Each mode's confirm
 * coroutine checks resources and asks the server for a finished battle. It then copies the result
 * into static fields of the result and replay controllers, plays the replay and switches scene.
 * The inCoroutine flag keeps button coroutines from overlapping.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine.UI;

public class CationDaimyoPrepController : SceneMainBase
{
    /// <summary>
    /// Hides the base class's Instance with a typed reference. OnAwake sets it, so it always points
    /// at the most recently awoken controller of this type.
    /// </summary>
    public static new CationDaimyoPrepController Instance;

    public BattleResult masterBattleResult;    // バトル結果

    public TMP_Text headerText;    // ヘッダーテキスト
    public Image battleField;    // 戦場
    public Image weather;    // 天気
    public KTUIButton startButton;    // スタートボタン
    public KTUIButton miniStartButton;
    public KTUIButton wrestleStartButton;
    public KTUIButton wrestlePowerUpStartButton;
    public GameObject powerUpDoubleCost;
    public GameObject powerUpTripleCost;
    public KTUIButton toManageDeck;    // 編成ボタン
    public KTUIButton prevDeck;    // 左スワイプボタン
    public KTUIButton nextDeck;   // 右スワイプボタン

    public BattleBGIcon bgIcon;
    public ShopFoodRecoverDialogController masterShopFoodRecoverDialog;
    public ShopFoodRecoverDialogController masterWrestleStewRecoverDialog;
    public ShrineRequestDetailController masterRequestDetail;
    public KTUIButton detail;  // リクエスト詳細
    public TalkController masterTalk;
    /// <summary>
    /// Created from masterTalk only when confirmStartEvent has pre-battle dialogue to show; its
    /// isEnd flag is polled to know when to continue.
    /// </summary>
    TalkController talk;

    [SerializeField]
    PrepDeckList playerDeck;
    [SerializeField]
    PrepDeckList opponentDeck;
    /// <summary>
    /// A zero-based index into GameData.Instance.deckData that OnChangeDeck keeps current. Server
    /// requests and result controllers receive deckId + 1, and it is saved under "mdid" so that
    /// AfterStart can reopen the same page.
    /// </summary>
    int deckId;     // 編成者ID


    /// <summary>
    /// Filled only in request mode by OnStart; in mock and wrestle mode it stays unset. That is why
    /// AfterStart checks the mode before reading it and the Detail button is hidden outside request
    /// mode.
    /// </summary>
    ConstRequestDetailData requestDetailData;
    ConstMapPointData mapPointData;
    ConstNpcDeckData npcDeckData;

    public MockStatsController masterMockStats;
    public Transform pMockStatsPos;
    public Transform eMockStatsPos;

    /// <summary>
    /// Set only in GetReady from GameWorkData; the if/else chain there sets at most one of isMock
    /// and isWrestle.
    /// </summary>
    bool isMock;
    string opponentName;
    /// <summary>
    /// After GetMockSetup this holds the player's own mock data, because the opponent's data loaded
    /// first is overwritten by mpd. confirmStartMockBattle reads the pre-battle rating from it
    /// before replacing it with the post-battle data.
    /// </summary>
    MockPlayerData mockPlayer;

    bool isWrestle;
    WrestlePlayerData oppWrestlePlayer;
    WrestleDeckData oppWrestleDeck;

    public GameObject wrestleUI;
    public GameObject wrestleUI2;
    public GameObject masterFeverBar;
    public Transform feverContent;
    public TMP_Text feverGaugeValue;
    public TMP_Text remainFeverValue;
    public GameObject masterFullFeverGauge;
    /// <summary>
    /// The spawned full-gauge effect, or null while none is shown; UpdateFeverStatus creates it at
    /// most once and destroys it when the gauge drops below full.
    /// </summary>
    GameObject fullFeverGauge;
    public Transform fullFeverGaugePos;
    public KTUIButton billingFever;
    public KTUIButton feverBase;
    public GameObject feverMask;
    /// <summary>
    /// Fever bar objects shown so far. UpdateFeverStatus only appends to this list, so its Count is
    /// the number already on screen and only missing bars are created.
    /// </summary>
    List<GameObject> feverBars = new List<GameObject>();

    /// <summary>
    /// Guard for OnPushButton: true while a button coroutine runs, so further presses are dropped
    /// until it finishes.
    /// </summary>
    bool inCoroutine = false;

    #region 初期化

    protected override void OnAwake()
    {
        base.OnAwake ();

        Instance = this;
    }

    /// <summary>
    /// Reads isMock and isWrestle, which only GetReady sets, so the mode chosen here depends on
    /// GetReady having run first. In mock and wrestle mode only the player deck is filled here; the
    /// opponent deck, field and weather come later from the setup coroutines.
    /// </summary>
    protected override void OnStart()
    {
        base.OnStart();

        SoundManager.Instance.PlayBGM(BGM_PACK_ID.G_09);

        this.wrestleUI.SetActive(this.isWrestle);
        this.wrestleUI2.SetActive(this.isWrestle);
        // The request detail button only makes sense in request mode, where requestDetailData
        // exists.
        this.detail.gameObject.SetActive(!this.isMock && !this.isWrestle);

        if (isMock)
        {
            playerDeck.Init(GameData.Instance.deckData);
        }
        else if (isWrestle)
        {
            playerDeck.Init(GameData.Instance.deckData);
        }
        else
        {
            requestDetailData = ConstData.Instance.requestDetailData[GameWorkData.Instance.chosenRequestDetailId];
            mapPointData = ConstData.Instance.mapPointData[requestDetailData.map_point_id];
            npcDeckData = ConstData.Instance.npcDeckData[requestDetailData.npc_id];
            // Maps a one-based battlefield number to an odd icon id, 2b - 1: battlefield 1 gives
            // 1, 2 gives 3, 3 gives 5. The same formula is used for the server's bf value in both
            // setup coroutines.
            bgIcon.nID = (mapPointData.battlefield * 2 - 2) + 1;
            weather.sprite = SpriteCorrecter.GetWeather(npcDeckData.weather);

            headerText.text = LocalizationManager.instance.GetLocalizedValue ("MSG_MAP_POINT_" + requestDetailData.map_point_id.ToString ());

            // A positive ally_npc_id makes the player fight with that NPC's deck; AfterStart then
            // locks deck switching and deck management.
            if (requestDetailData.ally_npc_id > 0)
            {
                // リクエストに連携相手が入ってたら、強制連携モードで
                playerDeck.Init(ConstData.Instance.npcDeckData[requestDetailData.ally_npc_id], true);
            }
            else
            {
                playerDeck.Init(GameData.Instance.deckData);
            }

            opponentDeck.Init(npcDeckData, false);
        }

        // The deck page setup is deferred to AfterStart, which waits one frame first.
        StartCoroutine(AfterStart());
    }

    /// <summary>
    /// Picks the mode. Mock swaps startButton for miniStartButton, so later code that enables or
    /// disables startButton acts on the mini button in mock mode. Mock and wrestle clear
    /// isInitialLoading when their download finishes; request mode has nothing to download and
    /// clears it here.
    /// </summary>
    protected override void GetReady()
    {
        if (GameWorkData.Instance.isMock)
        {
            isMock = GameWorkData.Instance.isMock;

            miniStartButton.gameObject.SetActive(true);
            startButton = miniStartButton;
            StartCoroutine(this.GetMockSetup());
        }
        else if (GameWorkData.Instance.isWrestle)
        {
            isWrestle = GameWorkData.Instance.isWrestle;
            this.wrestleUI.SetActive(true);
            this.wrestleUI2.SetActive(true);
            this.StartCoroutine(this.GetWrestleSetupData());
        }
        else
        {
            startButton.gameObject.SetActive(true);
            isInitialLoading = false;
        }
    }

    /// <summary>
    /// When the app resumes in wrestle mode and no battle replay is open, the scene is reloaded,
    /// which refetches the wrestle setup.
    /// </summary>
    void OnApplicationPause(bool pauseStatus)
    {
        if (!pauseStatus && GameWorkData.Instance.isWrestle && CationBattleReplayController.Instance == null)
        {
            CationGameController.Instance.ChangeScene(CationGameController.GameScene.DaimyoPrep, true);
        }
    }

    /// <summary>
    /// Downloads the mock opponent and the player's mock stats. It clears isInitialLoading at the
    /// end whether the request succeeded or not; on failure the scene is sent to the title with the
    /// error code.
    /// </summary>
    IEnumerator GetMockSetup()
    {
        AsyncProcess async = new AsyncProcess(new AsyncProcess_Network<NetworkSendData_GetMockSetupData, NetworkReceiveData_GetMockSetupData>(new NetworkSendData_GetMockSetupData()));
        async.m_isFade = true;
        async.m_isShowProgress = true;
        yield return async.WaitEnd();

        if (async.isSuccess)
        {
            // エラーなし
            AsyncProcess_ResultData_Network<NetworkReceiveData_GetMockSetupData> result = async.GetResult(0) as AsyncProcess_ResultData_Network<NetworkReceiveData_GetMockSetupData>;

            this.mockPlayer = new MockPlayerData();

            // A positive npcid means the opponent is an NPC and uses constant deck data with no
            // stats panel. Otherwise the opponent is another player whose stats fill the enemy
            // panel.
            if (result.recieveData.npcid > 0)
            {
                this.npcDeckData = ConstData.Instance.npcDeckData[result.recieveData.npcid];
            }
            else
            {
                this.mockPlayer.RecieveData(result.recieveData.empd);
                var mockStatsController = Instantiate(this.masterMockStats, this.eMockStatsPos);
                mockStatsController.transform.localPosition = Vector3.zero;
                mockStatsController.Init(this.mockPlayer);
            }

            // mockPlayer is reused here for the player's own data, so from now on it describes the
            // player, not the opponent.
            this.mockPlayer.RecieveData(result.recieveData.mpd);
            var mock = Instantiate(this.masterMockStats, this.pMockStatsPos);
            mock.transform.localPosition = Vector3.zero;
            mock.Init(this.mockPlayer);

            this.bgIcon.nID = (result.recieveData.bf * 2 - 2) + 1;
            this.weather.sprite = SpriteCorrecter.GetWeather(result.recieveData.wt);
            this.headerText.text = LocalizationManager.instance.GetLocalizedValue("MSG_GENERAL_MOCKBATTLE");

            this.opponentDeck.Init(result.recieveData);

            // The opponent name shown later on the result screen is either the localized NPC type
            // or the other player's name.
            if (result.recieveData.npcid > 0)
            {
                var npcDeck = ConstData.Instance.npcDeckData[result.recieveData.npcid];
                this.opponentName = LocalizationManager.instance.GetLocalizedValue("MSG_GENERAL_ENEMY_TYPE_" + npcDeck.type);
            }
            else
            {
                this.opponentName = result.recieveData.empd.name;
            }
        }
        else
        {
            CationGameController.Instance.SceneReply_Error_GotoTitle(async.m_nErrorCode, true);
        }

        this.isInitialLoading = false;
    }

    /// <summary>
    /// Downloads wrestle player, event info and opponent data. If the phase changed during the
    /// request or the event is no longer in session, it returns to the wrestle main scene at once.
    /// Those early exits skip the later isInitialLoading reset because the scene is being left.
    /// </summary>
    IEnumerator GetWrestleSetupData()
    {
        AsyncProcess async = new AsyncProcess(new AsyncProcess_Network<NetworkSendData_GetWrestleSetupData, NetworkReceiveData_GetWrestleSetupData>(new NetworkSendData_GetWrestleSetupData()));
        async.m_isFade = true;
        async.m_isShowProgress = true;
        yield return async.WaitEnd();

        if (async.isSuccess)
        {
            // エラーなし
            WrestlePhase prevPhase = GameWorkData.Instance.wrestleInfo.phase;
            AsyncProcess_ResultData_Network<NetworkReceiveData_GetWrestleSetupData> result = async.GetResult(0) as AsyncProcess_ResultData_Network<NetworkReceiveData_GetWrestleSetupData>;
            GameWorkData.Instance.wrestlePlayer.RecieveData(result.recieveData.wrpd);
            GameWorkData.Instance.wrestleInfo.RecieveData(result.recieveData.wrid);
            // prevPhase was read before the server data was applied, so any difference means the
            // event moved between preparation and battle.
            if (prevPhase != GameWorkData.Instance.wrestleInfo.phase)
            {
                // 準備とバトル中の遷移
                CationGameController.Instance.SceneReply_WrestleMain();
                yield break;
            }

            if (GameWorkData.Instance.wrestleInfo.status != WrestleStatus.IN_SESSION)
            {
                CationGameController.Instance.SceneReply_WrestleMain();
                yield break;
            }

            this.oppWrestleDeck = new WrestleDeckData();
            this.oppWrestleDeck.RecieveData(result.recieveData.e_wrdd);

            this.bgIcon.nID = (result.recieveData.bf * 2 - 2) + 1;
            this.weather.sprite = SpriteCorrecter.GetWeather(result.recieveData.wt);
            this.headerText.text = LocalizationManager.instance.GetLocalizedValue("MSG_GENERAL_WRESTLE");

            // With an NPC opponent the deck list is labelled with the localized enemy type;
            // otherwise the opponent's wrestle player data is decoded for its name.
            if (result.recieveData.npcid > 0)
            {
                this.opponentDeck.Init(LocalizationManager.instance.GetLocalizedValue("MSG_GENERAL_ENEMY_TYPE_" + ConstData.Instance.npcDeckData[result.recieveData.npcid].type), this.oppWrestleDeck);
                var npcDeck = ConstData.Instance.npcDeckData[result.recieveData.npcid];
                this.opponentName = LocalizationManager.instance.GetLocalizedValue("MSG_GENERAL_ENEMY_TYPE_" + npcDeck.type);
            }
            else
            {
                this.oppWrestlePlayer = new WrestlePlayerData();
                this.oppWrestlePlayer.RecieveData(result.recieveData.e_wrpd);
                this.opponentDeck.Init(this.oppWrestlePlayer.name, this.oppWrestleDeck);
                this.opponentName = this.oppWrestlePlayer.name;
            }

            // Runs only after the wrestle player data is current, since all fever UI is derived
            // from it.
            this.UpdateFeverStatus();
        }
        else
        {
            CationGameController.Instance.SceneReply_Error_GotoTitle(async.m_nErrorCode, true);
        }

        this.isInitialLoading = false;
    }

    /// <summary>
    /// Asks the server to start fever mode and refreshes the fever UI from the returned player
    /// data. WRESTLE_UPDATING means the event is moving to its next phase, so the player sees a
    /// notice and returns to the wrestle main scene. Any other error goes to the title.
    /// </summary>
    IEnumerator startFever()
    {
        AsyncProcess async = new AsyncProcess(new AsyncProcess_Network<NetworkSendData_StartWrestleFever, NetworkReceiveData_StartWrestleFever>(new NetworkSendData_StartWrestleFever()));
        async.m_isFade = true;
        async.m_isShowProgress = true;
        yield return async.WaitEnd();

        if (async.isSuccess)
        {
            // エラーなし
            AsyncProcess_ResultData_Network<NetworkReceiveData_StartWrestleFever> result = async.GetResult(0) as AsyncProcess_ResultData_Network<NetworkReceiveData_StartWrestleFever>;
            GameWorkData.Instance.wrestlePlayer.RecieveData(result.recieveData.wrpd);
            this.UpdateFeverStatus();
        }
        else
        {
            E_ERROR error = (E_ERROR)async.m_nErrorCode;

            if (error == E_ERROR.WRESTLE_UPDATING)
            {
                // 次フェーズに更新中
                KTUIConfirm.Blocked confirm = new KTUIConfirm.Blocked();
                yield return StartCoroutine(confirm.Confirm(LocalizationManager.instance.GetLocalizedValue("MSG_WRESTLE_DIALOGBODY_CANNOT_PARTICIPATE"), LocalizationManager.instance.GetLocalizedValue("MSG_GENERAL_WRESTLE")));
                CationGameController.Instance.SceneReply_WrestleMain();
            }
            else
            {
                CationGameController.Instance.SceneReply_Error_GotoTitle(async.m_nErrorCode, true);
            }
        }
    }

    /// <summary>
    /// Rebuilds the wrestle buttons and fever gauge from GameWorkData.Instance.wrestlePlayer. It is
    /// safe to call repeatedly because bars and the full gauge are only created when missing.
    /// Outside wrestle mode it does nothing.
    /// </summary>
    public void UpdateFeverStatus()
    {
        if (!this.isWrestle)
        {
            return;
        }

        // Players of grade 13 or lower get the normal and power-up start buttons; higher grades
        // only get the mini start button.
        if (GameWorkData.Instance.wrestlePlayer.grade <= 13)
        {
            this.wrestleStartButton.gameObject.SetActive(true);
            this.wrestlePowerUpStartButton.gameObject.SetActive(true);
            // The cost marker matches confirmStartWrestleBattle, where a power-up battle needs 2
            // stew during fever and 3 otherwise.
            this.powerUpDoubleCost.SetActive(GameWorkData.Instance.wrestlePlayer.fever);
            this.powerUpTripleCost.SetActive(!GameWorkData.Instance.wrestlePlayer.fever);
            this.miniStartButton.gameObject.SetActive(false);
        }
        else
        {
            this.wrestleStartButton.gameObject.SetActive(false);
            this.wrestlePowerUpStartButton.gameObject.SetActive(false);
            this.miniStartButton.gameObject.SetActive(true);
        }

        this.remainFeverValue.text = string.Format(LocalizationManager.instance.GetLocalizedValue("MSG_WRESTLE_FEVER_COUNTDOWN"), GameWorkData.Instance.wrestlePlayer.feverRemain);
        this.feverMask.SetActive(GameWorkData.Instance.wrestlePlayer.fever);

        // Three states: fever active (gauge full, both fever buttons disabled), fever still
        // available (gauge counts toward 20), and no fever remaining ("--/--", both disabled).
        if (GameWorkData.Instance.wrestlePlayer.fever)
        {
            this.billingFever.disable = true;
            this.feverBase.disable = true;
            this.feverGaugeValue.text = string.Empty;
            // During fever the gauge is always drawn full, so bars are added from the current
            // count up to 20.
            for (int index = this.feverBars.Count; index < 20; index++)
            {
                if (index >= 20)
                {
                    break;
                }

                this.feverBars.Add(Instantiate(this.masterFeverBar, this.feverContent));
            }

            if (this.fullFeverGauge == null)
            {
                this.fullFeverGauge = Instantiate(this.masterFullFeverGauge, this.fullFeverGaugePos);
            }
        }
        else if (GameWorkData.Instance.wrestlePlayer.feverRemain > 0)
        {
            // Example: feverGauge 7 with 3 bars already shown adds bars for indices 3 to 6, giving
            // 7 bars and the text "7/20". A gauge above 20 still stops at 20 bars.
            this.feverGaugeValue.text = GameWorkData.Instance.wrestlePlayer.feverGauge + "/" + 20;
            for (int index = this.feverBars.Count; index < GameWorkData.Instance.wrestlePlayer.feverGauge; index++)
            {
                if (index >= 20)
                {
                    break;
                }

                this.feverBars.Add(Instantiate(this.masterFeverBar, this.feverContent));
            }

            // A full gauge enables feverBase, whose "FeverBase" press offers to start fever, and
            // disables billingFever. Below full the reverse holds.
            if (GameWorkData.Instance.wrestlePlayer.feverGauge >= 20)
            {
                this.billingFever.disable = true;
                this.feverBase.disable = false;
                if (this.fullFeverGauge == null)
                {
                    this.fullFeverGauge = Instantiate(this.masterFullFeverGauge, this.fullFeverGaugePos);
                }
            }
            else
            {
                this.billingFever.disable = false;
                this.feverBase.disable = true;
                // Unity's overloaded null check treats a destroyed object as null, so the null
                // check above creates a new gauge the next time the bar is full.
                if (this.fullFeverGauge != null)
                {
                    Destroy(this.fullFeverGauge);
                }
            }
        }
        else
        {
            this.feverGaugeValue.text = "--/--";
            this.billingFever.disable = true;
            this.feverBase.disable = true;
        }
    }

    /// <summary>
    /// Adjusts the deck pager after one frame. A forced ally deck disables paging, swiping and deck
    /// management. Otherwise the page saved under "mdid" is restored.
    /// </summary>
    IEnumerator AfterStart()
    {
        yield return null;

        if (!isMock && !isWrestle && requestDetailData.ally_npc_id > 0)
        {
            // 無理やり組まされる場合は、強制。。
            toManageDeck.disable = true;
            prevDeck.gameObject.SetActive(false);
            nextDeck.gameObject.SetActive(false);
            playerDeck.horizontalScrollSnap.GetComponent<ScrollRect>().enabled = false;
            playerDeck.horizontalScrollSnap.enabled = false;
        }
        else
        {
            playerDeck.horizontalScrollSnap.ChangePage(PlayerPrefs.GetInt("mdid"));
        }
    }

    #endregion

    #region 汎用メソッド

    /// <summary>
    /// Handles every named button of the scene as a coroutine; it must be started with
    /// StartCoroutine by the caller. The inCoroutine flag is cleared only at the end, so a scene
    /// change inside a branch leaves it set.
    /// </summary>
    public IEnumerator OnPushButton(string name)
    {
        if (this.inCoroutine)
            yield break;

        this.inCoroutine = true;

        // Back goes to the scene the player came from, checked in order: mock and wrestle first,
        // then the daimyo flag, then the "eid" preference choosing between the event main scene
        // and the difficulty screen.
        if (name == "Back")
        {
            if (isMock)
                CationGameController.Instance.SceneReply_EventMain();
            else if (isWrestle)
                CationGameController.Instance.SceneReply_WrestleMain();
            else if (GameWorkData.Instance.isDaimyo)
                CationGameController.Instance.SceneReply_DaimyoMain();
            else if (PlayerPrefs.GetInt("eid") == 1)
                CationGameController.Instance.SceneReply_EventMain();
            else
                CationGameController.Instance.SceneReply_EventDiff();
        }
        else if (name == "Help")
        {
            WebViewWindow.Open(LocalizationManager.GetValue("MSG_GENERAL_HOW_TO_PLAY"), WebAddress.getHelpUrl(WebAddress.HelpPages.Prep));
        }
        else if (name == "ManageDeck")
        {
            // "ps" and prevScene tell the deck manager where to return, and "mdid" keeps the
            // current page for AfterStart on the way back.
            PlayerPrefs.SetInt("ps", (int)CationGameController.GameScene.DaimyoPrep);
            GameWorkData.Instance.prevScene = CationGameController.GameScene.DaimyoPrep;
            PlayerPrefs.SetInt("mdid", deckId);
            CationGameController.Instance.SceneReply_ManageDeck();
        }
        else if (name == "Detail")
        {
            ShrineRequestDetailController center = Instantiate(masterRequestDetail);
            center.Init(requestDetailData.id);
        }
        else if (name == "FormationChange")
        {
            // These shortcuts respect the same lock that AfterStart puts on deck management for
            // forced ally decks; "mdt" picks the tab to open.
            if (!toManageDeck.disable)
            {
                PlayerPrefs.SetInt("ps", (int)CationGameController.GameScene.DaimyoPrep);
                GameWorkData.Instance.prevScene = CationGameController.GameScene.DaimyoPrep;
                PlayerPrefs.SetInt("mdid", deckId);
                PlayerPrefs.SetString("mdt", "FormationTab");
                CationGameController.Instance.SceneReply_ManageDeck();
            }
        }
        else if (name == "JointSkillChange")
        {
            if (!toManageDeck.disable)
            {
                PlayerPrefs.SetInt("ps", (int)CationGameController.GameScene.DaimyoPrep);
                GameWorkData.Instance.prevScene = CationGameController.GameScene.DaimyoPrep;
                PlayerPrefs.SetInt("mdid", deckId);
                PlayerPrefs.SetString("mdt", "JointSkillTab");
                CationGameController.Instance.SceneReply_ManageDeck();
            }
        }
        else if (name == "Battle")
        {
            // Disabled to stop a second start; the mock and request coroutines enable it again on
            // failure or when resources are lacking.
            startButton.disable = true;
            PlayerPrefs.SetInt("mdid", deckId);
            if (isMock)
            {
                yield return StartCoroutine(confirmStartMockBattle());
            }
            else if (isWrestle)
            {
                yield return StartCoroutine(confirmStartWrestleBattle(false));
            }
            else
            {
                yield return StartCoroutine(confirmStartEvent());
            }
        }
        else if (name == "PowerUpBattle")
        {
            // Power-up battles exist only in wrestle mode; elsewhere this press does nothing.
            if (this.isWrestle)
            {
                PlayerPrefs.SetInt("mdid", deckId);
                yield return StartCoroutine(this.confirmStartWrestleBattle(true));
            }
        }
        else if (name == "FeverBase")
        {
            // Starts fever only after the player confirms; the dialog shows how many fever uses
            // remain.
            var yesno = new KTUIYesNo.Blocked();
            yield return StartCoroutine(yesno.YesNo(LocalizationManager.instance.GetLocalizedValue("MSG_WRESTLE_FEVER_GAUGE"), string.Format(LocalizationManager.instance.GetLocalizedValue("MSG_WRESTLE_DIALOGBODY_FEVER"), GameWorkData.Instance.wrestlePlayer.feverRemain)));
            if (yesno.isYes)
            {
                yield return StartCoroutine(this.startFever());
            }
        }

        this.inCoroutine = false;
    }

    /// <summary>
    /// Checks the stew cost first: 1 for a normal battle, and for a power-up 2 during fever or 3
    /// otherwise. For example, a power-up without fever and 2 stew is short by one, so the recovery
    /// offer is shown. After the offer the coroutine returns without fighting, so the player must
    /// press start again.
    /// </summary>
    IEnumerator confirmStartWrestleBattle(bool powerUp)
    {
        while (GameWorkData.Instance.wrestlePlayer.stew < (powerUp ? (GameWorkData.Instance.wrestlePlayer.fever ? 2 : 3) : 1))
        {
            var yesNo = new KTUIYesNo.Blocked();
            string messageTitle = LocalizationManager.instance.GetLocalizedValue("MSG_WRESTLE_CHANKO_RECOVER");
            string messageBody = LocalizationManager.instance.GetLocalizedValue("MSG_WRESTLE_DIALOGBODY_STEW_LACKING");
            yield return StartCoroutine(yesNo.YesNo(messageTitle, messageBody));
            if (yesNo.isYes)
            {
                yield return new WaitForSeconds(0.5f);
                var center = Instantiate(masterWrestleStewRecoverDialog);
                center.foodType = FoodType.STEW;
                // Waits until the recovery dialog destroys itself, since a destroyed object
                // compares equal to null.
                yield return new WaitWhile(() => center != null);
            }

            yield break;
        }

        // The server numbers decks from 1, hence deckId + 1. powerUp selects the power-up battle.
        AsyncProcess async = new AsyncProcess(new AsyncProcess_Network<NetworkSendData_GetWrestleBattleResult, NetworkRecieveData_GetWrestleBattleResult>(new NetworkSendData_GetWrestleBattleResult((byte)(deckId + 1), powerUp)));
        async.m_isFade = true;
        async.m_isShowProgress = true;
        yield return async.WaitEnd();

        if (!async.isSuccess)
        {
            E_ERROR error = (E_ERROR)async.m_nErrorCode;

            if (error == E_ERROR.WRESTLE_UPDATING)
            {
                // 次フェーズに更新中
                KTUIConfirm.Blocked confirm = new KTUIConfirm.Blocked();
                yield return StartCoroutine(confirm.Confirm(LocalizationManager.instance.GetLocalizedValue("MSG_WRESTLE_DIALOGBODY_CANNOT_PARTICIPATE"), LocalizationManager.instance.GetLocalizedValue("MSG_GENERAL_WRESTLE")));
                CationGameController.Instance.SceneReply_WrestleMain();
            }
            else
            {
                CationGameController.Instance.SceneReply_Error_GotoTitle(async.m_nErrorCode, true);
            }
        }
        else
        {
            AsyncProcess_ResultData_Network<NetworkRecieveData_GetWrestleBattleResult> data = async.GetResult(0) as AsyncProcess_ResultData_Network<NetworkRecieveData_GetWrestleBattleResult>;
            // Copies the server's battle result into the static fields that the replay and result
            // scenes read after the scene change. The replay date has '/' replaced with '-'.
            GameData.Instance.RecieveData(data.recieveData.gd);
            CationBattleResultController.deckId = deckId + 1;
            CationBattleReplayFactory.latestHeader = new CationBattleReplayFactory.Header();
            CationBattleReplayFactory.latestHeader.reportID = data.recieveData.rep.id;

            CationBattleReplayFactory.latestHeader.reportData.RecieveData(data.recieveData.rep);
            CationBattleReplayFactory.latestHeader.dateString = data.recieveData.rep.dt.Replace ('/', '-');
            CationBattleReplayFactory.dl = null;
            CationBattleResultController.battleResult = data.recieveData.res;
            CationBattleResultController.opponentName = this.opponentName;
            CationBattleResultController.battlePoints = data.recieveData.bp;
            CationBattleResultController.hasFeverBonus = data.recieveData.fev > 0;
            // Rank is read after the player data is refreshed, so the result screen shows the
            // post-battle rank.
            GameWorkData.Instance.wrestlePlayer.RecieveData(data.recieveData.wrpd);
            CationBattleResultController.Rank = GameWorkData.Instance.wrestlePlayer.rank;

            CationBattleResultController.eventType = CationEventType.WRESTLE;

            // The replay must finish loading before switching to the result scene.
            yield return StartCoroutine(CationGameController.Instance.SceneLoad_BattleReplay(""));
            CationGameController.Instance.SceneReply_CationBattleResult();
        }
    }

    /// <summary>
    /// Requests a mock battle result and passes it through static fields to the replay and result
    /// scenes. The before and after rating and win counts are both taken from mockPlayer, on each
    /// side of the RecieveData call that applies the post-battle data.
    /// </summary>
    IEnumerator confirmStartMockBattle()
    {
        AsyncProcess async = new AsyncProcess(new AsyncProcess_Network<NetworkSendData_GetMockBattleResult, NetworkRecieveData_GetMockBattleResult>(new NetworkSendData_GetMockBattleResult((byte)(deckId + 1))));
        async.m_isFade = true;
        async.m_isShowProgress = true;
        yield return async.WaitEnd();

        if (async.isSuccess == false)
        {
            // データ取得に失敗
            CationGameController.Instance.SceneReply_Error_GotoTitle(async.m_nErrorCode, true);

            startButton.disable = false;
        }
        else
        {
            AsyncProcess_ResultData_Network<NetworkRecieveData_GetMockBattleResult> data = async.GetResult(0) as AsyncProcess_ResultData_Network<NetworkRecieveData_GetMockBattleResult>;
            CationBattleResultController.deckId = deckId + 1;

            CationBattleReplayFactory.latestHeader = new CationBattleReplayFactory.Header();
            CationBattleReplayFactory.latestHeader.reportID = data.recieveData.rep.id;
            CationBattleReplayFactory.latestHeader.reportData.RecieveData(data.recieveData.rep);
            CationBattleReplayFactory.latestHeader.dateString = data.recieveData.rep.dt.Replace ('/', '-');
            CationBattleReplayFactory.dl = null;
            CationBattleResultController.battleResult = data.recieveData.res;
            CationBattleResultController.opponentName = this.opponentName;

            // Read before the next line overwrites mockPlayer, so bRating and bWinCount hold the
            // pre-battle values.
            CationBattleResultController.bRating = mockPlayer.mmr;
            CationBattleResultController.bWinCount = mockPlayer.wnn;
            mockPlayer.RecieveData(data.recieveData.mpd);
            CationBattleResultController.aRating = mockPlayer.mmr;
            CationBattleResultController.aWinCount = mockPlayer.wnn;
            CationBattleResultController.Rank = data.recieveData.n_rnk;

            // Friend data is set only when the server sends it; otherwise the static field keeps
            // whatever it already held.
            if (data.recieveData.fd != null)
            {
                CationBattleResultController.friendData = new FriendData();
                CationBattleResultController.friendData.RecieveData(data.recieveData.fd);
            }

            CationBattleResultController.eventType = CationEventType.MOCK;

            yield return StartCoroutine(CationGameController.Instance.SceneLoad_BattleReplay(""));
            CationGameController.Instance.SceneReply_CationBattleResult();
        }
    }

    /// <summary>
    /// Checks rice, shows the pre-battle talk for uncleared requests, then requests the battle
    /// result. Player level, experience and max food are captured before the server data is applied
    /// so the result screen can compare before and after.
    /// </summary>
    IEnumerator confirmStartEvent()
    {
        // Runs at most once: without enough rice for rice_start the player is offered the food
        // shop, the start button is enabled again, and the coroutine ends so the player must press
        // start again.
        while (GameData.Instance.playerData.nFood < requestDetailData.rice_start)
        {
            var yesNo = new KTUIYesNo.Blocked();
            string messageTitle = LocalizationManager.instance.GetLocalizedValue("MSG_GENERAL_DIALOGHEADER_RICE_LACKING");
            string messageBody = LocalizationManager.instance.GetLocalizedValue("MSG_GENERAL_DIALOGBODY_RICE_LACKING");
            yield return StartCoroutine(yesNo.YesNo(messageBody, messageTitle));
            if (yesNo.isYes)
            {
                yield return new WaitForSeconds(0.5f);
                var center = Instantiate(masterShopFoodRecoverDialog);
                yield return new WaitWhile(() => center != null);
            }
            startButton.disable = false;

            yield break;
        }

        // 攻略済み以外は、Talkを挟む
        if (!GameData.Instance.playerRequestData.isRequestCleared(requestDetailData.id))
        {
            // Talk data is looked up by the request and its before_talk set; an empty or null
            // result skips the talk.
            ConstTalkRequestData[] talkRequestData = ConstTalkRequestData.getTalkRequestDataByRequestDetailIdSetId(requestDetailData.request_id, requestDetailData.before_talk);

            if (talkRequestData != null && 0 < talkRequestData.Length)
            {
                talk = Instantiate(this.masterTalk);

                StartCoroutine(talk.showDialog(talkRequestData));

                yield return new WaitWhile(() => !talk.isEnd);
            }
        }

        var yesno = new KTUIYesNo.Blocked();


        // 通信でバトル結果取得
        AsyncProcess asyncProcess = new AsyncProcess(new AsyncProcess_Network<NetworkSendData_GetDaimyoBattleResultData, NetworkRecieveData_GetDaimyoBattleResultData>(new NetworkSendData_GetDaimyoBattleResultData((byte)(deckId + 1), (short)requestDetailData.id)));
        asyncProcess.m_isFade = true;
        asyncProcess.m_isShowProgress = true;
        yield return asyncProcess.WaitEnd();

        if (asyncProcess.isSuccess == false)
        {
            // データ取得に失敗
            CationGameController.Instance.SceneReply_Error_GotoTitle(asyncProcess.m_nErrorCode, true);

            startButton.disable = false;
        }
        else
        {
            AsyncProcess_ResultData_Network<NetworkRecieveData_GetDaimyoBattleResultData> data = asyncProcess.GetResult(0) as AsyncProcess_ResultData_Network<NetworkRecieveData_GetDaimyoBattleResultData>;



            // A non-positive sc ends the coroutine here, staying in this scene without showing a
            // result.
            if (data.recieveData.sc <= 0)
            {
                yield break;
            }

            // A positive fcl marks the first clear of this request; otherwise 0 tells the result
            // scene there was none.
            if (data.recieveData.fcl > 0)
            {
                CationDaimyoResultController.firstClearRequestDetailId = requestDetailData.id;
            }
            else
            {
                CationDaimyoResultController.firstClearRequestDetailId = 0;
            }


            // These must be read before GameData.Instance.RecieveData below replaces the player
            // data.
            CationDaimyoResultController.bPlayerLevel = GameData.Instance.playerData.nLevel;
            CationDaimyoResultController.bPlayerExp = GameData.Instance.playerData.nExp;
            CationDaimyoResultController.bPlayerFood = GameData.Instance.playerData.nMaxFood;

            CationDaimyoResultController.deckId = deckId + 1;
            GameData.Instance.RecieveData(data.recieveData.gd);
            CationBattleReplayFactory.latestHeader = new CationBattleReplayFactory.Header();
            CationBattleReplayFactory.latestHeader.reportID = data.recieveData.rep.id;
            CationBattleReplayFactory.latestHeader.reportData.RecieveData(data.recieveData.rep);
            CationBattleReplayFactory.latestHeader.dateString = data.recieveData.rep.dt.Replace ('/', '-');
            // Unlike mock and wrestle, request battles pass the drop list to both the replay and
            // the result scene.
            CationBattleReplayFactory.dl = data.recieveData.dl;
            CationDaimyoResultController.dropListData = data.recieveData.dl;
            CationDaimyoResultController.isClear = data.recieveData.cl;
            CationDaimyoResultController.affectionPointInc = data.recieveData.apt;
            CationDaimyoResultController.affectionRewardId = data.recieveData.aid;

            yield return StartCoroutine(CationGameController.Instance.SceneLoad_BattleReplay(""));
            CationGameController.Instance.SceneReply_DaimyoResult();
        }
    }

    /// <summary>
    /// Called with the new zero-based deck index when the deck page changes. It re-evaluates which
    /// start buttons may be pressed for that deck.
    /// </summary>
    public void OnChangeDeck(int did)
    {
        deckId = did;

        int checkFriendCard = 0;
        bool isCheckLeaderCard = true;
        // Slots are numbered 1 to 5 while GetCardUniqueID takes a zero-based index, hence i - 1. A
        // unique id of 0 means the slot is empty.
        for (int i = 1; i <= 5; ++i)
        {
            // The leader slot ldr must hold a card; for example ldr 3 with an empty index 2 fails
            // this check.
            if (i == GameData.Instance.deckData[deckId].ldr && GameData.Instance.deckData[deckId].GetCardUniqueID(i - 1) == 0)
            {
                isCheckLeaderCard = false;
            }

            // 有効なカードかどうか
            if (GameData.Instance.deckData[deckId].GetCardUniqueID(i - 1) > 0)
            {
                checkFriendCard++;
            }
        }

        // Example: a deck with a card only in its leader slot counts 1 card, so start stays
        // disabled; two cards including the leader enable it.
        startButton.disable = checkFriendCard < 2 || !isCheckLeaderCard;

        playerDeck.OnChangeDeck(deckId);

        // In wrestle mode the mini and normal start buttons also require the deck to match the
        // event theme, and the power-up button follows the normal one.
        if (this.isWrestle)
        {
            this.miniStartButton.disable = !WrestleTheme.checkWrestleTheme(GameData.Instance.deckData[deckId], GameWorkData.Instance.wrestleInfo.theme);
            this.wrestleStartButton.disable = !WrestleTheme.checkWrestleTheme(GameData.Instance.deckData[deckId], GameWorkData.Instance.wrestleInfo.theme);
            this.wrestlePowerUpStartButton.disable = this.wrestleStartButton.disable;
        }
    }

    #endregion
}
