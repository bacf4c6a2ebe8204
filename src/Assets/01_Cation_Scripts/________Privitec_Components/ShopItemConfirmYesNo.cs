/*
 * Asks the player to confirm a shop purchase, sends it to the server and then shows the result.
 * The caller instantiates the prefab and calls setShopItemData before the window starts. The Yes
 * button starts BuyItem, which posts the command id and pack count, refreshes GameData from the
 * reply, and opens a notice with a Close button when the purchase succeeds. isSelect and isYes
 * carry the outcome back: ShopItemDesc.Confirm polls isSelect each frame and reads isYes once it
 * turns true.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ShopItemConfirmYesNo : KTUIWindowBase
{

    public GameObject objWindowParent;

    [SerializeField]
    private LocalizationResponder titleText;
    [SerializeField]
    private LocalizationResponder bodyText;

    /// <summary>
    /// Kept from setShopItemData for two uses: the request in BuyItem, and the category check that
    /// picks the result message.
    /// </summary>
    private ShopData shopCommandData;
    /// <summary>
    /// Number of packs chosen, not items; each pack holds shopData.nNum items, so the item count
    /// shown is amount * nNum.
    /// </summary>
    private int amount;

    public bool isSelect { get; private set; }
    public bool isYes { get; private set; }

    protected override void OnAwake()
    {
        base.OnAwake();
        // Both flags start false, so a caller polling isSelect keeps waiting until a button
        // outcome sets it.
        isSelect = false;
        isYes = false;
    }

    protected override void OnStart()
    {
        base.OnStart();
        objWindowParent.Open(SE_ID.Default);
    }

    protected override void OnExit()
    {
        gameObject.CloseDirect(objWindowParent);
    }

    public void setShopItemData(ShopData shopData,int amount, int totalPrice)
    {
        shopCommandData = shopData;
        this.amount = amount;
        
        // Example: amount 3, nNum 10 and totalPrice 1500 fill the key with the localized item
        // name, "30" and "1,500", with the group separator taken from the current culture.
        bodyText.setKey("MSG_SHOP_DIALOGBODY_ITEM_YN", LocalizationManager.instance.GetLocalizedValue(shopCommandData.getShopItemNameLabel()), (amount * shopData.nNum).ToString("#,##0"), totalPrice.ToString("#,##0"));
    }
    public void OnPushButton(string name)
    {
        if (name == "No")
        {
            // No leaves isYes false, so the waiting caller asks for no reload.
            isSelect = true;
            Exit();
        }
        else if(name == "Yes")
        {
            StartCoroutine(BuyItem());
        }
    }

    private IEnumerator BuyItem()
    {
        // バックアップに送信する
        AsyncProcess asyncProcess = new AsyncProcess(new AsyncProcess_Network<NetworkSendData_ExecuteKobanCommand, NetworkReceiveData_ExecuteKobanCommand>(new NetworkSendData_ExecuteKobanCommand(shopCommandData.nCid,amount)));
        // A failed request is retried up to three times before isSuccess reports failure.
        asyncProcess.m_nAutoRetry = 3;

        // 待つ
        yield return asyncProcess.WaitEnd();

        bool bSuccess = false;
        int current = 0;
        int max = 0;

        if(asyncProcess.isSuccess)
        {
            AsyncProcess_ResultData_Network<NetworkReceiveData_ExecuteKobanCommand> info = asyncProcess.GetResult(0) as AsyncProcess_ResultData_Network<NetworkReceiveData_ExecuteKobanCommand>;

            if (info.recieveData == null)
            {
                yield break;
            }

            // GameData is refreshed from the reply before the status check, so it is updated even
            // when sc is not 1.
            GameData.Instance.RecieveData(info.recieveData.gd);

            if (info.recieveData.sc == 1)
            {
                bSuccess = true;
                current = info.recieveData.curc;
                max = info.recieveData.lim;
            }
        }
        else
        {
            CationGameController.Instance.SceneReply_Error_GotoTitle(asyncProcess.m_nErrorCode);
        }

        // The window closes and both flags are set after any finished request, success or not, so
        // the waiting caller is released and reloads whenever isYes is true.
        Exit();
		isSelect = true;
		isYes = true;
        if (bSuccess)
        {
            string titleMSG = string.Empty;
            string bodyMSG = string.Empty;
            object[] msgArgs = null;
            if (shopCommandData.getCategoryType() == KobanCategoryType.SHOP_ITEM)
            {                
                titleMSG = "MSG_GENERAL_CONFIRM";
                bodyMSG = "MSG_SHOP_DIALOGBODY_ITEM_YN_YES";
                msgArgs = new object[] { LocalizationManager.instance.GetLocalizedValue(shopCommandData.getShopItemNameLabel()), amount.ToString("#,##0"), current.ToString("#,##0"), max.ToString("#,##0") };
            }
            else if(shopCommandData.getCategoryType() == KobanCategoryType.SHOP_EXPANSION)
            {
                titleMSG = "MSG_GENERAL_CONFIRM";
                bodyMSG = "MSG_SHOP_DIALOGBODY_EXPAND_BUSHO_YN_YES";
                // Example: amount 2 and nNum 5 give total 10; with current 30 the second argument
                // becomes 20.
                int total = amount * shopCommandData.nNum;
                int buyPrice = current - total; // 今回利用した値の分
                msgArgs = new object[] { total.ToString("#,##0"), buyPrice.ToString("#,##0"), current.ToString("#,##0") };
            }

            string title = LocalizationManager.instance.GetLocalizedValue(titleMSG);
            string text = string.Format(LocalizationManager.instance.GetLocalizedValue(bodyMSG), msgArgs);
            KTUIConfirm confirm = KTUIRoot.Confirm(title, text, "MSG_GENERAL_CLOSE", TMPro.TextAlignmentOptions.Center);
            
        }

    }
    
}
