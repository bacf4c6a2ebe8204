/*
 * Window that opens itself on start and right away requests the account's data-continue code. On
 * success it shows the player id, the password and the expiry inside the body text; on failure the
 * body shows a red dash instead. Close exits, and OnExit closes the window's parent object.
 */
using UnityEngine;
using TMPro;

using System.Collections;
using System.Collections.Generic;

public class AccountLoadDetailsController : KTUIWindowBase
{
    public TMP_Text playerIdValue = null;
    public TMP_Text passwordValue = null;
    public TMP_Text bodyText = null;

    public GameObject objWindowParent = null;

    protected override void OnAwake()
    {
        base.OnAwake();
    }

    protected override void OnStart()
    {
        base.OnStart();
        this.objWindowParent.Open(SE_ID.Default);

        StartCoroutine(GetDataContinueCode());
    }

    protected override void OnExit()
    {
        this.gameObject.CloseDirect(this.objWindowParent);
    }

    void OnPushButton(string name)
    {
        
            if (name == "Close")
            {
                Exit();
            }
        
    }

    IEnumerator GetDataContinueCode()
    {
        AsyncProcess asyncProcess = new AsyncProcess(new AsyncProcess_Network<NetworkSendData_GetDataContinueCode, NetworkReceiveData_GetDataContinueCode>(new NetworkSendData_GetDataContinueCode()));
        yield return asyncProcess.WaitEnd();

        if (!asyncProcess.isSuccess)
        {
            // On failure the id and password texts keep whatever they held before.
            bodyText.text = string.Format(LocalizationManager.instance.GetLocalizedValue("MSG_PLAYER_DIALOGBODY_TRANSFER_CHECK_ID"), "<#ff3a25>-</color>");
        }
        else
        {
            AsyncProcess_ResultData_Network<NetworkReceiveData_GetDataContinueCode> re = asyncProcess.GetResult(0) as AsyncProcess_ResultData_Network<NetworkReceiveData_GetDataContinueCode>;

            this.playerIdValue.text = re.recieveData.uid;
            this.passwordValue.text = re.recieveData.pw;
            // The expiry value is wrapped in a red color tag, the same way the failure dash is.
            bodyText.text = string.Format(LocalizationManager.instance.GetLocalizedValue("MSG_PLAYER_DIALOGBODY_TRANSFER_CHECK_ID"), "<#ff3a25>" + re.recieveData.exp + "</color>");


        }
    }
}
