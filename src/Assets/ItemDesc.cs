/*
 * Fills an item detail panel and acts on its shop and use buttons. UpdateItemDesc sets the name,
 * description, count and expiry, shows the buttons by reward type and item id, and adds an item
 * image under item. It keeps rewardTypeEnum and rewardId so OnPushButton can route to the shop,
 * the card menu or a lottery. For food recovery tickets it opens a billing dialog instead, and
 * refreshes the count once that dialog is destroyed.
 */
using System.Collections;
using TMPro;
using UnityEngine;

public class ItemDesc : ExMonoBehaviour {

	[SerializeField] LocalizationResponder itemName = default;

	[SerializeField] LocalizationResponder description = default;

	[SerializeField] TMP_Text currentAmt = default;

	[SerializeField] GameObject item = default;

	[SerializeField] GameObject PrefabItemImage = default;

	[SerializeField] LocalizationResponder expiryText = default;

	[SerializeField] GameObject btnToShop = default;

	[SerializeField] GameObject btnUse = default;

	[SerializeField] GameObject PrefabBillingDialog = default;

	/// <summary>
	/// Written by UpdateItemDesc and read by OnPushButton, so UpdateItemDesc must run first.
	/// </summary>
	private RewardTypeEnum rewardTypeEnum { get; set; }
	private int rewardId { get; set; }

	public void UpdateItemDesc(RewardTypeEnum rewardTypeEnum, int rewardId, int currAmt, string expiry) {
		this.rewardTypeEnum = rewardTypeEnum;
		this.rewardId = rewardId;
		RewardItem rewardItem = new RewardItem(this.rewardTypeEnum, this.rewardId);
		itemName.key = rewardItem.getRewardItemNameLabel();
		if (rewardTypeEnum == RewardTypeEnum.KOBAN) {
			// KOBAN descriptions take the paid and unpaid counts as format arguments.
			description.setKey(
				rewardItem.getRewardItemDescriptionLabel(),
				GameData.Instance.playerData.nKobanPaid,
				GameData.Instance.playerData.nKobanNonPaid);
		} else {
			description.key = rewardItem.getRewardItemDescriptionLabel();
		}
		// "#,##0" groups thousands: 12345 shows "12,345", 0 shows "0".
		currentAmt.text = currAmt.ToString("#,##0");
		// A null or empty expiry hides the expiry text.
		if (!string.IsNullOrEmpty(expiry)) {
			expiryText.setKey("MSG_GENERAL_ITEM_EXPIRY", expiry);
		} else {
			expiryText.gameObject.SetActive(false);
		}

		// The shop button shows for the trainer types, KOBAN and the shop ticket only.
		switch (rewardTypeEnum) {
			case RewardTypeEnum.LIMIT_BREAK_TRAINER:
			case RewardTypeEnum.REFINE_TRAINER:
			case RewardTypeEnum.KOBAN:
				btnToShop.SetActive(true);
				break;
			case RewardTypeEnum.ITEM:
				if (rewardId == (int)ItemType.SHOP_TICKET) {
					btnToShop.SetActive(true);
				} else {
					btnToShop.SetActive(false);
				}
				break;
			case RewardTypeEnum.TRAINER:
				btnToShop.SetActive(false);
				break;
			default:
				btnToShop.SetActive(false);
				break;
		}

		// The use button shows for TRAINER and for the ticket ids listed; these are the same ids
		// OnPushButton routes on UseBtn.
		switch (rewardTypeEnum) {
			case RewardTypeEnum.ITEM:
				if (rewardId == (int)ItemType.GACHA_LIMIT_BREAK_TICKET ||
					rewardId == (int)ItemType.GACHA_REFINE_TICKET ||
					rewardId == (int)ItemType.EXISTING_GACHA_LIMIT_BREAK_TICKET ||
					rewardId == (int)ItemType.EXISTING_GACHA_REFINE_TICKET ||
					rewardId == (int)ItemType.TRAINER_PACK ||
					rewardId == (int)ItemType.FOOD_RECOVERY_SMALL_TICKET ||
					rewardId == (int)ItemType.FOOD_RECOVERY_MED_TICKET ||
					rewardId == (int)ItemType.FOOD_RECOVERY_LARGE_TICKET) {
					btnUse.SetActive(true);
				} else {
					btnUse.SetActive(false);
				}
				break;
			case RewardTypeEnum.TRAINER:
				btnUse.SetActive(true);
				break;
			default:
				btnUse.SetActive(false);
				break;
		}

		// A new image is made on every call and parented with worldPositionStays false, so it
		// takes item's local layout.
		var itemImage = Instantiate(PrefabItemImage);
		itemImage.GetComponent<RewardItemRoundController>().rewardType = rewardTypeEnum;
		itemImage.GetComponent<RewardItemRoundController>().rewardId = rewardId;
		itemImage.GetComponent<RewardItemRoundController>().init();
		itemImage.transform.SetParent(item.transform, false);

	}

	public void OnPushButton(string name) {
		if (name == "ShopBtn") {
			switch (rewardTypeEnum) {
				case RewardTypeEnum.TRAINER:
				case RewardTypeEnum.LIMIT_BREAK_TRAINER:
				case RewardTypeEnum.REFINE_TRAINER:
				case RewardTypeEnum.KOBAN:
					CationGameController.Instance.SceneReply_ShopMain();
					break;
				case RewardTypeEnum.ITEM:
					if (rewardId == (int)ItemType.SHOP_TICKET) {
						CationGameController.Instance.SceneReply_ShopMain();
					}
					break;
			}
			// Set on every ShopBtn press, whichever branch ran above.
			ShopMain.backScene = CationGameController.GameScene.ItemMain;

		} else if (name == "UseBtn") {
			switch (rewardTypeEnum) {
				case RewardTypeEnum.TRAINER:
					CationGameController.Instance.SceneReply_CardMenu();
					break;
				case RewardTypeEnum.LIMIT_BREAK_TRAINER:
					CationGameController.Instance.SceneReply_Lottery(0);//0:身売りガチャを指定
					break;
				case RewardTypeEnum.ITEM:
					// Both gacha tickets open the same lottery as LIMIT_BREAK_TRAINER.
					if (rewardId == (int)ItemType.GACHA_LIMIT_BREAK_TICKET || rewardId == (int)ItemType.GACHA_REFINE_TICKET) {
						CationGameController.Instance.SceneReply_Lottery(0);
					} else if (rewardId == (int)ItemType.EXISTING_GACHA_LIMIT_BREAK_TICKET || rewardId == (int)ItemType.EXISTING_GACHA_REFINE_TICKET || rewardId == (int)ItemType.TRAINER_PACK) {
						CationGameController.Instance.SceneReply_CardMenu();
					} else if (rewardId == (int)ItemType.FOOD_RECOVERY_SMALL_TICKET || rewardId == (int)ItemType.FOOD_RECOVERY_MED_TICKET || rewardId == (int)ItemType.FOOD_RECOVERY_LARGE_TICKET) {
						StartCoroutine(openFoodBillingDialog((ItemType)rewardId)); //食料回復アイテムの場合はここから購入ダイアログを開いて使用
					}
					break;
			}
		}
	}

	/// <summary>
	/// Opens the billing dialog, waits until it is closed, then reads the matching food count again
	/// so the shown amount matches after a purchase or use.
	/// </summary>
	IEnumerator openFoodBillingDialog(ItemType itemType) {
		GameObject billingDialog = Instantiate(PrefabBillingDialog);

		// Checked once per frame; a destroyed Unity object compares equal to null, so this ends
		// when the dialog is destroyed.
		yield return new WaitUntil(() => { return billingDialog == null; });

		switch (itemType) {
			case ItemType.FOOD_RECOVERY_SMALL_TICKET:
				currentAmt.text = GameData.Instance.playerItemData.nFoodRecoverSmall.ToString("#,##0");
				break;
			case ItemType.FOOD_RECOVERY_MED_TICKET:
				currentAmt.text = GameData.Instance.playerItemData.nFoodRecoverMedium.ToString("#,##0");
				break;
			case ItemType.FOOD_RECOVERY_LARGE_TICKET:
				currentAmt.text = GameData.Instance.playerItemData.nFoodRecoverLarge.ToString("#,##0");
				break;
		}
	}

}
