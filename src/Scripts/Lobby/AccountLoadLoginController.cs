/*
 * Account-load login window: on start it opens its parent window with an input prompt, and each
 * frame it keeps the confirm button disabled while a request is pending or either field is empty.
 * Confirm sends the player ID and password over the network and waits. A failed request goes to
 * the title error path. A reply with positive sc opens a confirmation window with the typed ID and
 * password plus the returned name, lvl and kbp, then exits. Otherwise input is re-enabled with a
 * retry prompt.
 */
using UnityEngine;

using TMPro;
using System.Collections;

public class AccountLoadLoginController : KTUIWindowBase
{
    public GameObject objWindowParent = null;
    public AccountLoadLoginConfirmController masterLoginConfirm = null;
    public TMP_InputField playerIdIF = null;
    public TMP_InputField passwordIF = null;
    public TMP_Text bodyText = null;

    public KTUIButton confirm = null;

    /// <summary>
    /// Set when a request starts and cleared only on an sc &lt;= 0 reply, so a second Confirm
    /// cannot send a duplicate request.
    /// </summary>
    private bool isRequesting = false;

    protected override void OnStart()
    {
        base.OnStart();
        this.objWindowParent.Open(SE_ID.Default);
        this.bodyText.text = LocalizationManager.instance.GetLocalizedValue("MSG_PLAYER_DIALOGBODY_TRANSFER_INPUT");
    }

    protected override void OnExit()
    {
        this.gameObject.CloseDirect(this.objWindowParent);
    }

    protected override void OnUpdate()
    {
        base.OnUpdate();
        // Recomputed every frame, so this overrides any earlier direct change to disable.
        this.confirm.disable = (this.isRequesting || string.IsNullOrEmpty(this.playerIdIF.text) || string.IsNullOrEmpty(this.passwordIF.text));
    }

    IEnumerator OnPushButton(string name)
    {
        
            if (name == "Confirm")
            {
                // Rechecked because a press can arrive before OnUpdate has disabled the button.
                if (string.IsNullOrEmpty(playerIdIF.text)
                    || string.IsNullOrEmpty(passwordIF.text)
                    || this.isRequesting)
                    yield break;

                this.isRequesting = true;
                this.confirm.disable = true;

                AsyncProcess asyncProcess = new AsyncProcess(
                    new AsyncProcess_Network<NetworkSendData_InputDataContinueCode, NetworkReceiveData_InputDataContinueCode>(
                        new NetworkSendData_InputDataContinueCode(this.playerIdIF.text, passwordIF.text)));

                yield return asyncProcess.WaitEnd();

                if (!asyncProcess.isSuccess)
                {
                    CationGameController.Instance.SceneReply_Error_GotoTitle(asyncProcess.m_nErrorCode);
                }
                else
                {
                    AsyncProcess_ResultData_Network<NetworkReceiveData_InputDataContinueCode> re = asyncProcess.GetResult(0) as AsyncProcess_ResultData_Network<NetworkReceiveData_InputDataContinueCode>;

                    // For example, sc 0 or below takes the retry branch and keeps this window
                    // open.
                    if (re.recieveData.sc > 0)
                    {
                        var loginConfirm = Instantiate(masterLoginConfirm);
                        loginConfirm.Init(this.playerIdIF.text, re.recieveData.name, this.passwordIF.text, re.recieveData.lvl, re.recieveData.kbp);

                        Exit();
                    }
                    else
                    {
                        this.isRequesting = false;
                        this.confirm.disable = false;
                        bodyText.text = LocalizationManager.instance.GetLocalizedValue("MSG_PLAYER_DIALOGBODY_TRANSFER_INPUT_AGAIN");
                    }

                }
            }
            else
            {
                // Every button name other than Confirm just closes the window.
                Exit();
            }
        
    }
}
