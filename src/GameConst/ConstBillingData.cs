/*
 * Billing item row holding paid and non-paid amounts, per-store prices and product ids, and limit
 * and sale values, read and written in that order after the id. Static lookups search the global
 * billing table by store product id. The nPrice and strProductID properties return the Android
 * values.
 */
using UnityEngine;

public class ConstBillingItemData : ConstBaseData
{
    public int nAmount { get; set; }	// 課金でもらう額
    public int nPaidAmt { get; set; }	// 消費できる課金額
    public int nNonPaidAmt { get; set; }    // ゲーム内で入手できる通貨
    public int priceIOS { get; set; }   // IOS価格
    public int priceAndroid { get; set; }    // Android価格
    public string iOSProductId { get; set; }   // IOSの商品ID
    public string androidProductId { get; set; }    // Androidの商品ID
    public int nLimit { get; set; }		// 上限額
    public int nSale { get; set; }		// セール

    public ConstBillingItemData()
    {
    }


    protected override bool RW(DataRW data)
    {
        id = (int)data.RW_MS((uint)id);
        nAmount = (int)data.RW_MS((uint)nAmount);
        nPaidAmt = (int)data.RW_MS((uint)nPaidAmt);
        nNonPaidAmt = (int)data.RW_MS((uint)nNonPaidAmt);
        priceIOS = (int)data.RW_MS((uint)priceIOS);
        priceAndroid = (int)data.RW_MS((uint)priceAndroid);
        iOSProductId = data.RW(iOSProductId);
        androidProductId = data.RW(androidProductId);
        nLimit = (int)data.RW_MS((uint)nLimit);
        nSale = (int)data.RW_MS((uint)nSale);
        return true;
    }

    public static ConstBillingItemData SearchByAndroidProductID(string androidId)
    {
        // Linear search over the whole table that skips null slots and ids of 0 or less. The first
        // row whose product id matches the string exactly is returned, or null if none does.
        for (int i = 0; i < ConstData.Instance.billingData.Length; ++i)
        {
            ConstBillingItemData data = (ConstData.Instance.billingData)[i];
            if (data != null)
            {
                if (data.id > 0)
                {
                    if (data.androidProductId == androidId)
                    {
                        return data;
                    }
                }
            }
        }
        return null;
    }

    public static ConstBillingItemData SearchByIOSProductID(string iOSId)
    {
        for (int i = 0; i < ConstData.Instance.billingData.Length; ++i)
        {
            ConstBillingItemData data = (ConstData.Instance.billingData)[i];
            if (data != null)
            {
                if (data.id > 0)
                {
                    if (data.iOSProductId == iOSId)
                    {
                        return data;
                    }

                }
            }
        }
        return null;
    }

    /// <summary>
    /// Always returns the Android price, and strProductID below always returns the Android product
    /// id, whatever the running platform.
    /// </summary>
    public int nPrice
    {
        get
        {
            return priceAndroid;
        }
    }

    public string strProductID
    {
        get
        {
            return androidProductId;
        }
    }

    public string getItemNameLabel()
    {
        // The key uses the id padded to three digits: id 7 gives MSG_SHOP_ITEM_NAME_007, while
        // 1234 stays 1234.
        return "MSG_SHOP_ITEM_NAME_" + id.ToString("000");
    }

    public string getItemDescLabel()
    {
        return "MSG_SHOP_ITEM_DESCRIPTION_" + id.ToString("000");
    }
}
