/*
 * Runs the war result scene: fetches the streak result from the server, then plays back each match
 * of the streak before showing the point gain. GetReady starts getWarStreakResult, which stores
 * the returned game, war and player data, builds one result row per match, and then starts
 * resultAnim. The player's total points are captured before the new player data is stored, and
 * resultAnim compares the new total against that value to show the gain.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using DG.Tweening;

public class CationWarResultController : SceneMainBase
{
    public static CationWarResultController Instance;

    public TMP_Text headerText;

    public GameObject streakText;
    public TMP_Text streakValue;

    public WarStatsController masterWarStats;
    public Transform warStatsPos;
    private WarStatsController warStats;

    public TMP_Text battlePointAddValue;
    /// <summary>
    /// Total war points from before this result was received; the baseline for the gain shown at
    /// the end.
    /// </summary>
    private int oldPoint;

    public WarBattleResultItemController masterWarBattleResultItem;
    public Transform content;
    List<WarBattleResultItemController> warBattleResultItems = new List<WarBattleResultItemController>();

    public CanvasGroup centerGrp;

    private WarBattleHistoryMatchDetailData[] matchDetails;

    private int streakCount;
    public Transform rewardSentText;

    protected override void OnAwake()
    {
        base.OnAwake();
        Instance = this;
    }

    protected override void OnStart()
    {
        base.OnStart();

        SoundManager.Instance.PlayBGM(BGM_PACK_ID.G_09);
    }

    protected override void GetReady()
    {
        headerText.text = string.Format(LocalizationManager.GetValue("MSG_WAR_LOCATION"), LocalizationManager.GetValue("MSG_MAP_POINT_" + GameWorkData.Instance.warInfo.mapPointId));

        StartCoroutine(getWarStreakResult());
    }

    /// <summary>
    /// Seconds between successive result rows entering.
    /// </summary>
    float resultInterval = 0.75f;
    IEnumerator resultAnim()
    {
        // Pre-incremented per row, so rows get -2, -1, 0, 1, 2 and so on. Clamped at zero and
        // multiplied by 161, the first three rows leave the list still, and each later row scrolls
        // it up by 161 (161, 322, ...).
        int count = -3;

        foreach (WarBattleResultItemController wbri in warBattleResultItems)
        {
            wbri.Enter();
            (content as RectTransform).DOAnchorPos3D(new Vector3(0, Mathf.Max(new float[] { 0, 161f * ++count, 0 })), 0.2f).SetDelay(0.2f).SetEase(Ease.InOutCirc);
            yield return new WaitForSeconds(resultInterval);
        }

        streakText.SetActive(streakCount > 0);
        
        // Example: 1200 before and 1350 now shows "+150"; with no gain, no text is set and the
        // stats are initialized with false.
        if(GameWorkData.Instance.warPlayer.totalWarPoint - oldPoint > 0)
        {
            battlePointAddValue.text = "+" + (GameWorkData.Instance.warPlayer.totalWarPoint - oldPoint);
            warStats.Init(GameWorkData.Instance.warPlayer, true);
        }
        else
        {
            warStats.Init(GameWorkData.Instance.warPlayer, false);
        }

        // Raycast blocking for the center group is turned on only after every row and the stats
        // are shown.
        centerGrp.blocksRaycasts = true;
    }

    #region UnityFunction
    private void OnApplicationPause(bool pauseStatus)
    {
        // When Return from App
        if (pauseStatus == false)
        {
            // On resume during a war, the scene is reloaded, which fetches the result again.
            if (GameWorkData.Instance.isWar)
            {
                CationGameController.Instance.ChangeScene(CationGameController.GameScene.WarResult);
            }
        }
    }
    #endregion

    #region MakeSceneHelper
    IEnumerator getWarStreakResult()
    {
        AsyncProcess asyncProcess = new AsyncProcess(new AsyncProcess_Network<NetworkSendData_GetWarStreakResult, NetworkReceiveData_GetWarStreakResult>(new NetworkSendData_GetWarStreakResult()));
        asyncProcess.m_isFade = false;
        asyncProcess.m_isShowProgress = true;
        yield return asyncProcess.WaitEnd();
        if (!asyncProcess.isSuccess)
        {
            // Also cleared on failure, so initial loading ends before the dialog or scene change.
            isInitialLoading = false;
            E_ERROR errorCode = (E_ERROR)asyncProcess.m_nErrorCode;
            switch (errorCode)
            {
                case E_ERROR.WAR_NOT_IN_SESSION:
                    KTUIConfirm.Blocked confirm = new KTUIConfirm.Blocked();
                    yield return StartCoroutine(confirm.Confirm(LocalizationManager.instance.GetLocalizedValue("MSG_WAR_DIALOGBODY_CANNOT_PARTICIPATE"), LocalizationManager.instance.GetLocalizedValue("MSG_GENERAL_WAR")));
                    CationGameController.Instance.SceneReply_WarMain();
                    break;
                default:
                    CationGameController.Instance.SceneReply_Error_GotoTitle(asyncProcess.m_nErrorCode);
                    break;
            }
            yield break;
        }

        AsyncProcess_ResultData_Network<NetworkReceiveData_GetWarStreakResult> asyncResult = (AsyncProcess_ResultData_Network<NetworkReceiveData_GetWarStreakResult>)asyncProcess.GetResult(0);
        GameData.Instance.RecieveData(asyncResult.recieveData.gd);
        GameWorkData.Instance.warInfo.RecieveData(asyncResult.recieveData.wid);
        // Order matters: the old total and the stats view are taken from the current player data
        // before RecieveData replaces it.
        oldPoint = GameWorkData.Instance.warPlayer.totalWarPoint;
        warStats = Instantiate(masterWarStats, warStatsPos);
        warStats.Init(GameWorkData.Instance.warPlayer);
        GameWorkData.Instance.warPlayer.RecieveData(asyncResult.recieveData.wpd);
        warStats.transform.localPosition = Vector3.zero;
        // Sized to the received list, then filled element by element by RecieveData.
        matchDetails = new WarBattleHistoryMatchDetailData[asyncResult.recieveData.mtdtl.Length];
        matchDetails.RecieveData(asyncResult.recieveData.mtdtl);
        streakCount = asyncResult.recieveData.stk;
        streakValue.text = streakCount.ToString();

        isInitialLoading = false;

        // One-second pause before the rows are built and animated.
        yield return new WaitForSeconds(1f);

        foreach (var md in matchDetails)
        {
            WarBattleResultItemController newWbri = Instantiate(masterWarBattleResultItem, content);
            warBattleResultItems.Add(newWbri);
            newWbri.Init(md);
        }

        StartCoroutine(resultAnim());
    }
    #endregion

    #region OnPushButtonEvent
    private void OnPushButton(string name)
    {
        if (name == "Back")
        {
            CationGameController.Instance.SceneReply_WarMain();
        }

        // Back and ToWar both return to the war main scene.
        if (name == "ToWar")
        {
            CationGameController.Instance.SceneReply_WarMain();
        }

        else if (name == "Help")
        {
            WebViewWindow.Open(LocalizationManager.GetValue("MSG_GENERAL_HOW_TO_PLAY"), WebAddress.getHelpUrl(WebAddress.HelpPages.War));
        }
    }
    #endregion
}
