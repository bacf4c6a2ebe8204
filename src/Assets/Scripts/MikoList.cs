/*
 * Shows a list of trainer items and, when an experience bar is attached, recomputes a success rate
 * every frame from a base probability plus bonuses for the refine trainers' adjusting amounts. It
 * then passes the rate to each item so the item can decide whether more can be added. The panel
 * stays hidden until Turn(true), and Confirm is forwarded to the receiver given to Init.
 */
using UnityEngine;
using System.Collections.Generic;

public class MikoList : MonoBehaviour
{
	public ShopItemDialogController masterShopItemDialog;
	public MikoListItem masterMikoListItem;
	public List<MikoListItem> listMikoListItem;
	public Transform content;
	public GameObject messageReceiver;
	public CanvasGroup canvasGroup;
	public ExpBarController expBar;

	public bool hounouMiko = false;
	public bool nekoMiko = true;
	public int baseProbForSkill = 0;
	public int newProbForSkill = 0;

	/// <summary>
	/// Hides and disables the panel at start when a canvas group is assigned.
	/// </summary>
	void Awake()
	{
		if (canvasGroup != null)
		{
			canvasGroup.alpha = 0f;
			canvasGroup.interactable = false;
			canvasGroup.blocksRaycasts = false;
		}
	}

	/// <summary>
	/// Calls with only two arguments resolve to the two-parameter overload below, which leaves
	/// baseProbForSkill untouched; this overload sets it after the list is built.
	/// </summary>
	public void Init(RewardTypeEnum trainerType, GameObject msgRec = null, int baseProb = 0)
	{
		Init(trainerType, msgRec);
		this.baseProbForSkill = baseProb;
	}

	public void Init(RewardTypeEnum trainerType, GameObject msgRec)
	{
		this.messageReceiver = msgRec;
		this.listMikoListItem = new List<MikoListItem>();
		switch (trainerType)
		{
			case RewardTypeEnum.TRAINER:
				// Scans 25 slots and adds an item only where trainerData holds a positive value,
				// passing the 1-based slot number.
				for (int i = 0; i < 25; i++)
				{
					if (GameData.Instance.trainerData[i] > 0)
					{
						var addItem = Instantiate(masterMikoListItem, content);
						addItem.Init(i + 1, trainerType);
						listMikoListItem.Add(addItem);
					}
				}
				break;
			case RewardTypeEnum.REFINE_TRAINER:
				// Always adds three items with ids 1 to 3; any other trainer type leaves the list
				// empty.
				for (int i = 0; i < 3; i++)
				{
					var addItem = Instantiate(masterMikoListItem, content);
					addItem.Init(i + 1, trainerType);
					listMikoListItem.Add(addItem);
				}
				break;
		}
	}

	void Update ()
	{
		if (expBar != null)
		{
			// Rates are on a 10000 scale. Example: base 2000 gives 3000, and a RARE item with
			// adjustingAmount 2 adds 600, so the bar shows 0.36.
			newProbForSkill = (int)((float)baseProbForSkill * 1.5f);
			if (baseProbForSkill > 0)
			{
				foreach (MikoListItem mikoListItem in listMikoListItem)
				{
					switch ((RefineTrainerType)mikoListItem.mikoId)
					{
						case RefineTrainerType.UNCOMMON:
							newProbForSkill += 100 * mikoListItem.adjustingAmount;
							break;
						case RefineTrainerType.RARE:
							newProbForSkill += 300 * mikoListItem.adjustingAmount;
							break;
						case RefineTrainerType.SUPERRARE:
							newProbForSkill += 500 * mikoListItem.adjustingAmount;
							break;
					}
				}
			}
			expBar.Init(ExpBarController.BarType.SUCCESSRATE, (float)newProbForSkill / 10000f, newProbForSkill, 10000f);
		}
		// Runs even without an expBar, in which case newProbForSkill keeps its last value.
		foreach (MikoListItem mikoListItem in listMikoListItem)
		{
			mikoListItem.CheckAddable(newProbForSkill);
		}
	}

	public void Turn(bool On)
	{
		canvasGroup.alpha = On ? 1f : 0f;
		canvasGroup.interactable = On;
		canvasGroup.blocksRaycasts = On;
	}

	void OnPushButton(string name)
	{
		if (name == "Confirm")
		{
			this.messageReceiver.SendMessage("MikoConfirmed", SendMessageOptions.DontRequireReceiver);
		}
		else if (name == "ShopBtn")
		{
			ShopItemDialogController window = Instantiate(masterShopItemDialog);
			window.GetComponent<ShopItemDialogController>().init(KobanCategoryType.SHOP_ITEM);
		}
	}
}
