/*
 * Shows the result after food, stew or riceballs have been recovered. init fills the texts and
 * then opens the parent window itself, so objWindowParent and foodType must be set before init is
 * called. A non-null rewardItemUsed selects the ticket layout: the player's food against its
 * maximum, plus the ticket name and how many remain. A null one selects the koban layout, where
 * foodType picks the icon, message key and current/cap values, and the remaining koban balance is
 * shown. Close is the only button handled.
 */
using Modules.Monetization;
using Modules.Sound;
using UnityEngine;

public class ShopFoodRecoverConfirm : KTUIWindowBase {
	[SerializeField] LocalizationResponder recoverText;
	[SerializeField] TMPro.TMP_Text food;
	[SerializeField] TMPro.TMP_Text foodMax;
	[SerializeField] LocalizationResponder itemText;
	[SerializeField] TMPro.TMP_Text itemLeftText;
	[SerializeField] LocalizationResponder kobanLeftText;

	[HideInInspector]
	public GameObject objWindowParent;
	public GameObject foodIcon;
	public GameObject stewIcon;
	public GameObject riceballIcon;
	[HideInInspector]
	public FoodType foodType;

	protected override void OnAwake() {
		base.OnAwake();
	}

	protected override void OnStart() {
		base.OnStart();
	}

	protected override void OnExit() {
		gameObject.CloseDirect(objWindowParent);
	}

	public void init(int foodRecovered, RewardItem rewardItemUsed, int rewardItemLeft) {
		// The ticket path always reads the main food values, whatever foodType is, and leaves the
		// icons as the prefab had them.
		if (rewardItemUsed != null) {
			recoverText.setKey("MSG_SHOP_DIALOGBODY_AMOUNT_RECOVERED", foodRecovered.ToString("#,##0"));
			food.text = GameData.Instance.playerData.nFood.ToString("#,##0");
			foodMax.text = "/ " + GameData.Instance.playerData.nMaxFood.ToString("#,##0");

			itemText.gameObject.SetActive(true);
			itemText.key = rewardItemUsed.getRewardItemNameLabel();
			itemLeftText.gameObject.SetActive(true);
			// Joins the owned label and the formatted count with a full-width space.
			itemLeftText.text = LocalizationManager.instance.GetLocalizedValue("MSG_GENERAL_OWNED") + "　" +
								string.Format(LocalizationManager.instance.GetLocalizedValue("MSG_GENERAL_MAI_AMOUNT"), rewardItemLeft.ToString("#,##0"));
			kobanLeftText.gameObject.SetActive(false);
		} else {
			foodIcon.SetActive(foodType == FoodType.FOOD);
			stewIcon.SetActive(foodType == FoodType.STEW);
			riceballIcon.SetActive(foodType == FoodType.RICEBALL);
			switch (foodType) {
				case FoodType.STEW:
					recoverText.setKey("MSG_SHOP_DIALOGBODY_STEW_AMOUNT_RECOVERED", foodRecovered.ToString("#,##0"));
					food.text = GameWorkData.Instance.wrestlePlayer.stew.ToString("#,##0");
					// Stew is capped at 20 and riceballs at 8, the same limits that isMaxed in
					// ShopFoodRecoverItemDesc uses.
					foodMax.text = "/ " + ((short)20).ToString("#,##0");
					break;
				case FoodType.RICEBALL:
					recoverText.setKey("MSG_SHOP_DIALOGBODY_RICEBALL_AMOUNT_RECOVERED", foodRecovered.ToString("#,##0"));
					food.text = GameWorkData.Instance.warPlayer.riceball.ToString("#,##0");
					foodMax.text = "/ " + ((short)8).ToString("#,##0");
					break;
				case FoodType.FOOD:
					recoverText.setKey("MSG_SHOP_DIALOGBODY_AMOUNT_RECOVERED", foodRecovered.ToString("#,##0"));
					food.text = GameData.Instance.playerData.nFood.ToString("#,##0");
					foodMax.text = "/ " + GameData.Instance.playerData.nMaxFood.ToString("#,##0");
					break;
			}
			itemText.gameObject.SetActive(false);
			itemLeftText.gameObject.SetActive(false);
			kobanLeftText.gameObject.SetActive(true);
			// The koban balance is passed to the localization key as its argument.
			kobanLeftText.setKey("MSG_SHOP_DIALOGBODY_KOBAN_REMAINING", GameData.Instance.playerData.nKoban);
		}
		objWindowParent.Open();
	}

	public void OnPushButton(string name) {
		if (name == "Close") {
			Exit();
		}
	}
}
