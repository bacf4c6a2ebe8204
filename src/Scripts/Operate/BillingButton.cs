/*
 * Opens the koban billing dialog when pressed, after first asking the server whether an age check
 * is needed. The coroutines run in order. requestKobanShopCommands sets shouldConfirmAge from the
 * reply. Then either the dialog opens at once, or confirmDob leads the player through a notice, a
 * birth year and month picker and a final yes/no. After that, setDob sends the age and opens the
 * dialog when sc is non-zero.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BillingButton : MonoBehaviour
{
    [SerializeField]
    GameObject PrefabBillingDialog;
    [SerializeField]
    BillingAgeConfirmController PrefabBillingAgeConfirm;

    bool shouldConfirmAge;

    GameObject billingDialog;

    public void OnPushButton(string name)
    {
        // Only the dialog opened on the direct path is stored here; once that object is destroyed,
        // Unity's null comparison lets a new press start the flow again.
        if (billingDialog == null)
        {
            StartCoroutine(handleKobanProcess());
        }
    }

    IEnumerator handleKobanProcess()
    {
        // If the request fails, shouldConfirmAge keeps its earlier value, false on first use, so
        // the dialog opens without the age check.
        yield return requestKobanShopCommands();

        if (shouldConfirmAge)
        {
            yield return confirmDob();
        }
        else
        {
            billingDialog = Instantiate(PrefabBillingDialog);
        }
    }

    IEnumerator requestKobanShopCommands()
    {
        var cmdReq = new AsyncProcess(new AsyncProcess_Network<NetworkSendData_GetShopKobanCommandData, NetworkReceiveData_GetShopKobanCommandData>(new NetworkSendData_GetShopKobanCommandData("bkc")));
        cmdReq.m_isFade = true;
        yield return cmdReq.WaitEnd();

        if (cmdReq.isSuccess)
        {
            var data = ((cmdReq.GetResult(0) as AsyncProcess_ResultData_Network<NetworkReceiveData_GetShopKobanCommandData>).recieveData);
            // A blt of 0 is what turns the age check on.
            shouldConfirmAge = data.blt == 0;
        }
    }

    IEnumerator confirmDob()
    {
        var cfm = new KTUIConfirm.Blocked();
        yield return cfm.Confirm(LocalizationManager.GetValue("MSG_SHOP_DIALOGBODY_KOBAN"), LocalizationManager.GetValue("MSG_GENERAL_KOBAN_BUY"), null, KTUIYesNo.ButtonID.Yes);
        if (cfm.isConfirm)
        {
            var ageCfm = Instantiate<BillingAgeConfirmController>(PrefabBillingAgeConfirm);
            yield return ageCfm.WaitEnd();
            if (ageCfm.isYes)
            {
                var cfm2 = new KTUIYesNo.Blocked();
                string ageConfirmText = string.Format(LocalizationManager.GetValue("MSG_SHOP_DIALOG_KOBAN_CONFIRMATION_YN"), ageCfm.year, ageCfm.month);
                // The warning line is wrapped in a TextMeshPro color tag, so it shows in red below
                // the text naming the chosen year and month.
                yield return StartCoroutine(cfm2.YesNo(LocalizationManager.GetValue("MSG_GENERAL_KOBAN_BUY"), ageConfirmText + "\n<#ff3a25>" + LocalizationManager.GetValue("MSG_SHOP_DIALOG_KOBAN_CONFIRMATION_WARNING") + "</color>", null, KTUIYesNo.ButtonID.Yes));
                bool isOK = cfm2.isYes;
                if (isOK)
                {
                    // A No answer at any step ends the coroutine without sending an age or opening
                    // a dialog.
                    yield return setDob(ageCfm.year, ageCfm.month);
                }
            }
        }
    }

    IEnumerator setDob(int year, int month)
    {
        var dobReq = new AsyncProcess(new AsyncProcess_Network<NetworkSendData_SetAge, NetworkRecieveData_SetAge>(new NetworkSendData_SetAge(year, month)));
        dobReq.m_isFade = true;
        yield return dobReq.WaitEnd();

        if (dobReq.isSuccess)
        {
            var data = ((dobReq.GetResult(0) as AsyncProcess_ResultData_Network<NetworkRecieveData_SetAge>).recieveData);
            if (data.sc != 0)
            {
                // The dialog opens only when the request succeeded and sc is non-zero; this
                // instance is not stored in billingDialog.
                Instantiate(PrefabBillingDialog);
            }
        }
    }
}
