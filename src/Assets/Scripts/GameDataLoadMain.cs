/*
 * Runs the startup loading sequence for this scene. One coroutine optionally logs in, reads a
 * timestamp and file-name bundle, loads constant game data from a downloaded archive or an asset
 * bundle, then fetches player data from the server. It may then offer a bulk asset download and
 * finally picks the next scene from the tutorial state. Every step writes fixed milestones to one
 * shared progress object that the processing overlay shows. Sub-coroutines report back through
 * status or result objects passed in, or through the isGotoTitle flag, which the caller checks
 * after each call that may already have left for the title.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.IO;

using UnityEngine;

public class GameDataLoadMain : CameraBase
{
    [SerializeField]
    private DownloadAnime downloadPrefab;

    /// <summary>
    /// Coroutines cannot return values, so InitGameData passes one of these into each sub-coroutine
    /// and reads it afterwards. A nonzero nErrorCode is the only failure signal the caller checks;
    /// errorString is filled only by the network step.
    /// </summary>
    private class AsyncStatus
    {
        public bool isDone;
        public int nErrorCode;
        public string errorString;
    }

    /// <summary>
    /// Both are filled by InitGameData_DownloadData. InitGameData considers the asset bundle
    /// download only when both are non-null, and DownloadAssetBundle parses filenamesData as its
    /// file list.
    /// </summary>
    private byte[] timeStampData;
    private byte[] filenamesData;

    /// <summary>
    /// Maps the progress of one step into a slice of the overall bar. For example, Set(0.4f, 0.6f,
    /// 0.5f) stores 0.4 + 0.2 * 0.5 = 0.5. The field is volatile, so a read on any thread sees the
    /// latest write.
    /// </summary>
    public class InitGameData_Progress : ProgressInterface
    {
        public volatile float fProgress = 0f;

        public void Set(float fStart, float fEnd, float progress)
        {
            fProgress = fStart + (fEnd - fStart) * progress;
        }
        public float GetProgress()
        {
            return fProgress;
        }
        public bool IsFinish()
        {
            // The threshold sits just under 1 so that the final assignment of 1f in InitGameData
            // counts as finished without relying on an exact float comparison.
            return fProgress > 0.999f;
        }
    }
    private InitGameData_Progress progressShow = new InitGameData_Progress();
    private bool isGotoTitle = false;

    protected override void OnDestroyCamera()
    {
        base.OnDestroyCamera();
        // Clears the static accessor so that nothing reaches this object through Instance after it
        // is destroyed.
        Instance = null;
    }

    // Use this for initialization
    protected override void OnAwake()
    {
        base.OnAwake();

        Hook_BackButton();
    }

    // Use this for initialization
    protected override void OnStart()
    {
        Instance = this;
        base.OnStart();

        // Calls StartProcess by name only after Instance is set and the base start has run.
        SendMessage("StartProcess");
    }

    // Update is called once per frame
    protected override void OnUpdate()
    {
        base.OnUpdate();
    }

    public static GameDataLoadMain Instance
    {
        get;
        private set;
    }

    /// <summary>
    /// The pending loading info must be the InitGameData kind. Any other kind throws
    /// NotSupportedException, so this scene cannot start without it.
    /// </summary>
    public void StartProcess()
    {
        if (CationGameController.Instance.loadingInfo is CationGameController.LoadingInfo.InitGameData)
        {
            var p = CationGameController.Instance.loadingInfo as CationGameController.LoadingInfo.InitGameData;
            StartCoroutine(InitGameData(p.m_cNextScene, p.m_isLogin));
        }
        else
        {
            throw new System.NotSupportedException();
        }
    }

    /// <summary>
    /// Requests all game data with the fade and the automatic error dialog turned off, so the
    /// loading overlay stays in control. On failure it records the error in status and starts the
    /// move to the title itself, before InitGameData also reacts to the error code.
    /// </summary>
    private IEnumerator InitGameData_Network(AsyncStatus status)
    {
        var process = new AsyncProcess(new AsyncProcess_Network<NetworkSendData_GetData_All, NetworkRecieveData_GetData>(
            new NetworkSendData_GetData_All()));
        process.m_isFade = false;
        process.m_isAutoDispErrorMessage = false;
        yield return process.WaitEnd();

        if (process.isSuccess)
        {
            // The flag is raised only while RecieveData applies the payload and is lowered right
            // after.
            GameData.Instance.playerData.isLoginGetData = true;

            var result = process.GetResult(0) as AsyncProcess_ResultData_Network<NetworkRecieveData_GetData>;
            GameData.Instance.RecieveData(result.recieveData.gd);

            GameData.Instance.playerData.isLoginGetData = false;
        }
        else
        {
            status.nErrorCode = process.m_nErrorCode;
            status.errorString = process.m_szErrorMessage;
            CationGameController.Instance.SceneReply_Error_GotoTitle(process.m_nErrorCode, true);
        }

        status.isDone = true;
    }

    /// <summary>
    /// Moves the progress from 0.3 to 0.8. It reads the "timestamps" bundle, copies out its two
    /// text assets and unloads it. It then updates the cache timestamps on a threaded process,
    /// enables resource reads and loads the constant data. That data comes from a downloaded
    /// archive when NetConf.DataPath is set, and otherwise from the "data/datas" bundle. Any
    /// failure sets nErrorCode to 1.
    /// </summary>
    private IEnumerator InitGameData_DownloadData(AsyncStatus status)
    {
        timeStampData = null;
        filenamesData = null;

        CachedAssetBundle timeStampReader = new CachedAssetBundle();
        timeStampReader.isUseCache = false;
        yield return StartCoroutine(timeStampReader.Read("timestamps", VALVOLOR.Priority.Normal, false));

        progressShow.fProgress = 0.3f;
        if (timeStampReader.assetBundle != null)
        {
            var request = timeStampReader.assetBundle.LoadAssetAsync(CachedData.GetTimeStampBytesFileName(), typeof(TextAsset));
            // LoadAssetAsync is polled one frame at a time so that the loading overlay keeps
            // animating.
            while (!request.isDone)
            {
                yield return null;
            }

            progressShow.fProgress = 0.33f;

            TextAsset taTimeStamp = request.asset as TextAsset;
            if (taTimeStamp != null)
            {
                timeStampData = taTimeStamp.bytes;
            }
            taTimeStamp = null;

            var request2 = timeStampReader.assetBundle.LoadAssetAsync("filenames", typeof(TextAsset));
            while (!request2.isDone)
            {
                yield return null;
            }
            TextAsset taFileNames = request2.asset as TextAsset;
            if (taFileNames != null)
            {
                filenamesData = taFileNames.bytes;
            }
            taFileNames = null;

            // Unload(true) also unloads the text assets loaded from this bundle, so from here on
            // only the byte arrays taken above are used.
            timeStampReader.assetBundle.Unload(true);
        }

        progressShow.fProgress = 0.35f;
        // Missing timestamp data fails the whole step. Missing file names are tolerated; they only
        // skip the background download here and the bundle download later.
        if (timeStampData != null)
        {
            ThreadedProcess process = CachedData.UpdateTimeStamps(timeStampData);
            yield return process.WaitEnd();

            progressShow.fProgress = 0.37f;
            if (filenamesData != null)
            {
                // The file list goes to the background downloader only in BackDownload mode.
                // Enable mode uses DownloadAssetBundle after loading instead.
                if (CationGameController.Instance.assetDebugMode == CationGameController.AssetDebugMode.BackDownload)
                {
                    CationGameController.Instance.StartBackDownload(filenamesData);
                }
            }

            // Resource reads are enabled only after the cache timestamps have been updated and
            // before any constant data is loaded.
            CationGameController.Instance.EnableReadResource();

            progressShow.fProgress = 0.42f;

            // Data
            if (NetConf.DataPath != string.Empty)
            {
                yield return StartCoroutine(LoadNewData(status));
            }
            else
            {
                // The current constant data is released before the bundle is read, so on a read
                // failure ConstData is left released and the step reports error 1.
                ConstData.Instance.Release(false);
                CachedAssetBundle reader = new CachedAssetBundle();
                yield return StartCoroutine(reader.Read("data/datas", VALVOLOR.Priority.Normal, false));
                if (reader.isSuccess)
                {
                    ConstData.Instance.Reload(reader.assetBundle);
                }
                else
                {
                    Debug.LogError("Data Read Failer");
                    status.nErrorCode = 1;
                }
            }
            // This runs after either branch, whether or not the data load succeeded.
            NetConf.Instance.SetUsingDataPath();

            progressShow.fProgress = 0.8f;
        }
        else
        {
            Debug.LogError("TimeStamp Data Read Failer");
            status.nErrorCode = 1;
        }
        status.isDone = true;
    }

    /// <summary>
    /// Main sequence. Progress runs from 0 to 0.2 during login, 0.2 to 0.8 for data download, 0.8
    /// to 0.9 for player data and 0.95 after localization, then reaches 1. Login failures leave
    /// isSuccess false, which skips the data steps; the error is then sent to the title at the end.
    /// Batch status, a declined license or an early title jump end the coroutine without any scene
    /// change from here.
    /// </summary>
    private IEnumerator InitGameData(CationGameController.GameScene nextScene, bool isLogin)
    {
        bool isSuccess = true;
        int nErrorCode = 0;

        progressShow.fProgress = 0f;
        KTUIRoot.ShowProcessing(false, progressShow);

        if (isLogin)
        {
            var asyncProcessLogin = new AsyncProcess(new AsyncProcess_Network<NetworkSendData_CationLogin, NetworkReceiveData_CationLogin>(new NetworkSendData_CationLogin(true)));
            asyncProcessLogin.m_isFade = true;
            yield return asyncProcessLogin.WaitEnd();

			if (!asyncProcessLogin.isSuccess)
            {
                isSuccess = false;
                nErrorCode = asyncProcessLogin.m_nErrorCode;
            }

            // session
            if (isSuccess)
            {
                var dataLogin = asyncProcessLogin.GetResult(0) as AsyncProcess_ResultData_Network<NetworkReceiveData_CationLogin>;

                // A batch status hides the overlay and stops here, without an error reply or a
                // scene change.
                if (dataLogin.errorCode == (int)CationGameController.UserBatchStatus.Batch)
                {
                    KTUIRoot.HideProcessing(null);
                    yield break;
                }

                // A missing player ID fails the login while nErrorCode stays 0, so the title reply
                // at the end receives 0.
                if (dataLogin.recieveData.player_id == null)
                {
                    isSuccess = false;
                }
                else
                {
                    NetConf.Instance.ReciveCationData(dataLogin.recieveData);
                    NetConf.Instance.ResetUpdateDownloadPathFlag();

                    NetConf.Instance.SavePlayerID(dataLogin.recieveData.player_id);
                    NetConf.Instance.SaveInquiryUserID(dataLogin.recieveData.inquiry_user_id);
                    NetConf.Instance.SaveSessionID(dataLogin.recieveData.session_id);

                    ClientUserData.CreateInstance();

                    NetConf.Instance.SetAgreeVer(dataLogin.recieveData.agree_ver);
                    NetConf.Instance.SetUserAgreeVer(dataLogin.recieveData.user_agree_ver);

                    // When the stored license agreement does not match the current version, the
                    // overlay is hidden and the terms page opens. The coroutine waits until the
                    // window reference becomes null. If the stored ID still does not match, the
                    // sequence ends and this screen is left as it is.
                    if (ClientSettingData.Instance.nLicenseAgreeID != NetConf.AgreeVer)
                    {
                        KTUIRoot.HideProcessing(null);

                        var webView = WebViewWindow.Open(LocalizationManager.GetValue("MSG_GENERAL_TERMS"),
                        WebAddress.getLicenseUrl(), null, false, true);

                        // Wait for web view closed or agree.
                        yield return new WaitWhile(() => webView != null);

                        if (ClientSettingData.Instance.nLicenseAgreeID == NetConf.AgreeVer)
                        {
                            KTUIRoot.ShowProcessing(false, progressShow);
                        }
                        else yield break;
                    }

                    // A newer client version only shows a notice. Yes opens the download page, and
                    // loading continues with either answer.
                    if (dataLogin.recieveData.l_c_version > NetConf.Instance.VERSION)
                    {
                        KTUIRoot.HideProcessing(null);
                        var yesNo = new KTUIYesNo.Blocked();
                        yield return StartCoroutine(yesNo.YesNo(
                            LocalizationManager.instance.GetLocalizedValue("MSG_GENERAL_DIALOGBODY_UPDATE"),
                            null,
                            KTUIYesNo.ButtonID.Yes,
                            false));
                        if (yesNo.isYes)
                        {
                            UnityEngine.Application.OpenURL(WebAddress.ApplicationDownloadPage);
                        }
                    }
                }
            }
        }

        progressShow.fProgress = 0.2f;
        if (isSuccess)
        {
            // Game Data
            var statusNetwork = new AsyncStatus();
            var statusDownload = new AsyncStatus();
            yield return StartCoroutine(InitGameData_DownloadData(statusDownload));
            // The player data request runs only after the data download succeeded, and its error
            // code becomes the one reported to the title.
            if (statusDownload.nErrorCode != 0)
            {
                isSuccess = false;
            }
            else
            {
                progressShow.fProgress = 0.8f;
                yield return StartCoroutine(InitGameData_Network(statusNetwork));
                progressShow.fProgress = 0.9f;
                if (statusNetwork.nErrorCode != 0)
                {
                    isSuccess = false;
                    nErrorCode = statusNetwork.nErrorCode;
                }
                else
                {
                    CationGameController.Instance.isLogin = true;
                }
            }

            if (isSuccess)
            {
                LocalizationManager.instance.LoadLocalizedTextFromConstData();
                progressShow.fProgress = 0.95f;
            }

            // WEB Page
            if (LocalSave.GetString("OpenURL") != string.Empty)
            {
                Debug.Log(LocalSave.GetString("OpenURL"));
            }
        }

        progressShow.fProgress = 1f;
        KTUIRoot.HideProcessing(null);

		// This check does not look at isSuccess. It runs whenever both byte arrays were read and
		// the debug mode is Enable, and a declined download ends the sequence because the title
		// has already been requested.
		if (timeStampData != null && filenamesData != null)
        {
            if (CationGameController.Instance.assetDebugMode == CationGameController.AssetDebugMode.Enable)
            {
            yield return StartCoroutine(DownloadAssetBundle());
            if (isGotoTitle) yield break;
        }
        }
        
        LocalizationManager.instance.LoadAssetBundleFont();

        if (isSuccess)
        {
            // Before the tutorial is complete, the saved tutorial state overrides the requested
            // scene. The states that resume mid-step first fetch server data; if that fetch
            // already sent the player to the title, the sequence stops. Any state not listed keeps
            // the scene that was passed in.
            if (!GameData.Instance.playerData.isTutorialComplete())
            {
                switch (GameData.Instance.playerData.getTutorialState())
                {
                    case TutorialState.INIT:
                        nextScene = CationGameController.GameScene.Story;
                        break;
                    case TutorialState.REGISTERED:
                        nextScene = CationGameController.GameScene.Story;
                        break;
                    case TutorialState.LOTTERY_CARDS:
                        yield return StartCoroutine(getTutorialProgress());
                        if (isGotoTitle) yield break;
                        nextScene = CationGameController.GameScene.LotteryResult;
                        break;
                    case TutorialState.CARDS_CONFIRMED:
                        nextScene = CationGameController.GameScene.LotteryResult;
                        break;
                    case TutorialState.REQUEST_BATTLE:
                        yield return StartCoroutine(getTutorialProgress());
                        if (isGotoTitle) yield break;
                        nextScene = CationGameController.GameScene.BattleReplay;
                        break;
                    case TutorialState.REQUEST_CLEARED:
                        nextScene = CationGameController.GameScene.EventPrep;
                        break;
                    case TutorialState.IN_DUNGEON_1:
                    case TutorialState.IN_DUNGEON_2:
                        yield return StartCoroutine(getResumeTutorialDungeon());
                        if (isGotoTitle) yield break;
                        nextScene = CationGameController.GameScene.ShrineBattle;
                        break;
                    case TutorialState.DUNGEON_CLEARED:
                        nextScene = CationGameController.GameScene.CationHome;
                        break;
                }
            }

            CationGameController.Instance.ChangeScene(nextScene);
        }
        else
        {
            // For the Ng status a new publish session is allocated before the error goes to the
            // title.
            if (nErrorCode == (int)CationGameController.UserBatchStatus.Ng)
            {
                Debug.Log("New Player ID Mismatch, allocate new publish session");
                NetConf.Instance.RenewPublishSession();
            }
            CationGameController.Instance.SceneReply_Error_GotoTitle(nErrorCode, true);
        }
    }

    /// <summary>
    /// Builds the data URL from the configured base and the data path. With DATA_URL "X" and
    /// DataPath "D", filename "02" gives "X/CationData/D/02.bin", and a null filename gives the
    /// folder "X/CationData/D/".
    /// </summary>
    public static string GetDataPath(string filename = null)
    {
        string szURL = NetConf.Instance.DATA_URL;
        szURL += "/CationData/" + NetConf.DataPath + "/";
        if (filename != null)
        {
            szURL += filename + ".bin";
        }
        return szURL;
    }

    /// <summary>
    /// data stays null on any failure, which the caller treats as a read error.
    /// </summary>
    private class LoadNewData_Result
    {
        public byte[] data = null;
    }
    /// <summary>
    /// Tries the local cache first. A cached file starts with two uint32 values. The first must
    /// equal the expected uCRC. The second must equal ValueExtension.CalcCRC over the file,
    /// computed with the arguments 0u and 8. If both match, the cached bytes are used. Otherwise
    /// the bytes are discarded and the file is downloaded, with progress mapped into
    /// [fStartProgress, fEndProgress], and then written back to the cache path.
    /// </summary>
    private IEnumerator LoadNewData_Load(LoadNewData_Result result, string filename, uint uCRC, float fStartProgress, float fEndProgress)
    {
        string path = string.Empty;
        if (ThreadedIO.isEnableLocalFile())
        {
            path = CachedData.GetCachePath("newdata/" + filename);
            

            if (File.Exists(path))
            {
                var io = ThreadedIO.Read(path);
                while (!io.isDone)
                {
                    yield return null;
                }

                if (io.bytes != null)
                {
                    result.data = io.bytes;

                    // check crc
                    var memory = new MemoryStream(io.bytes, false);
                    var reader = new BinaryReader(memory);
                    uint uCRCNew = reader.ReadUInt32();
                    uint uCRCNewData = reader.ReadUInt32();
                    reader.Close();
                    memory.Close();

                    // Either mismatch falls through to clear result.data and download again.
                    if (uCRCNew == uCRC)
                    {
                        uint uCRCNewActual = ValueExtension.CalcCRC(result.data, 0u, 8);
                        if (uCRCNewActual == uCRCNewData)
                        {
                            DebugInfo.Log("Data Existed");
                            yield break;
                        }
                    }

                    // Data Error
                    result.data = null;
                }
            }
        }

        string szURL = GetDataPath(filename);

        VALVOLOR cWWW = new VALVOLOR (szURL, VALVOLOR.Priority.Normal);
        DebugInfo.Log("cWWW data Start");
        StartCoroutine(cWWW.WaitEnd());

        KTUIRoot.ShowProcessing(KTUIRoot.ProcessingFadeType.Fade, progressShow);
        // With the 0.4 to 0.6 slice that LoadNewData passes, a download at 50% shows 0.5 overall.
        while (!cWWW.isDone)
        {
            progressShow.Set(fStartProgress, fEndProgress, cWWW.progress);
            DebugInfo.Draw("Downloading Game Data " + cWWW.progress.ToString("P1"));

            yield return null;
        }
        // The overlay stays up for one more second after the download completes.
        yield return new WaitForSeconds(1f);
        KTUIRoot.HideProcessing(progressShow);
        DebugInfo.Log("cWWW data done");

        // On a download error result.data stays null and nothing is written to the cache.
        if(cWWW.error != null)
        {
            yield break;
        }

		result.data = cWWW.bytes;

        // The downloaded bytes are written as they are; their header is checked the next time they
        // are read from the cache.
        if (ThreadedIO.isEnableLocalFile())
        {
			var io = ThreadedIO.Write(path, cWWW.bytes);
            while (!io.isDone)
            {
                yield return null;
            }
        }

        if (cWWW != null)
        {
            cWWW.Dispose();
        }

        yield break;
    }

    /// <summary>
    /// Releases the current constant data, then loads file "02" checked against
    /// NetConf.DataCRC_Data within progress 0.4 to 0.6. It opens the bytes as a zip archive and
    /// waits on the coroutine returned by ReloadAsync. An empty result sets error 1 and returns
    /// before any reload starts.
    /// </summary>
    private IEnumerator LoadNewData(AsyncStatus status)
    {
        Coroutine coroutineReadData = null;

        ConstData.Instance.Release(false);
        {
            var result = new LoadNewData_Result();
            yield return StartCoroutine(LoadNewData_Load(result, "02", NetConf.DataCRC_Data, 0.4f, 0.6f));

            if (result.data == null)
            {
                Debug.LogError("Data Read Failer");
                status.nErrorCode = 1;
                yield break;
            }
            
            coroutineReadData = ConstData.Instance.ReloadAsync(new ZipData(result.data, "DATA_ARCHIVE_PASSWORD"));
        }

        progressShow.fProgress = 0.75f;

        if (coroutineReadData != null)
        {
            yield return coroutineReadData;
        }
    }

    /// <summary>
    /// Restores the tutorial lottery and battle replay state from the server. On failure it
    /// requests the title and sets isGotoTitle, which InitGameData checks before choosing a scene.
    /// </summary>
    private IEnumerator getTutorialProgress()
    {
        var process = new AsyncProcess(new AsyncProcess_Network<NetworkSendData_PlayerTutorialData, NetworkReceiveData_PlayerTutorialData>(
            new NetworkSendData_PlayerTutorialData()));
        yield return process.WaitEnd();

        if (process.isSuccess)
        {
            var result = process.GetResult(0) as AsyncProcess_ResultData_Network<NetworkReceiveData_PlayerTutorialData>;

            if (result.recieveData.cid != null)
            {
                GameWorkData.Instance.dataLotteryGacha.LotteryGachaResultData.cardIDList = result.recieveData.cid;
                GameWorkData.Instance.dataLotteryGacha.LotteryGachaResultData.isNewList = new List<bool>();
                // The list always gets three true entries, however many card IDs were received.
                for (int i = 0; i < 3; i++)
                {
                    GameWorkData.Instance.dataLotteryGacha.LotteryGachaResultData.isNewList.Add(true);
                }
            }

            if (result.recieveData.rep != null && result.recieveData.rep.id > 0)
            {
                CationBattleReplayFactory.latestHeader = new CationBattleReplayFactory.Header();
                CationBattleReplayFactory.latestHeader.reportID = result.recieveData.rep.id;
                CationBattleReplayFactory.latestHeader.reportData.RecieveData(result.recieveData.rep);
                // Slashes in the date become hyphens, so "a/b/c" is stored as "a-b-c".
                CationBattleReplayFactory.latestHeader.dateString = result.recieveData.rep.dt.Replace('/', '-');
            }
        }
        else
        {
            CationGameController.Instance.SceneReply_Error_GotoTitle(process.m_nErrorCode, true);
            isGotoTitle = true;
        }
    }

    /// <summary>
    /// Reloads player data and the shrine battle state for a tutorial dungeon in progress. On
    /// failure it requests the title and sets isGotoTitle.
    /// </summary>
    private IEnumerator getResumeTutorialDungeon()
    {
        var process = new AsyncProcess(new AsyncProcess_Network<NetworkSendData_DungeonResume, NetworkRecieveData_ProceedShrineStage>(
            new NetworkSendData_DungeonResume()));
        yield return process.WaitEnd();

        if (process.isSuccess)
        {
            var result = process.GetResult(0) as AsyncProcess_ResultData_Network<NetworkRecieveData_ProceedShrineStage>;
            GameData.Instance.RecieveData(result.recieveData.gd);

            var success = result.recieveData.sc;

            // The helper card is set only when the player is not in the tutorial dungeon.
            if (!GameData.Instance.playerData.isInTutorialDungeon())
            {
                HelperFactory.activeHelperCard = new CardData();
                HelperFactory.activeHelperCard.RecieveData(result.recieveData.hc);
            }

            ShrineBattleData.ReleaseInstance();
            ShrineBattleData.Instance
                .RecieveData(result.recieveData.ds);

            if (success > 0)
            {
                GameWorkData.Instance.chosenRequestDetailId = (int)RequestDetailType.TutorialDungeon3;

                ShrineBattleData.ReleaseInstance();
                ShrineBattleData.Instance
                    .RecieveData(result.recieveData.ds);

                // The du array is laid out as 0 to 4 for player units, 5 for the friend unit and 6
                // to 11 for enemies, each enemy read at i + 6. It therefore needs at least 12
                // entries whenever sc is positive. The friend entry is applied only outside the
                // tutorial dungeon.
                for (int i = 0; i < 6; i++)
                {
                    if (i < 5)
                    {
                        ShrineBattleData.Instance.playerUnitData[i].RecieveData(result.recieveData.du[i]);
                    }
                    else
                    {
                        if (!GameData.Instance.playerData.isInTutorialDungeon())
                        {
                            ShrineBattleData.Instance.friendUnitData.RecieveData(result.recieveData.du[i]);
                        }
                    }

                    ShrineBattleData.Instance.enemyUnitData[i].RecieveData(result.recieveData.du[i + 6]);
                }
            }
        }
        else
        {
            CationGameController.Instance.SceneReply_Error_GotoTitle(process.m_nErrorCode, true);
            isGotoTitle = true;
        }
    }

    /// <summary>
    /// Parses the file list and, before the tutorial is complete, keeps only the entries whose
    /// names contain one of the listed path fragments. If any remaining file is not cached, it asks
    /// the player. On yes it keeps the screen awake, shows the download display and runs the
    /// background downloader until it finishes. On no it requests the title and sets isGotoTitle.
    /// </summary>
    private IEnumerator DownloadAssetBundle()
    {
        DataFileNames files = new DataFileNames();
        files.Init(filenamesData);

        if (!GameData.Instance.playerData.isTutorialComplete())
        {
            DataFileNames files2 = new DataFileNames();
            files2.StartEdit();
            foreach (var file in files.files)
            {
                if (file.name.Contains("cardcharaspine/") ||
                    file.name.Contains("cardchara/card_chara_00997") ||
                    file.name.Contains("cardchara/card_chara_00998") ||
                    file.name.Contains("cardchara/card_chara_00999") ||
                    file.name.Contains("cardchara/card_chara_00014") ||
                    file.name.Contains("cardchara/card_chara_00075") ||
                    file.name.Contains("cardchara/card_chara_00085") ||
                    file.name.Contains("cardchara/card_chara_00102") ||
                    file.name.Contains("cardchara/card_chara_00747") ||
                    file.name.Contains("cardstill/character_still_00997") ||
                    file.name.Contains("cardstill/character_still_00998") ||
                    file.name.Contains("cardstill/character_still_00999") ||
                    file.name.Contains("cardstill/character_still_00014") ||
                    file.name.Contains("cardstill/character_still_00075") ||
                    file.name.Contains("cardstill/character_still_00085") ||
                    file.name.Contains("cardstill/character_still_00102") ||
                    file.name.Contains("cardstill/character_still_00747") ||
                    file.name.Contains("flash/") ||
                    file.name.Contains("sound/") ||
                    file.name.Contains("battlebg/") ||
                    file.name.Contains("village/"))
                {
                    files2.Edit_AddFile(file.sortID, file.name);
                }
            }
            files2.FinishEdit();
            files = files2;
        }

        // A single uncached file is enough to require the download prompt. A null file list means
        // no download.
        bool requireDownload = false;
        if (files.files != null)
        {
            foreach (var file in files.files)
            {
                if (!CachedData.IsExistCache(file.name))
                {
                    requireDownload = true;
                    break;
                }
            }
        }

        if (requireDownload)
        {
            var yesNo = new KTUIYesNo.Blocked();
            yield return StartCoroutine(yesNo.YesNo(
                LocalizationManager.instance.GetLocalizedValue("MSG_GENERAL_DIALOGBODY_DOWNLOAD"),
                null,
                KTUIYesNo.ButtonID.Yes,
                false));
            if (yesNo.isYes)
            {
                Screen.sleepTimeout = SleepTimeout.NeverSleep;

                int[] cardList = new int[] { 4, 5, 8, 9, 10, 13, 14, 19, 279, 289, 301, 465, 499, 567, 708, 1107, 1108, 1122, 1123, 1181 };
                // Ordering by a random key shuffles the list, and Take(5) keeps five of them.
                cardList = cardList.OrderBy(x => UnityEngine.Random.value).Take(5).ToArray();

                var multiAsync = new ResourceReadAsyncMulti();
                for (int i = 0; i < cardList.Length; i++)
                {
                    // The spine data for the chosen cards is read before the download display
                    // appears, which is then given the same card list.
                    multiAsync.Add("spine_" + i, CardCharaSpineReader.Instance.Get(ConstData.Instance.cardData[cardList[i]].nImageId), 1f);
                }

                if (!multiAsync.isFinish)
                {
                    yield return StartCoroutine(multiAsync.WaitForReadEnd());
                }


                var download = Instantiate(downloadPrefab);
                download.SetLoadingCats(cardList);

                BackDownloader backDownloader = new BackDownloader(files);
                StartCoroutine(backDownloader.Start());
                
                while (!backDownloader.isFinish)
                {
                    int nBackDownloadTotal;
                    int nBackDownloadRemain;
                    string strCurr;
					backDownloader.GetProgress(out nBackDownloadTotal, out nBackDownloadRemain, out strCurr);

                    // The bar shows the completed fraction. For example, a total of 40 with 10
                    // remaining shows (40 - 10) / 40 = 0.75.
                    download.SetProgress((float)(nBackDownloadTotal - nBackDownloadRemain) / nBackDownloadTotal);

                    yield return null;
                }
                yield return new WaitForSeconds(0.5f);

                // Restores the system sleep setting once the download has finished.
                Screen.sleepTimeout = SleepTimeout.SystemSetting;
            }
            else
            {
                CationGameController.Instance.SceneReply_GotoTitle();
                isGotoTitle = true;
            }
        }
    }
}
