/*
 * A window that fetches the shop list for one category and hosts ShopItemDescList. init sets the
 * title and starts GetShopItemData, which requests the entries, turns them into ShopData and
 * rebuilds the list. The sort control and currSort apply only to shop items. UpdateShopItemData
 * and UpdateShopExpansionData run the same fetch again when a child entry reports a finished
 * purchase through SendMessageUpwards.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ShopItemDialogController : KTUIWindowBase
{

    [SerializeField]
    private ShopItemDescList shopItemDescList;

    [SerializeField]
    private LocalizationResponder title;

    public GameObject objWindowParent;

    [SerializeField]
    private TMPro.TMP_Text kobanText;
    [SerializeField]
    private TMPro.TMP_Text sortText;

    [SerializeField]
    private GameObject sortObj;

    public enum ShopItemSort
    {
        Name,
        Amount,
        PriceIncreasing,
    }
    /// <summary>
    /// Starts at Name, the enum's first value, and survives refetches, so a reload keeps the chosen
    /// order.
    /// </summary>
    private ShopItemSort currSort;

    protected override void OnAwake()
    {
        base.OnAwake();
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
    
    public void init(KobanCategoryType kobanCategoryType)
    {
        if(kobanCategoryType == KobanCategoryType.SHOP_ITEM)
        {
            title.key = "MSG_SHOP_DIALOGHEADER_ITEM";
        }
        else if(kobanCategoryType == KobanCategoryType.SHOP_EXPANSION)
        {
            title.key = "MSG_SHOP_EXPAND";
        }
        // Other category values leave the title unchanged and still start a fetch.
        StartCoroutine(GetShopItemData(kobanCategoryType));
    }

    private IEnumerator GetShopItemData(KobanCategoryType kobanCategoryType)
    {
        string type = string.Empty;
        if (kobanCategoryType == KobanCategoryType.SHOP_ITEM)
        {
            type = "itc";
        }else if (kobanCategoryType == KobanCategoryType.SHOP_EXPANSION)
        {
            type = "exc";
        }

        AsyncProcess asyncProcess = new AsyncProcess(new AsyncProcess_Network<NetworkSendData_GetShopKobanCommandData, NetworkReceiveData_GetShopKobanCommandData>(new NetworkSendData_GetShopKobanCommandData(type)));
        // This request shows no fade and no progress display, and it retries up to three times.
        asyncProcess.m_isFade = false;
        asyncProcess.m_isShowProgress = false;
        asyncProcess.m_nAutoRetry = 3;

        // 待つ
        yield return asyncProcess.WaitEnd();

        if (asyncProcess.isSuccess)
        {
            AsyncProcess_ResultData_Network<NetworkReceiveData_GetShopKobanCommandData> info = asyncProcess.GetResult(0) as AsyncProcess_ResultData_Network<NetworkReceiveData_GetShopKobanCommandData>;

            if (info.recieveData == null)
            {
                yield break;
            }

            // The array is sized to the received entries and filled by RecieveData before the list
            // is rebuilt.
            ShopData[] kobanDataList = new ShopData[info.recieveData.dtl.Length];
            kobanDataList.RecieveData(info.recieveData.dtl);
            shopItemDescList.updateShopItemDesc(kobanDataList);
            if (kobanCategoryType == KobanCategoryType.SHOP_ITEM)
            {
                // Only shop items are sorted; expansion entries keep the order they were received
                // in, and the sort control is left as it was.
                sortObj.SetActive(true);
                shopItemDescList.SortItems(currSort);
            }
        }
        else
        {
            // A failed fetch leaves the shop and passes the error code to the return to the title.
            CationGameController.Instance.SceneReply_Error_GotoTitle(asyncProcess.m_nErrorCode);
            yield break;
        }
    }

    /// <summary>
    /// Called by name through SendMessageUpwards from ShopItemDesc after a purchase request
    /// finishes.
    /// </summary>
    private void UpdateShopItemData()
    {
        StartCoroutine(GetShopItemData(KobanCategoryType.SHOP_ITEM));
    }

    private void UpdateShopExpansionData() {
        StartCoroutine(GetShopItemData(KobanCategoryType.SHOP_EXPANSION));
    }
    

    public void OnPushButton(string name)
    {
        if(name == "Cancel")
        {
            Exit();
        }else if (name == "Sort")
        {
            // Each press cycles Name → Amount → PriceIncreasing → Name, updates the label and
            // re-sorts the current entries without refetching.
            if (currSort == ShopItemSort.Name)
            {
                currSort = ShopItemSort.Amount;
                sortText.text = LocalizationManager.instance.GetLocalizedValue("MSG_SHOP_ITEM_SORT_QUANTITY");
            }
            else if (currSort == ShopItemSort.Amount)
            {
                currSort = ShopItemSort.PriceIncreasing;
                sortText.text = LocalizationManager.instance.GetLocalizedValue("MSG_SHOP_ITEM_SORT_PRICE");
            }
            else if (currSort == ShopItemSort.PriceIncreasing)
            {
                currSort = ShopItemSort.Name;
                sortText.text = LocalizationManager.instance.GetLocalizedValue("MSG_SHOP_ITEM_SORT_NAME");
            }
            shopItemDescList.SortItems(currSort);
        }
    }
}
