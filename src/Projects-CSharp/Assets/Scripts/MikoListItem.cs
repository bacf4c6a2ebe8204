/*
 * A row in a list that sets how many units of one trainer or refine-trainer reward, chosen by a
 * 1-based mikoId, are picked as material. Init sets the text keys, spawns the reward icon, and
 * seeds adjustingAmount from the current material list. It also sets the button states and adds
 * the row to a static list shared by every row. OnPushButton changes the amount and keeps
 * CardList's mikoSelectedCount in step. CheckAddable rereads the owned counts and resets the add
 * buttons of all registered rows.
 */
using UnityEngine;
using System.Collections.Generic;

public class MikoListItem : MonoBehaviour
{
	public LocalizationResponder itemNameText;
	public LocalizationResponder itemCount;
	public LocalizationResponder descriptionText;
	public TMPro.TMP_Text amountValue;
	public Transform rewardItemPos;
	public RewardItemRoundController masterRewardItemRound;
	public KTUIButton btnAdd;
	public KTUIButton btnSub;
	public int adjustingAmount;
	public int confirmedAmount;
	public RewardTypeEnum trainerType;
	public int mikoId;

  /// <summary>
  /// Shared by all rows: Init adds to it, OnDestroy removes from it, and CheckAddable walks it, so
  /// a row only takes part after Init.
  /// </summary>
  private static List<MikoListItem> mikoListItem = new List<MikoListItem>();

 	/// <summary>
 	/// mId indexes trainerData or refineTrainerData as mId - 1. Reward types other than the two
 	/// handled leave the text keys unchanged.
 	/// </summary>
 	public void Init(int mId, RewardTypeEnum ttype)
	{
		this.mikoId = mId;
		this.trainerType = ttype;
		switch (trainerType)
		{
			case RewardTypeEnum.TRAINER:
				// "D2" pads the id to two digits, so mikoId 3 ends the key in "_08_03".
				this.itemNameText.key = "MSG_GENERAL_REWARD_NAME_08_" + mikoId.ToString("D2");
				this.itemCount.setKey("MSG_GENERAL_TAI_AMOUNT", GameData.Instance.trainerData[mikoId - 1].ToString());
				this.descriptionText.key = "MSG_GENERAL_REWARD_DESCRIPTION_08_" + mikoId.ToString("D2");
				break;
			case RewardTypeEnum.REFINE_TRAINER:
				this.itemNameText.key = "MSG_GENERAL_REWARD_NAME_10_" + mikoId.ToString("D2");
				this.itemCount.setKey("MSG_GENERAL_TAI_AMOUNT", GameData.Instance.refineTrainerData[mikoId - 1].ToString());
				this.descriptionText.key = "MSG_GENERAL_REWARD_DESCRIPTION_10_" + mikoId.ToString("D2");
				break;
		}
		var item = Instantiate<RewardItemRoundController>(this.masterRewardItemRound, this.rewardItemPos);
		item.transform.localPosition = Vector3.zero;
		item.GetComponent<RewardItemRoundController>().rewardType = this.trainerType;
		item.GetComponent<RewardItemRoundController>().rewardId = mikoId;
		item.GetComponent<RewardItemRoundController>().init();
		// Each occurrence of this id counts as one picked unit: a list {2, 5, 2} with mikoId 2
		// adds 2. The field is not reset first, so the count adds to its current value.
		foreach (int tId in GameWorkData.Instance.listTrainingMaterialTrainerId)
		{
			if (tId == mikoId)
			{
				this.adjustingAmount++;
			}
		}
		this.amountValue.text = this.adjustingAmount.ToString();
		// Subtract starts disabled at zero; otherwise Add is disabled once the amount equals the
		// owned count.
		if (this.adjustingAmount == 0)
		{
			this.btnSub.disable = true;
		}
		else
		{
			switch (trainerType)
			{
				case RewardTypeEnum.TRAINER:
					if (this.adjustingAmount == GameData.Instance.trainerData[mikoId - 1])
					{
						this.btnAdd.disable = true;
					}
					break;
				case RewardTypeEnum.REFINE_TRAINER:
					if (this.adjustingAmount == GameData.Instance.refineTrainerData[mikoId - 1])
					{
						this.btnAdd.disable = true;
					}
					break;
			}
		}
		MikoListItem.mikoListItem.Add(this);
	}

	/// <summary>
	/// prob is read only when CardList.Instance is null; the default -1 then leaves every add
	/// button unchanged.
	/// </summary>
	public void CheckAddable(int prob = -1)
	{
		switch (trainerType)
		{
			case RewardTypeEnum.TRAINER:
				this.itemCount.setKey("MSG_GENERAL_TAI_AMOUNT", GameData.Instance.trainerData[mikoId - 1].ToString());
				break;
			case RewardTypeEnum.REFINE_TRAINER:
				this.itemCount.setKey("MSG_GENERAL_TAI_AMOUNT", GameData.Instance.refineTrainerData[mikoId - 1].ToString());
				break;
		}

		if (CardList.Instance != null)
		{
			CardList.Instance.UpdateSelectedParam();
			// At the selection limit every row's Add is disabled. Below it, each row is enabled
			// again unless its own amount equals its owned count.
			if (CardList.Instance.CheckAtMaxCount())
			{
				foreach (MikoListItem item in mikoListItem)
				{
					item.btnAdd.disable = true;
				}
			}
			else
			{
				foreach (MikoListItem item in mikoListItem)
				{
					item.btnAdd.disable = false;
					switch (item.trainerType)
					{
						case RewardTypeEnum.TRAINER:
							if (item.adjustingAmount == GameData.Instance.trainerData[item.mikoId - 1])
							{
								item.btnAdd.disable = true;
							}
							break;
						case RewardTypeEnum.REFINE_TRAINER:
							if (item.adjustingAmount == GameData.Instance.refineTrainerData[item.mikoId - 1])
							{
								item.btnAdd.disable = true;
							}
							break;
					}
				}
			}
		}
		else
		{
			if (prob >= 0)
			{
				// A prob of 10000 or more disables Add on all rows.
				if (prob >= 10000)
				{
					foreach (MikoListItem item in mikoListItem)
					{
						item.btnAdd.disable = true;
					}
				}
				else
				{
					foreach (MikoListItem item in mikoListItem)
					{
						item.btnAdd.disable = false;
						switch (item.trainerType)
						{
							case RewardTypeEnum.TRAINER:
								if (item.adjustingAmount == GameData.Instance.trainerData[item.mikoId - 1])
								{
									item.btnAdd.disable = true;
								}
								break;
							case RewardTypeEnum.REFINE_TRAINER:
								if (item.adjustingAmount == GameData.Instance.refineTrainerData[item.mikoId - 1])
								{
									item.btnAdd.disable = true;
								}
								break;
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Only "Add" and "Subtract" change the amount. Subtract has no zero check here and relies on
	/// btnSub being disabled at zero.
	/// </summary>
	public void OnPushButton(string name)
	{
		if (name == "Add")
		{
			this.btnSub.disable = false;
			this.adjustingAmount++;
			if (CardList.Instance != null)
			{
				CardList.Instance.mikoSelectedCount++;
			}
			switch (trainerType)
			{
				case RewardTypeEnum.TRAINER:
					if (this.adjustingAmount == GameData.Instance.trainerData[this.mikoId - 1])
					{
						this.btnAdd.disable = true;
					}
					break;
				case RewardTypeEnum.REFINE_TRAINER:
					if (this.adjustingAmount == GameData.Instance.refineTrainerData[this.mikoId - 1])
					{
						this.btnAdd.disable = true;
					}
					break;
			}
			this.amountValue.text = this.adjustingAmount.ToString();
		}
		else if (name == "Subtract")
		{
			this.btnAdd.disable = false;
			this.adjustingAmount--;
			if (adjustingAmount == 0)
			{
				this.btnSub.disable = true;
			}
			if (CardList.Instance != null)
			{
				CardList.Instance.mikoSelectedCount--;
			}
			this.amountValue.text = this.adjustingAmount.ToString();
		}
		if (CardList.Instance != null)
		{
			// The material screen's buttons are refreshed after either change, but only while a
			// CardList exists.
			TrainingSelectMaterialCard.Instance().UpdateButton();
		}
	}

	/// <summary>
	/// Removing the row keeps CheckAddable from touching destroyed rows.
	/// </summary>
	void OnDestroy()
	{
		MikoListItem.mikoListItem.Remove(this);
	}
}
