/*
 * One row of the koban shop list. UpdateBillingItemDesc fills it from a ShopData entry plus the
 * constant billing data looked up by nCid: name, amount, price, purchase limit, sale period, icon,
 * discount badge, and whether the buy button works. BillingItemDescList sets controller when it
 * creates the row. OnPushButton passes the stored item id to that controller's BuyKoban, so Update
 * must have run before a press.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class BillingItemDesc : MonoBehaviour
{
    public LocalizationResponder itemName;
    public LocalizationResponder itemCount;
    public LocalizationResponder description;
    public LocalizationResponder timeLimit;
    public LocalizationResponder price;
    public TMP_Text priceText;
    public LocalizationResponder limit;
    public GameObject discount;
    public GameObject item;
    public KTUIButton btn;
    
    public GameObject PrefabItemImage;

    private ConstBillingItemData billingItemData;
    public BillingDialogController controller { get; set; }

    public void UpdateBillingItemDesc(ShopData billingItem)
    {

        billingItemData = ConstData.Instance.billingData[billingItem.nCid];

        
        itemName.key = billingItemData.getItemNameLabel();
        itemCount.setKey("MSG_GENERAL_MAI_AMOUNT", billingItemData.nAmount.ToString("0"));
        description.key = billingItemData.getItemDescLabel();


        // Price
        string priceStr = IAPManager.Instance.getProductLocalizedPriceStr(billingItemData);
        // The store's localized price is preferred; when it is null or empty, nPrice is shown with
        // separators instead, e.g. 1200 as "1,200".
        if (string.IsNullOrEmpty(priceStr))
        {
            priceText.text = string.Format(LocalizationManager.instance.GetLocalizedValue("MSG_GENERAL_PRICE_AMOUNT"), billingItemData.nPrice.ToString("#,##0"));
        } else
        {
            priceText.text = priceStr;
        }

        // Limit
        if (billingItem.bMaxReached)
        {
            // The limit text takes the first case that applies: maximum reached, then daily limit,
            // then a positive nLimit. If none applies, the parent of the limit line is hidden.
            limit.key = "MSG_SHOP_ALREADY_PURCHASED";
        }else if (billingItem.bDailyLimited)
        {
            limit.setKey("MSG_SHOP_DIALOGBODY_KOBAN_DAILY_LIMIT", billingItemData.nLimit);
        }
        else
        {
            if (billingItemData.nLimit > 0)
            {
                limit.setKey("MSG_GENERAL_X_TIMES_LIMIT", billingItemData.nLimit);
            }
            else
            {
                limit.transform.parent.gameObject.SetActive(false);
            }
        }

        // A sale period shows only when both dates are non-empty; each must match "yyyy/MM/dd
        // HH:mm:ss" exactly, or ParseExact throws FormatException.
        if (billingItem.dStartDate.Length > 0 && billingItem.dEndDate.Length > 0)
        {
            timeLimit.gameObject.SetActive(true);

            string timeStartStr = ((System.DateTime.ParseExact(billingItem.dStartDate, "yyyy/MM/dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture)).ToJPTimeString());
            string timeEndStr = ((System.DateTime.ParseExact(billingItem.dEndDate, "yyyy/MM/dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture)).ToJPTimeString());


            string dateStr = string.Format(LocalizationManager.instance.GetLocalizedValue("MSG_GENERAL_DATES"), timeStartStr, timeEndStr);
            timeLimit.setKey("MSG_SHOP_SALES_PERIOD", dateStr);
        }
        else
        {
            timeLimit.gameObject.SetActive(false);
        }


        // A new koban icon is created under item on every call.
        GameObject itemImage = Instantiate(PrefabItemImage);
        itemImage.GetComponent<RewardItemRoundController>().rewardType = RewardTypeEnum.KOBAN;
        itemImage.GetComponent<RewardItemRoundController>().init();
        itemImage.transform.SetParent(item.transform, false);

        // The discount badge is only ever hidden here, so it keeps its prefab state when nSale is
        // positive.
        if (billingItemData.nSale <= 0)
        {
            discount.SetActive(false);
        }

        // A product with nMax of 0 keeps its row, but its button is disabled.
        btn.disable = billingItem.nMax == 0;
    }

    public void OnPushButton(string name)
    {
        StartCoroutine(controller.BuyKoban(billingItemData.id));
    }
}
