/*
 * Shows one lane's participant counts and point balance and lets the player join that lane. Init
 * puts the player's side on the left when side is 1 or 2 and fills the bar with that side's share
 * of the lane points. During a session, pressing the gauge either asks to join, starting
 * WarJoinLane on yes, or goes straight to the prep scene if the player is already in battle.
 * WarJoinLane and the already-in-lane error both reach the prep scene through WarMain.OnJoinLane,
 * differing only in isFreshJoinLane.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class WarGauge : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI participantLeft;
    [SerializeField] private TextMeshProUGUI participantRight;
    [SerializeField] private Image pointsBar;

    /// <summary>
    /// 1-based lane number; lane - 1 indexes the per-lane arrays, and the value is what WarJoinLane
    /// sends.
    /// </summary>
    private int lane;

    public void Init(int lane)
    {
        this.lane = lane;

        WarPlayerData warPlayer = GameWorkData.Instance.warPlayer;
        WarDaimyoData[] warDaimyoDatas = WarMain.Instance.warDaimyoData;

        // Stays at half when neither side has points in this lane, which also avoids dividing by
        // zero.
        pointsBar.fillAmount = 0.5f;

        int totalPoints = warDaimyoDatas[0].laneWarPoint[lane - 1] + warDaimyoDatas[1].laneWarPoint[lane - 1];

        if (warPlayer.side == 1)
        {
            // The count is wrapped in TextMeshPro size tags before being inserted into the
            // localized format.
            participantLeft.text = string.Format(LocalizationManager.GetValue("MSG_GENERAL_PEOPLE"), "<size=24>" + warDaimyoDatas[0].lanePlayerCount[lane - 1].ToString() + "</size>");
            participantRight.text = string.Format(LocalizationManager.GetValue("MSG_GENERAL_PEOPLE"), "<size=24>" + warDaimyoDatas[1].lanePlayerCount[lane - 1].ToString() + "</size>");

            if (totalPoints != 0)
            {
                // The float cast keeps the ratio fractional: lane points 300 and 100 give 0.75
                // here, and 0.25 for a player on the other side.
                pointsBar.fillAmount = (float)warDaimyoDatas[0].laneWarPoint[lane - 1] / totalPoints;
            }
        }
        else
        {
            participantLeft.text = string.Format(LocalizationManager.GetValue("MSG_GENERAL_PEOPLE"), "<size=24>" + warDaimyoDatas[1].lanePlayerCount[lane - 1].ToString() + "</size>");
            participantRight.text = string.Format(LocalizationManager.GetValue("MSG_GENERAL_PEOPLE"), "<size=24>" + warDaimyoDatas[0].lanePlayerCount[lane - 1].ToString() + "</size>");

            if (totalPoints != 0)
            {
                pointsBar.fillAmount = (float)warDaimyoDatas[1].laneWarPoint[lane - 1] / totalPoints;
            }
        }
    }

    public void OnPushButton(string name)
    {
        if (name == "Gauge")
        {
            if (GameWorkData.Instance.warInfo.status == WarStatus.IN_SESSION)
            {
                if(GameWorkData.Instance.warPlayer.battleStatus == WarBattlePlayerStatus.NOT_IN_BATTLE)
                {
                    // Passes this game object and the WarJoinLane name to the dialog as its
                    // callback target.
                    KTUIRoot.YesNo(LocalizationManager.GetValue("MSG_GENERAL_JOIN_BATTLE"), LocalizationManager.GetValue("MSG_WAR_DIALOGBODY_JOIN_LANE"), gameObject, "WarJoinLane");
                }
                else
                {
                    CationGameController.Instance.SceneReply_WarPrep();
                }
            }
            else
            {
                KTUIRoot.Confirm(LocalizationManager.GetValue("MSG_GENERAL_JOIN_BATTLE"), LocalizationManager.GetValue("MSG_WAR_DIALOGBODY_CANNOT_PARTICIPATE"));
            }
        }
    }

    IEnumerator WarJoinLane()
    {
        AsyncProcess asyncProcess = new AsyncProcess(new AsyncProcess_Network<NetworkSendData_WarJoinLane, NetworkReceiveData_WarJoinLane>(new NetworkSendData_WarJoinLane(lane)));
        yield return asyncProcess.WaitEnd();
        if (asyncProcess.isSuccess)
        {
            AsyncProcess_ResultData_Network<NetworkReceiveData_WarJoinLane> asyncResult = (AsyncProcess_ResultData_Network<NetworkReceiveData_WarJoinLane>)asyncProcess.GetResult(0);
            GameWorkData.Instance.warInfo.RecieveData(asyncResult.recieveData.wid);
            GameWorkData.Instance.warPlayer.RecieveData(asyncResult.recieveData.wpd);
            GameWorkData.Instance.warOpponentList.RecieveData(asyncResult.recieveData.wpod);
            // Marks a new join; the already-in-lane branch sets it false before taking the same
            // route.
            CationWarPrepController.isFreshJoinLane = true;
            // The prep scene is opened through WarMain's OnJoinLane, which receives the scene
            // change as a callback.
            WarMain.Instance.OnJoinLane(CationGameController.Instance.SceneReply_WarPrep);
        }
        else
        {
            E_ERROR errorCode = (E_ERROR)asyncProcess.m_nErrorCode;
            switch (errorCode)
            {
                case E_ERROR.WAR_NOT_IN_SESSION:
                    KTUIRoot.Confirm(LocalizationManager.GetValue("MSG_GENERAL_WAR"), LocalizationManager.GetValue("MSG_WAR_DIALOGBODY_CANNOT_PARTICIPATE"));
                    break;
                case E_ERROR.WAR_PLAYER_ALREADY_IN_LANE:
                    CationWarPrepController.isFreshJoinLane = false;
                    WarMain.Instance.OnJoinLane(CationGameController.Instance.SceneReply_WarPrep);
                    break;

                default:
                    CationGameController.Instance.SceneReply_Error_GotoTitle(asyncProcess.m_nErrorCode);
                    break;
            }
            yield break;
        }
    }
}
