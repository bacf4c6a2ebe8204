/*
 * One purchasable or usable row in the recovery list, set up by the list in one of two modes:
 * UpdateKobanItemDesc for a koban shop entry, or UpdateItemDesc for a recovery ticket the player
 * holds. amount counts purchases or uses, num is the food gained per unit, and current caps ticket
 * uses at the owned count. Add and Subtract change amount and refresh the buttons. The action
 * button checks the koban balance, opens a koban or ticket confirm prefab, waits for it to be
 * destroyed, then asks an ancestor to refresh the list. isMaxed sets the limits from the current
 * food, stew or riceball totals.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class ShopFoodRecoverItemDesc : ExMonoBehaviour {
	public FoodType foodType;

	[SerializeField] LocalizationResponder itemName;
	[SerializeField] LocalizationResponder description;
	[SerializeField] TMP_Text         foodText;
	[SerializeField] TMP_Text         currentKobanTicketAmt;
	[SerializeField] TMP_Text         amountText;
	[SerializeField] GameObject       kobanHead;
	[SerializeField] GameObject       currAmtHead;
	[SerializeField] LocalizationResponder buyBtnText;
	[SerializeField] GameObject item;
	[SerializeField] GameObject PrefabItemImage;
	[SerializeField] GameObject PrefabFoodRecoverKobanYesNo;
	[SerializeField] GameObject PrefabFoodRecoverTicketYesNo;
	[SerializeField] GameObject btnSub;
	[SerializeField] GameObject btnAdd;
	[SerializeField] GameObject btnBuy;
	[SerializeField] GameObject              PrefabKobanLackConfirmYesNo;
	/// <summary>
	/// Units chosen. It stays 0 when the resource is already full or no tickets are owned, which
	/// disables the action button.
	/// </summary>
	private int amount { get; set; }
	private int num { get; set; }
	private int current { get; set; }
	private int kobanPrice { get; set; }

	public ShopData shopCommandData { get; set; }
	public RewardItem rewardItem { get; set; }


	protected override void OnStart() {
		base.OnStart();

		UpdateButtons();
	}

	public void OnPushButton(string name) {
		if (name == "Add") {
			addAmount();
			UpdateButtons();
		} else if (name == "Subtract") {
			subAmount();
			UpdateButtons();
		} else if (name == "Btn") {
			// check koban amount
			if (GameData.Instance.playerData.nKoban < kobanPrice * amount) {
				// open koban lack dialog
				GameObject obj = Instantiate(PrefabKobanLackConfirmYesNo);
			} else {
				if (shopCommandData != null) {
					if (GameData.Instance.playerData.nKoban < shopCommandData.nPrice * amount) {
						GameObject obj = Instantiate(PrefabKobanLackConfirmYesNo);
					} else {
						StartCoroutine(ConfirmUseKoban());
					}
				}
				else {
					StartCoroutine(ConfirmUseTicket());	
				}
			}
		}
	}

	public IEnumerator ConfirmUseKoban() {
		GameObject shopItemYesNo = Instantiate(PrefabFoodRecoverKobanYesNo);
		shopItemYesNo.GetComponent<ShopRecoverKobanYesNo>().foodType = foodType;
		shopItemYesNo.GetComponent<ShopRecoverKobanYesNo>().init(shopCommandData, amount, kobanPrice * amount, amount * num);
		// Unity's overloaded equality makes a destroyed GameObject compare equal to null, so this
		// loop ends once the dialog destroys itself.
		while (shopItemYesNo != null) { yield return null; }
		// Reaches ShopFoodRecoverDialogController.UpdateShopItemData when that component is on an
		// ancestor. DontRequireReceiver keeps a missing receiver from logging an error.
		this.SendMessageUpwards("UpdateShopItemData", SendMessageOptions.DontRequireReceiver);
	}

	public IEnumerator ConfirmUseTicket() {
		GameObject shopItemYesNo = Instantiate(PrefabFoodRecoverTicketYesNo);
		shopItemYesNo.GetComponent<ShopRecoverTicketYesNo>().init(rewardItem, amount, amount * num);
	
		while (shopItemYesNo != null) { yield return null; }
		this.SendMessageUpwards("UpdateShopItemData", SendMessageOptions.DontRequireReceiver);
	}

	void addAmount() {
		amount++;
		// Shows the food gained; for example, num 20 and amount 3 gives 60. On koban rows the
		// colour changes when nKoban can't cover nPrice * amount.
		this.amountText.text = (amount * num).ToString("#,##0");
		if (shopCommandData != null) {
			if (GameData.Instance.playerData.nKoban < shopCommandData.nPrice * amount) {
				amountText.color = new Color32(253, 80, 57, 255);
			}
			else {
				amountText.color = new Color32(255, 251, 241, 255);
			}
		}
	}

	void subAmount() {
		// There is no lower bound here. UpdateButtons disables Subtract at amount 1, so the button
		// cannot take it lower.
		amount--;
		this.amountText.text = (amount * num).ToString("#,##0");
		if (shopCommandData != null) {
			if (GameData.Instance.playerData.nKoban < shopCommandData.nPrice * amount) {
				amountText.color = new Color32(253, 80, 57, 255);
			}
			else {
				amountText.color = new Color32(255, 251, 241, 255);
			}
		}
	}

	void UpdateButtons() {
		// Subtract is disabled at one unit or fewer.
		if (amount <= 1) {
			btnSub.GetComponent<KTUIButton>().disable = true;
		} else {
			btnSub.GetComponent<KTUIButton>().disable = false;
		}

		// Add is disabled when the food already chosen reaches the cap. For example, nFood 70,
		// nMaxFood 100, num 10 and amount 3 gives 70 + 30 >= 100. Ticket rows also stop at the
		// owned count.
		if (isMaxed(amount * num)) {
			btnAdd.GetComponent<KTUIButton>().disable = true;
		} else {
			if (shopCommandData == null) {
				if (amount + 1 > current) {
					btnAdd.GetComponent<KTUIButton>().disable = true;
				} else {
					btnAdd.GetComponent<KTUIButton>().disable = false;
				}
			} else {
				btnAdd.GetComponent<KTUIButton>().disable = false;
			}
		}

		if (amount <= 0) {
			btnBuy.GetComponent<KTUIButton>().disable = true;
		} else {
			btnBuy.GetComponent<KTUIButton>().disable = false;
		}

		// This reset comes after the button states are set, so it only affects the labels below
		// and the next action.
		if (isMaxed()) {
			amount = 0;
		}

		// Ticket rows show the unit count; koban rows show the total price.
		if (shopCommandData == null) {
			foodText.text = amount.ToString("#,##0");
		} else {
			foodText.text = (amount * shopCommandData.nPrice).ToString("#,##0");
		}
		
		amountText.text = (amount * num).ToString("#,##0");
	}

	public void UpdateKobanItemDesc(ShopData kobanCommandData) {
		this.shopCommandData = kobanCommandData;
		// num, current and kobanPrice come from the shop entry. current only limits Add on ticket
		// rows.
		num = shopCommandData.nNum;
		current = shopCommandData.nCurc;
		kobanPrice = shopCommandData.nPrice;
		itemName.key = kobanCommandData.getShopItemNameLabel();
		description.key = kobanCommandData.getShopItemDescriptionLabel();
		currentKobanTicketAmt.text = GameData.Instance.playerData.nKoban.ToString("#,##0");
		
		// The image is built as a generic item reward, then its sprite is replaced with a fixed
		// reward sprite chosen by foodType.
		GameObject itemImage = Instantiate(PrefabItemImage);
		itemImage.GetComponent<RewardItemRoundController>().rewardType = RewardTypeEnum.ITEM;
		itemImage.GetComponent<RewardItemRoundController>().rewardId = 9;
		itemImage.GetComponent<RewardItemRoundController>().init();
		
		switch (foodType) {
			case FoodType.STEW:
				itemImage.GetComponent<RewardItemRoundController>().item.sprite = SpriteCorrecter.GetReward(47);
				break;
			
			case FoodType.RICEBALL:
				itemImage.GetComponent<RewardItemRoundController>().item.sprite = SpriteCorrecter.GetReward(50);
				break;
			
			case FoodType.FOOD:
				itemImage.GetComponent<RewardItemRoundController>().item.sprite = SpriteCorrecter.GetReward(46);
				break;
		}

		itemImage.transform.SetParent(item.transform, false);
		kobanHead.SetActive(true);
		buyBtnText.key = "MSG_GENERAL_BUY";
		// amount stays 0 when the resource is already full, which keeps Buy disabled on Start.
		if (!isMaxed()) {
			amount = 1;
		}
	}

	public void UpdateItemDesc(RewardTypeEnum rewardTypeEnum, int rewardId, int currAmt) {
		rewardItem = new RewardItem(rewardTypeEnum, rewardId);
		current = currAmt;

		Sprite spr = null;
		
		// Only reward IDs 7, 8 and 9 set num (to 10, 20 and 30) and their labels. Any other ID
		// leaves num at 0 and keeps the default sprite.
		if (rewardId == 7) {
			currentKobanTicketAmt.text = current.ToString("#,##0");
			num = 10;

			itemName.key = "MSG_SHOP_USE_RICE_TICKET_SMALL";
			description.key = "MSG_SHOP_USE_RICE_TICKET_SMALL_DESC";
			spr = SpriteCorrecter.GetReward(44);
		} else if (rewardId == 8) {
			currentKobanTicketAmt.text = current.ToString("#,##0");
			num = 20;

			itemName.key = "MSG_SHOP_USE_RICE_TICKET_MEDIUM";
			description.key = "MSG_SHOP_USE_RICE_TICKET_MEDIUM_DESC";
			spr = SpriteCorrecter.GetReward(45);
		} else if (rewardId == 9) {
			currentKobanTicketAmt.text = current.ToString("#,##0");
			num = 30;

			itemName.key = "MSG_SHOP_USE_RICE_TICKET_LARGE";
			description.key = "MSG_SHOP_USE_RICE_TICKET_LARGE_DESC";
			spr = SpriteCorrecter.GetReward(46);
		}

		GameObject itemImage = Instantiate(PrefabItemImage);
		itemImage.GetComponent<RewardItemRoundController>().rewardType = rewardTypeEnum;
		itemImage.GetComponent<RewardItemRoundController>().rewardId = rewardId;
		itemImage.GetComponent<RewardItemRoundController>().init();
		
		if (spr != null) {
			itemImage.GetComponent<RewardItemRoundController>().item.sprite = spr;
		}

		itemImage.transform.SetParent(item.transform, false);
		kobanHead.SetActive(false);
		buyBtnText.key = "MSG_GENERAL_USE";
		// A row starts at one use only if a ticket is owned and the resource is not already full.
		if (current > 0 && !isMaxed()) {
			amount = 1;
		}
		foodText.text = amount.ToString("#,##0");
	}

	/// <summary>
	/// With no argument this tests whether the resource is already at its cap; a positive addAmt
	/// tests whether adding that much food would reach it. Any foodType other than stew or riceball
	/// uses main food.
	/// </summary>
	bool isMaxed(int addAmt = 0) {
		switch (foodType) {
			case FoodType.STEW:
				return (addAmt + GameWorkData.Instance.wrestlePlayer.stew >= 20);
			case FoodType.RICEBALL:
				return (addAmt + GameWorkData.Instance.warPlayer.riceball >= 8);
			case FoodType.FOOD:
			default:
				return (addAmt + GameData.Instance.playerData.nFood >= GameData.Instance.playerData.nMaxFood);
		}
	}
}
