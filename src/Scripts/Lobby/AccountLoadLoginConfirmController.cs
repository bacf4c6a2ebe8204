/*
 * Confirmation window for loading an account. Init is called after instantiation with the values
 * to show, and it keeps the password in a private field. Confirm sends a data-continue request
 * with the shown id and that password. When sc is above 0, it saves the returned player id and
 * opens the done window. Every button press ends with Exit, whether or not the request worked.
 */
using UnityEngine;
using TMPro;

using System.Collections;

public class AccountLoadLoginConfirmController : KTUIWindowBase
{
    public GameObject objWindowParent = null;

    public TMP_Text playerIdValue = null;
    public TMP_Text playerNameValue = null;
    public TMP_Text levelValue = null;
    public TMP_Text kobanValue = null;

    public AccountLoadLoginDoneController masterLoginDone = null;

    /// <summary>
    /// Holds the password given to Init; it is only sent with the request, never shown.
    /// </summary>
    private string password = null;

    public void Init(string id, string name, string password, int lv, int kbp)
    {
        this.playerIdValue.text = id;
        this.playerNameValue.text = name;
        this.levelValue.text = lv.ToString();
        this.password = password;
        this.kobanValue.text = kbp.ToString();
    }

    protected override void OnAwake()
    {
        base.OnAwake();
    }

    protected override void OnStart()
    {
        base.OnStart();
        this.objWindowParent.Open(SE_ID.Default);
    }


    protected override void OnExit()
    {
        this.gameObject.CloseDirect(this.objWindowParent);
    }

    IEnumerator OnPushButton(string name)
    {
        if (name == "Confirm")
        {
            AsyncProcess asyncProcess = new AsyncProcess(
                new AsyncProcess_Network<NetworkSendData_ExecDataContinue, NetworkReceiveData_ExecDataContinue>(
                    new NetworkSendData_ExecDataContinue(playerIdValue.text, password)));

            yield return asyncProcess.WaitEnd();

            if (!asyncProcess.isSuccess)
            {
                CationGameController.Instance.SceneReply_Error_GotoTitle(asyncProcess.m_nErrorCode);
            }
            else
            {
                AsyncProcess_ResultData_Network<NetworkReceiveData_ExecDataContinue> re = asyncProcess.GetResult(0) as AsyncProcess_ResultData_Network<NetworkReceiveData_ExecDataContinue>;
                // With sc at 0 no done window opens, but the window still exits below.
                if (re.recieveData.sc > 0)
                {
                    NetConf.Instance.SavePlayerID(re.recieveData.player_id.ToString());

                    var loginDone = Instantiate(masterLoginDone);
                    // The level is parsed back from the text that Init wrote, so it round-trips as
                    // an int.
                    loginDone.Init(this.playerIdValue.text, playerNameValue.text, int.Parse(this.levelValue.text), re.recieveData.kbp);
                }
            }
        }


        Exit();
    }
}
