/*
 * Window that lists koban products. On start it fetches the shop command data and passes it to
 * BillingItemDescList, which builds one row per entry and wires each row back to this controller.
 * A row's button calls BuyKoban, which confirms the amount, hands the purchase to IAPManager and
 * fetches the list again. Cancel closes the window, and LawBtn opens a separate legal notice
 * window.
 */
using System.Collections;
using TMPro;
using UnityEngine;

public class BillingDialogController : KTUIWindowBase
{
    [SerializeField]
    BillingItemDescList billingItemDescList;
    [SerializeField]
    TMP_Text kobanText;

    [SerializeField]
    GameObject PrefabBillingLawConfirm;
    [SerializeField]
    GameObject lawButton;    
    public GameObject objWindowParent;

    #region init
    protected override void OnStart()
    {
        base.OnStart();

        // The fetch runs alongside the window opening, so rows fill in after the window appears.
        StartCoroutine(GetKobanData());

        objWindowParent.Open();
    }
    protected override void OnExit()
    {
        gameObject.CloseDirect(objWindowParent);
    }
    #endregion

    public IEnumerator GetKobanData()
    {
        {
            var process = new AsyncProcess(new AsyncProcess_Network<NetworkSendData_GetShopKobanCommandData, NetworkReceiveData_GetShopKobanCommandData>(
                new NetworkSendData_GetShopKobanCommandData("bkc")));
            process.m_isFade = false;
            process.m_isShowProgress = false;
            // The request runs with no fade or progress display and is retried automatically up to
            // 3 times before it counts as failed.
            process.m_nAutoRetry = 3;

            yield return process.WaitEnd();

            if (process.isSuccess)
            {
                AsyncProcess_ResultData_Network<NetworkReceiveData_GetShopKobanCommandData> result =
                   process.GetResult(0) as AsyncProcess_ResultData_Network<NetworkReceiveData_GetShopKobanCommandData>;

                // A successful reply without data leaves the current list as it is.
                if (result.recieveData == null) { yield break; }

                // The array is sized to dtl and filled from it, one ShopData per entry.
                ShopData[] shopDataArray = new ShopData[result.recieveData.dtl.Length];
                shopDataArray.RecieveData(result.recieveData.dtl);
                billingItemDescList.updateBillingItemDesc(shopDataArray);
            }
            else
            {
                // A failed fetch sends the game back to the title with the error code.
                CationGameController.Instance.SceneReply_Error_GotoTitle(process.m_nErrorCode, true);
            }
        }

    }

    public void OnPushButton(string name)
    {
        if (name == "Cancel")
        {
            Exit();
        }
        else if (name == "LawBtn")
        {
            Instantiate(PrefabBillingLawConfirm);
        }
    }

    public IEnumerator BuyKoban(int id)
    {
        ConstBillingItemData billingItemData = ConstData.Instance.billingData[id];
        // The amount is shown with thousands separators, e.g. 12000 becomes "12,000".
        string bodyText = string.Format(LocalizationManager.instance.GetLocalizedValue("MSG_SHOP_DIALOGBODY_KOBAN_YN"), billingItemData.nAmount.ToString("#,##0"));


        KTUIYesNo.Blocked yesNo = new KTUIYesNo.Blocked();
        yield return StartCoroutine(yesNo.YesNo(LocalizationManager.instance.GetLocalizedValue("MSG_GENERAL_CONFIRM"),
                                         bodyText, null, KTUIYesNo.ButtonID.Yes));
        bool isOK = yesNo.isYes;

        if (isOK)
        {
            IAPManager.Instance.BuyKoban(billingItemData, this);
            // The list is fetched again right after the BuyKoban call returns, so rows pick up new
            // limits and purchase states.
            yield return StartCoroutine(GetKobanData());
        }
    }
}
