/*
 * Shows one shop entry and lets the player pick how many packs to buy. ShopItemDescList
 * instantiates it and calls UpdateItemDesc, which stores the ShopData, resets the count to 1 and
 * fills the texts. OnStart reads that data, so UpdateItemDesc must run first. Add and Subtract
 * keep amount within the limit nLim - nCurc and redraw through UpdateButtons, while OnUpdate
 * recolors the count and sets the buy button every frame. Buy either opens the shortage prompt or
 * runs Confirm, which waits on ShopItemConfirmYesNo and, after a Yes, asks an ancestor to reload
 * the list.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ShopItemDesc : ExMonoBehaviour
{

    [SerializeField]
    private LocalizationResponder itemName;
    [SerializeField]
    private LocalizationResponder description;
    [SerializeField]
    private LocalizationResponder currentAmtHead;

    [SerializeField]
    private TMPro.TMP_Text price;
    [SerializeField]
    private TMPro.TMP_Text currentAmt;
    [SerializeField]
    private TMPro.TMP_Text amountText;

    [SerializeField]
    private GameObject item;
    [SerializeField]
    private GameObject PrefabItemImage;
    [SerializeField]
    private GameObject PrefabShopItemConfirmYesNo;
    [SerializeField]
    private GameObject btnSub;
    [SerializeField]
    private GameObject btnAdd;
    [SerializeField]
    private GameObject btnBuy;
    [SerializeField]
    private GameObject PrefabKobanLackConfirmYesNo;

    /// <summary>
    /// Packs chosen; it is 0 until UpdateItemDesc sets it to 1, and subAmount keeps it at 1 or
    /// more.
    /// </summary>
    private int amount { get; set; }
    public ShopData shopCommandData { get; set; }


    protected override void OnStart()
    {
        base.OnStart();

        // Expansion entries move the name to a fixed x position, keeping its y, and relabel the
        // current-amount heading.
        if (shopCommandData.getCategoryType() == KobanCategoryType.SHOP_EXPANSION)
        {
            itemName.GetComponent<RectTransform>().anchoredPosition = new Vector2(145, itemName.GetComponent<RectTransform>().anchoredPosition.y);
            currentAmtHead.key = "MSG_GENERAL_NOW";
        }
        UpdateButtons();
    }

    protected override void OnUpdate()
    {
        base.OnUpdate();

        // Runs every frame, so the buy button state set here overrides the one UpdateButtons sets.
        updateColorAmount();
    }

    public void OnPushButton(string name)
    {
        if (name == "Add")
        {
            addAmount();
            UpdateButtons();
        }
        else if (name == "Subtract")
        {
            subAmount();
            UpdateButtons();
        }
        else if(name == "BuyBtn")
        {
            // Example: nPrice 50 and amount 3 cost 150; with 149 koban the shortage prompt opens
            // and no confirm window is created.
            if (GameData.Instance.playerData.nKoban < shopCommandData.nPrice * amount)
            {
                GameObject shopItemYesNo = Instantiate(PrefabKobanLackConfirmYesNo);
            }
            else
            {
                StartCoroutine(Confirm());
            }
            
        }
    }

    public IEnumerator Confirm() {
        GameObject shopItemYesNo = Instantiate(PrefabShopItemConfirmYesNo);
        shopItemYesNo.GetComponent<ShopItemConfirmYesNo>().setShopItemData(shopCommandData, amount, shopCommandData.nPrice * amount);
        // Polls once per frame until the confirm window reports a button outcome through isSelect.
        while (!shopItemYesNo.GetComponent<ShopItemConfirmYesNo>().isSelect)
        {
            yield return null;
        }
        // isYes becomes true after any finished purchase request, so the reload is requested
        // whenever the request ended, whatever its status.
        if (shopItemYesNo.GetComponent<ShopItemConfirmYesNo>().isYes)
        {
            if (shopCommandData.getCategoryType() == KobanCategoryType.SHOP_ITEM)
            {
                // SendMessageUpwards calls a method of this name on this object and its ancestors,
                // private ones included; ShopItemDialogController has handlers of both names that
                // refetch the list, and DontRequireReceiver keeps the call silent when no receiver
                // exists.
                SendMessageUpwards("UpdateShopItemData", SendMessageOptions.DontRequireReceiver);
            }
            else if (shopCommandData.getCategoryType() == KobanCategoryType.SHOP_EXPANSION)
            {
                SendMessageUpwards("UpdateShopExpansionData", SendMessageOptions.DontRequireReceiver);
            }
        }
    }



    private void addAmount()
    {
        // Grows only while the next pack still fits in what is left. Example: with nNum 5, nLim
        // 100 and nCurc 88, 12 remain, so amount stops at 2 because 3 * 5 = 15 exceeds 12.
        if ((amount + 1) * (shopCommandData.nNum) <=
            (shopCommandData.nLim - shopCommandData.nCurc))
        {
            amount++;
        }
    }
    private void subAmount()
    {
        amount--;
        // Clamps at 1, so Subtract never yields a zero or negative count.
        if (amount <= 0)
        {
            amount = 1;
        }
    }

    /// <summary>
    /// 値の色を更新
    /// </summary>
    private void updateColorAmount()
    {
        // Over the remaining limit, the buy button is disabled and the first color is used.
        // Otherwise the button is enabled, and the color shows whether the player's koban covers
        // nPrice * amount.
        if (amount * (shopCommandData.nNum) > (shopCommandData.nLim - shopCommandData.nCurc))
        {
            amountText.color = new Color32(255, 251, 241, 255);
            btnBuy.GetComponent<KTUIButton>().disable = true;
        }
        else
        {
            btnBuy.GetComponent<KTUIButton>().disable = false;

            if (GameData.Instance.playerData.nKoban < shopCommandData.nPrice * amount)
            {
                amountText.color = new Color32(253, 80, 57, 255);
            }
            else
            {
                amountText.color = new Color32(255, 251, 241, 255);
            }
        }
    }

    private void UpdateButtons()
    {
        if (amount <= 1)
        {
            btnSub.GetComponent<KTUIButton>().disable = true;
        }
        else
        {
            btnSub.GetComponent<KTUIButton>().disable = false;
        }

        // Same test as addAmount, so the Add button is disabled exactly when another press would
        // change nothing.
        if ((amount + 1) * (shopCommandData.nNum) <= (shopCommandData.nLim - shopCommandData.nCurc))
        {
            btnAdd.GetComponent<KTUIButton>().disable = false;
        }
        else
        {
            btnAdd.GetComponent<KTUIButton>().disable = true;
        }
        if (amount <= 0)
        {
            btnBuy.GetComponent<KTUIButton>().disable = true;
        }
        else
        {
            btnBuy.GetComponent<KTUIButton>().disable = false;
        }

        // The shown count is items, not packs: amount 2 with nNum 5 displays "10".
        amountText.text = (amount * (shopCommandData.nNum)).ToString("#,##0");
        price.text = (shopCommandData.nPrice * amount).ToString("#,##0");
    }

    public void UpdateItemDesc(ShopData kobanCommandData)
    {
        shopCommandData = kobanCommandData;
        itemName.key = kobanCommandData.getShopItemNameLabel();
        description.key = kobanCommandData.getShopItemDescriptionLabel();
        
        // Each entry starts at one pack whenever its data is set.
        amount = 1;
        amountText.text = (amount * (shopCommandData.nNum)).ToString("#,##0");
        price.text = (shopCommandData.nPrice * amount).ToString("#,##0");
        currentAmt.text = shopCommandData.nCurc + "/" + shopCommandData.nLim;

        if (kobanCommandData.getCategoryType() == KobanCategoryType.SHOP_ITEM)
        {
            // Only shop items get an icon, built from the reward type and id and parented under
            // item without keeping its world position.
            GameObject img = Instantiate(PrefabItemImage);
            img.GetComponent<RewardItemRoundController>().rewardType = kobanCommandData.getRewardTypeEnum();
            img.GetComponent<RewardItemRoundController>().rewardId = kobanCommandData.getRewardTypeId();
            img.GetComponent<RewardItemRoundController>().init();
            img.transform.SetParent(item.transform, false);
        }
    }

}
