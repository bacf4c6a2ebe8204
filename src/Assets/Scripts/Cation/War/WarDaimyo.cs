/*
 * Fills one daimyo panel of the war screen and handles joining that daimyo's side. Init takes side
 * 1 (left) or 2 (right), resolves the daimyo ID from the shared war info, and fills sprites,
 * territory count and point totals from WarMain and GameWorkData. It also starts the rotating
 * speech line and the optional territory grid. Pressing Join opens a yes/no dialog that names the
 * WarJoinSide coroutine. That coroutine sends the side to the server and, on success, stores the
 * returned war, player and daimyo data before moving on to the joined view.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class WarDaimyo : MonoBehaviour
{
    [SerializeField] private Image nyamon;
    [SerializeField] private Image daimyoName;
    [SerializeField] private TextMeshProUGUI occupied;
    [SerializeField] private TextMeshProUGUI participant;
    [SerializeField] private TextMeshProUGUI totalPoints;
    [SerializeField] private TextMeshProUGUI todayPoints;
    [SerializeField] private TextMeshProUGUI speech;
    [SerializeField] private CardCharaIcon cardChara;
    [SerializeField] private WarGrid grid;

    /// <summary>
    /// 1 for the left daimyo, 2 for the right; side - 1 indexes WarMain's daimyo data array and the
    /// value is what WarJoinSide sends.
    /// </summary>
    private int side;
    private int daimyoID;
    /// <summary>
    /// 0 until the first SwitchSpeech call, then 1 to 3.
    /// </summary>
    private int speechID;

    public void Init(int side)
    {
        this.side = side;

        WarInfoData warInfo = GameWorkData.Instance.warInfo;
        WarPlayerData warPlayer = GameWorkData.Instance.warPlayer;
        WarDaimyoData warDaimyoData = WarMain.Instance.warDaimyoData[side - 1];

        this.daimyoID = side == 1 ? warInfo.daimyoLeft : warInfo.daimyoRight;

        // daimyoID is 1-based, so daimyoID - 1 indexes the sprite arrays.
        nyamon.sprite = WarMain.Instance.nyamon[daimyoID - 1];

        if (LocalizationManager.GetLanguage() == Language.ZH_TW)
        {
            // The larger name sprite is used only while the player's war side is 0.
            daimyoName.sprite = warPlayer.side == 0 ? WarMain.Instance.letterBigTW[daimyoID - 1] : WarMain.Instance.letterTW[daimyoID - 1];
        }
        else
        {
            daimyoName.sprite = warPlayer.side == 0 ? WarMain.Instance.letterBig[daimyoID - 1] : WarMain.Instance.letter[daimyoID - 1];
        }

        occupied.text = warInfo.GetTerritoryCount(side).ToString();
        // N0 formats with group separators and no decimals, e.g. 12345 becomes "12,345" under a
        // culture using commas.
        participant.text = string.Format(LocalizationManager.GetValue("MSG_GENERAL_PEOPLE"), warDaimyoData.totalPlayerCount.ToString("N0"));
        totalPoints.text = warDaimyoData.totalWarPoint.ToString("N0");
        todayPoints.text = warDaimyoData.todayWarPoint.ToString("N0");

        if (cardChara != null)
        {
            cardChara.faceID = ConstData.Instance.warDaimyoData[this.daimyoID].image_id;

            // speechID is nonzero once SwitchSpeech has run, so a later Init does not register a
            // second five-second repeat.
            if (speechID == 0)
            {
                InvokeRepeating("SwitchSpeech", 0f, 5f);
            }
        }

        if (grid != null)
        {
            grid.Init(side);
        }
    }

    public void OnPushButton(string name)
    {
        if (name == "Join")
        {
            if (GameWorkData.Instance.warInfo.status == WarStatus.IN_SESSION)
            {
                string text = string.Format(LocalizationManager.GetValue("MSG_WAR_DIALOGBODY_JOIN_SIDE"), LocalizationManager.GetValue("MSG_DAIMYO_NAME_" + daimyoID));
                KTUIRoot.YesNo(LocalizationManager.GetValue("MSG_DAIMYO_DAIMYO_" + daimyoID), text, gameObject, "WarJoinSide");
            }
            else
            {
                KTUIRoot.Confirm(LocalizationManager.GetValue("MSG_DAIMYO_DAIMYO_" + daimyoID) , LocalizationManager.GetValue("MSG_WAR_DIALOGBODY_CANNOT_PARTICIPATE"));
            }
        }
    }

    private void SwitchSpeech()
    {
        int tempID = 0;

        do
        {
            // Random.Range with ints excludes the upper bound, so this yields 1, 2 or 3; rerolling
            // on a match makes each switch show a different line.
            tempID = Random.Range(1, 4);
        }
        while (tempID == speechID);

        speechID = tempID;
        // e.g. daimyoID 2 and speechID 3 give the key MSG_WAR_DAIMYO_02_03.
        speech.text = LocalizationManager.GetValue("MSG_WAR_DAIMYO_" + daimyoID.ToString("00") + "_" + speechID.ToString("00"));
    }

    IEnumerator WarJoinSide()
    {
        AsyncProcess asyncProcess = new AsyncProcess(new AsyncProcess_Network<NetworkSendData_WarJoinSide, NetworkReceiveData_WarJoinSide>(new NetworkSendData_WarJoinSide(side)));
        asyncProcess.m_isFade = false;
        yield return asyncProcess.WaitEnd();
        if (asyncProcess.isSuccess)
        {
            AsyncProcess_ResultData_Network<NetworkReceiveData_WarJoinSide> asyncResult = (AsyncProcess_ResultData_Network<NetworkReceiveData_WarJoinSide>)asyncProcess.GetResult(0);
            // All three returned blocks are stored before TransitJoinWar, so the joined view reads
            // the updated state.
            GameWorkData.Instance.warInfo.RecieveData(asyncResult.recieveData.wid);
            GameWorkData.Instance.warPlayer.RecieveData(asyncResult.recieveData.wpd);
            WarMain.Instance.warDaimyoData.RecieveData(asyncResult.recieveData.wdad);
            WarMain.Instance.TransitJoinWar();
        }
        else
        {
            E_ERROR errorCode = (E_ERROR)asyncProcess.m_nErrorCode;
            switch (errorCode)
            {
                case E_ERROR.WAR_NOT_IN_SESSION:
                    KTUIRoot.Confirm(LocalizationManager.GetValue("MSG_GENERAL_WAR"), LocalizationManager.GetValue("MSG_WAR_DIALOGBODY_CANNOT_PARTICIPATE"));
                    break;
                case E_ERROR.WAR_PLAYER_ALREADY_IN_SIDE:
                    // The server already has the player on a side, so the war data is fetched
                    // again instead of showing an error.
                    WarMain.Instance.StartCoroutine(WarMain.Instance.GetWarData());
                    break;

                default:
                    CationGameController.Instance.SceneReply_Error_GotoTitle(asyncProcess.m_nErrorCode);
                    break;
            }
            yield break;
        }
    }
}
