/*
 * Builds the item list screen. A tab button calls changeTab, which moves the highlight, removes
 * every row under content and refills it with header and item prefabs for that tab. Each builder
 * reads current counts from GameData and adds rows in a fixed order. Some sections add a
 * not-available row when nothing in them is owned. The back button returns to the scene held in
 * the static backScene, which this class only reads.
 */
using DG.Tweening;
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ItemMain : SceneMainBase
{
	/// <summary>
	/// The values double as indexes into selectedTabs, so the tab objects must be in this order.
	/// </summary>
	enum ItemTabType { RESOURCE, TICKET, RECOVER, TRAINER, OTHERS }
	/// <summary>
	/// Being static, it keeps its value after this screen is destroyed.
	/// </summary>
	public static CationGameController.GameScene backScene = CationGameController.GameScene.None;
    const int NUMTABS = 5;
    ItemTabType displayItemType = ItemTabType.RESOURCE;
	ItemDesc[][] itemLists;

	[SerializeField] KTUIButton[] itemTabs;
	[SerializeField] GameObject[] selectedTabs;

	public Transform content;
	public GameObject PrefabHeader;
	public GameObject PrefabItem;
	public GameObject PrefabItemNotAvailable;

	/// <summary>
	/// The screen opens on the resource tab, matching the starting value of displayItemType.
	/// </summary>
	protected override void OnStart()
	{
		base.OnStart();

		itemLists = new ItemDesc[NUMTABS][];

		showResourceItems();
	}

	private void addHeader(string label)
	{
		var header = Instantiate(PrefabHeader);
		header.transform.SetParent (content, false);
		// The header is set through its localization key rather than as literal text.
		header.FindFromNameInChild ("Text").GetComponent<LocalizationResponder>().key = label;
	}

	private void addItem(RewardTypeEnum rewardTypeEnum, int rewardId, int amount, string expiry)
	{
		var item = Instantiate(PrefabItem);
		item.transform.SetParent (content, false);
		// expiry is passed through unchanged, and every caller here passes an empty string.
		item.GetComponent<ItemDesc> ().UpdateItemDesc (rewardTypeEnum, rewardId, amount, expiry);
	}

	private void addItemNotAvailable()
	{
		var item = Instantiate(PrefabItemNotAvailable);
		item.transform.SetParent (content, false);
	}

	/// <summary>
	/// Every resource row is added even when its count is zero, so this tab never shows the
	/// not-available row. Property ids 1 to 5 map to the five element counters.
	/// </summary>
	private void showResourceItems()
	{

		addHeader ("MSG_GENERAL_REWARD_NAME_01");
		addItem (RewardTypeEnum.KOBAN, 0, GameData.Instance.playerData.nKoban, string.Empty);

		addHeader ("MSG_GENERAL_REWARD_NAME_05");
		addItem (RewardTypeEnum.NYAPO, 0, GameData.Instance.playerData.nLotteryPoint, string.Empty);

		addHeader ("MSG_GENERAL_REWARD_NAME_04");
		addItem (RewardTypeEnum.ZENI, 0, GameData.Instance.playerData.nZeni, string.Empty);

		addHeader ("MSG_GENERAL_REWARD_NAME_06");
		addItem (RewardTypeEnum.PROP, 1, GameData.Instance.playerData.nPropFire, string.Empty);
		addItem (RewardTypeEnum.PROP, 2, GameData.Instance.playerData.nPropEarth, string.Empty);
		addItem (RewardTypeEnum.PROP, 3, GameData.Instance.playerData.nPropWind, string.Empty);
		addItem (RewardTypeEnum.PROP, 4, GameData.Instance.playerData.nPropWater, string.Empty);
		addItem (RewardTypeEnum.PROP, 5, GameData.Instance.playerData.nPropSky, string.Empty);
	}

	private void showRecoverItems()
	{
		// available stays true until a positive count is found, and if it is still true at the end
		// the not-available row is added.
		bool available = true;

		addHeader ("MSG_GENERAL_RICE_RECOVER");
		if (GameData.Instance.playerItemData.nFoodRecoverSmall > 0) {
			available = false;
			addItem (RewardTypeEnum.ITEM, 7, GameData.Instance.playerItemData.nFoodRecoverSmall, string.Empty);
		}
		if (GameData.Instance.playerItemData.nFoodRecoverMedium > 0) {
			available = false;
			addItem (RewardTypeEnum.ITEM, 8, GameData.Instance.playerItemData.nFoodRecoverMedium, string.Empty);
		}
		if (GameData.Instance.playerItemData.nFoodRecoverLarge > 0) {
			available = false;
			addItem (RewardTypeEnum.ITEM, 9, GameData.Instance.playerItemData.nFoodRecoverLarge, string.Empty);
		}

		if (available == true) {
			addItemNotAvailable ();
		}
	}

	private void showTrainerItems()
	{
		bool available = true;

		addHeader ("MSG_GENERAL_MIKO_OFFERING");
		// Walks every enum value except 0 and NUM, and value v reads refineTrainerData[v - 1], so
		// value 1 reads slot 0. These rows appear even with a zero count and do not affect the
		// not-available row.
		foreach (RefineTrainerType refMasterType in Enum.GetValues(typeof(RefineTrainerType)))
		{
			if ((int)refMasterType != 0 && refMasterType != RefineTrainerType.NUM)
			{
				addItem (RewardTypeEnum.REFINE_TRAINER, (int)refMasterType, GameData.Instance.refineTrainerData[(int)refMasterType-1], string.Empty);
			}
		}

		addHeader ("MSG_GENERAL_MIKO");
		// Trainer slots 0 to 24 become ids 1 to 25, and only owned ones are listed.
		for (int i = 0; i < 25; i++) {
			if (GameData.Instance.trainerData [i] > 0) {
				available = false;
				addItem (RewardTypeEnum.TRAINER, i+1, GameData.Instance.trainerData[i], string.Empty);
			}
		}


		if (available == true) {
			addItemNotAvailable ();
		}
	}

	private void showOthersItems()
	{
		bool available = true;

		addHeader ("MSG_GENERAL_SCOUTING_FISH");
		// Scouting fish is always shown, whatever its count.
		addItem(RewardTypeEnum.ITEM, 3, GameData.Instance.playerItemData.nScoutFeed, string.Empty);

		addHeader ("MSG_GENERAL_LOTTERY");
		if (GameData.Instance.playerItemData.nKichi > 0) {
			available = false;
			addItem(RewardTypeEnum.ITEM, 1, GameData.Instance.playerItemData.nKichi, string.Empty);
		}
		if (GameData.Instance.playerItemData.nFuku > 0) {
			available = false;
			addItem(RewardTypeEnum.ITEM, 2, GameData.Instance.playerItemData.nFuku, string.Empty);
		}
		if (available == true) {
			addItemNotAvailable ();
		}

		// Reset so the training section decides its own not-available row, apart from the lottery
		// section.
		available = true;
		addHeader ("MSG_GENERAL_TRAIN");
		if (GameData.Instance.playerItemData.nSkillRefineTicket > 0) {
			available = false;
			addItem(RewardTypeEnum.ITEM, 5, GameData.Instance.playerItemData.nSkillRefineTicket, string.Empty);
		}
		if (GameData.Instance.playerItemData.nSkillTeachTicket > 0) {
			available = false;
			addItem(RewardTypeEnum.ITEM, 4, GameData.Instance.playerItemData.nSkillTeachTicket, string.Empty);
		}
		if (GameData.Instance.playerItemData.nLimitBreakTicket > 0) {
			available = false;
			addItem(RewardTypeEnum.ITEM, 6, GameData.Instance.playerItemData.nLimitBreakTicket, string.Empty);
		}
		if (available == true) {
			addItemNotAvailable ();
		}
	}

	public void OnPushButton(string name)
	{
		switch (name) {
		case "Back":
			// None and CationHome both go home through SceneReply_CationHome; any other stored
			// scene is opened with ChangeScene.
			switch (backScene)
			{
			case CationGameController.GameScene.None:
			case CationGameController.GameScene.CationHome:
				CationGameController.Instance.SceneReply_CationHome();
				break;
			default:
				CationGameController.Instance.ChangeScene(backScene, false);
				break;
			}
			break;
		case "ResourceButton":
			changeTab(ItemTabType.RESOURCE);
			break;
		case "TicketButton":
			changeTab(ItemTabType.TICKET);
			break;
		case "RecoverButton":
			changeTab(ItemTabType.RECOVER);
			break;
		case "TrainerButton":
			changeTab(ItemTabType.TRAINER);
			break;
		case "OthersButton":
			changeTab(ItemTabType.OTHERS);
			break;
		}
	}

	private void changeTab(ItemTabType itemTabType)
	{
		// The old highlight must be switched off before displayItemType changes, because it is
		// found through that value.
		selectedTabs [(int)displayItemType].SetActive (false);
		displayItemType = itemTabType;
		selectedTabs [(int)displayItemType].SetActive (true);

		// 表示物を全て初期化.
		foreach (Transform children in content.transform) {
			// Destroy takes effect at the end of the frame. The loop over content is therefore not
			// disturbed, and the old rows disappear after the new ones are added.
			GameObject.Destroy (children.gameObject);
		}
			
		switch (itemTabType) {
		case ItemTabType.RESOURCE:
			showResourceItems ();
			break;
		case ItemTabType.RECOVER:
			showRecoverItems ();
			break;
		case ItemTabType.TRAINER:
			showTrainerItems ();
			break;
		case ItemTabType.OTHERS:
			showOthersItems ();
			break;
		}
	}
}
