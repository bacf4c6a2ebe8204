/*
 * Builds and runs a yes/no confirmation dialog for moving a skill from a trainer card to a target
 * card. Init reads the selected trainer card, the material trainer ids and the skill ids from
 * GameWorkData. It shows the trainer's card face, counts the materials by refine-trainer rarity,
 * and fills in the cost and body texts for koban or zeni payment. OnStart opens objWindowParent.
 * OnPushButton sends a "Decide" press to recieveObject as a ProceedSkillTransfer message and then
 * exits, and OnExit closes the window parent again.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using DG.Tweening;

public class SkillTransferConfirmYesNo : KTUIWindowBase
{
	public GameObject MaterialCardHolder;

	public CardFace masterCardFace;

	public Transform content;

	public Transform trainerPos;

	public GameObject objWindowParent;

	public GameObject recieveObject;

	public TMP_Text bodyText;

	public TMP_Text requiredCost;

	public TMP_Text currentCost;

	private int miko1Count;

	private int miko2Count;

	private int miko3Count;

	public TMP_Text miko1Value;

	public TMP_Text miko2Value;

	public TMP_Text miko3Value;

	private List<TrainingMaterial> materialCard;

	public void Init(bool useKoban)
	{
		if (GameWorkData.Instance == null)
		{
			return;
		}
		int num = GameWorkData.Instance.listTrainingMaterialCardUniqueId.Count + GameWorkData.Instance.listTrainingMaterialTrainerId.Count;
		// With no selected trainer card (id zero or below), Init returns early and leaves the card
		// face, the counts and all texts unset.
		if (GameWorkData.Instance.skillUpTrainerCardUniqueId <= 0)
		{
			return;
		}
		// Holds one TrainingMaterial per material trainer id; 10 is only the starting capacity.
		materialCard = new List<TrainingMaterial>(10);
		// The trainer's card face is created under trainerPos and centred on it.
		CardFace cardFace = UnityEngine.Object.Instantiate(masterCardFace, trainerPos);
		cardFace.transform.localPosition = Vector3.zero;
		TrainingMaterial trainingMaterial = new TrainingMaterial(GameData.Instance.cardData.GetCardFromUniqueID(GameWorkData.Instance.skillUpTrainerCardUniqueId));
		cardFace.SetCardFace(trainingMaterial);
		// The counters are reset on each Init, so calling it again does not add to earlier totals.
		miko1Count = 0;
		miko2Count = 0;
		miko3Count = 0;
		for (int i = 0; i < GameWorkData.Instance.listTrainingMaterialTrainerId.Count; i++)
		{
			TrainingMaterial item = new TrainingMaterial(GameWorkData.Instance.listTrainingMaterialTrainerId[i], RewardTypeEnum.REFINE_TRAINER);
			materialCard.Add(item);
			// The same id is cast straight to RefineTrainerType. An id that matches none of the
			// three cases is still added to materialCard but is not counted. For example, ids of
			// UNCOMMON, UNCOMMON and SUPERRARE give counts of 2, 0 and 1.
			RefineTrainerType refineTrainerType = (RefineTrainerType)GameWorkData.Instance.listTrainingMaterialTrainerId[i];
			switch (refineTrainerType)
			{
			case RefineTrainerType.UNCOMMON:
				miko1Count++;
				break;
			case RefineTrainerType.RARE:
				miko2Count++;
				break;
			case RefineTrainerType.SUPERRARE:
				miko3Count++;
				break;
			}
		}
		miko1Value.text = string.Format(LocalizationManager.instance.GetLocalizedValue("MSG_GENERAL_QUANTITY"), miko1Count);
		miko2Value.text = string.Format(LocalizationManager.instance.GetLocalizedValue("MSG_GENERAL_QUANTITY"), miko2Count);
		miko3Value.text = string.Format(LocalizationManager.instance.GetLocalizedValue("MSG_GENERAL_QUANTITY"), miko3Count);
		if (useKoban)
		{
			// For koban, the price comes from SkillTransferMain.kcd and is shown next to the
			// player's koban. "#,##0" formats 12345 as "12,345" when the current culture groups
			// digits with commas.
			requiredCost.text = SkillTransferMain.kcd.nPrice.ToString("#,##0");
			currentCost.text = GameData.Instance.playerData.nKoban.ToString("#,##0");
			// A positive targetSkillUpTransferId selects the overwrite message, which takes that
			// skill's name as a fifth argument. Otherwise the new-skill message takes four
			// arguments.
			if (GameWorkData.Instance.targetSkillUpTransferId > 0)
			{
				bodyText.text = string.Format(LocalizationManager.instance.GetLocalizedValue("MSG_TRAINING_DIALOGBODY_SKILL_TRANSFER_KOBAN_OVERWRITE"), requiredCost.text, GameData.Instance.cardData.GetCardFromUniqueID(GameWorkData.Instance.skillUpTrainerCardUniqueId).catName, ConstData.Instance.skillBaseData[ConstData.Instance.skillData[GameWorkData.Instance.trainerSkillTransferId].nSkillBaseId].name, GameData.Instance.cardData.GetCardFromUniqueID(GameWorkData.Instance.targetCardUniqueId).catName, ConstData.Instance.skillBaseData[ConstData.Instance.skillData[GameWorkData.Instance.targetSkillUpTransferId].nSkillBaseId].name);
			}
			else
			{
				bodyText.text = string.Format(LocalizationManager.instance.GetLocalizedValue("MSG_TRAINING_DIALOGBODY_SKILL_TRANSFER_KOBAN_NEW"), requiredCost.text, GameData.Instance.cardData.GetCardFromUniqueID(GameWorkData.Instance.skillUpTrainerCardUniqueId).catName, ConstData.Instance.skillBaseData[ConstData.Instance.skillData[GameWorkData.Instance.trainerSkillTransferId].nSkillBaseId].name, GameData.Instance.cardData.GetCardFromUniqueID(GameWorkData.Instance.targetCardUniqueId).catName);
			}
		}
		else
		{
			// For zeni, the cost is worked out from the trainer card by ConstTrainingCostData
			// instead of being a fixed price.
			requiredCost.text = ConstTrainingCostData.GetCardDataSkillTransferCost(GameData.Instance.cardData.GetCardFromUniqueID(GameWorkData.Instance.skillUpTrainerCardUniqueId)).ToString("#,##0");
			currentCost.text = GameData.Instance.playerData.nZeni.ToString("#,##0");
			// Picks the message the same way as the koban branch, using the zeni message keys.
			if (GameWorkData.Instance.targetSkillUpTransferId > 0)
			{
				bodyText.text = string.Format(LocalizationManager.instance.GetLocalizedValue("MSG_TRAINING_DIALOGBODY_SKILL_TRANSFER_ZENI_OVERWRITE"), requiredCost.text, GameData.Instance.cardData.GetCardFromUniqueID(GameWorkData.Instance.skillUpTrainerCardUniqueId).catName, ConstData.Instance.skillBaseData[ConstData.Instance.skillData[GameWorkData.Instance.trainerSkillTransferId].nSkillBaseId].name, GameData.Instance.cardData.GetCardFromUniqueID(GameWorkData.Instance.targetCardUniqueId).catName, ConstData.Instance.skillBaseData[ConstData.Instance.skillData[GameWorkData.Instance.targetSkillUpTransferId].nSkillBaseId].name);
			}
			else
			{
				bodyText.text = string.Format(LocalizationManager.instance.GetLocalizedValue("MSG_TRAINING_DIALOGBODY_SKILL_TRANSFER_ZENI_NEW"), requiredCost.text, GameData.Instance.cardData.GetCardFromUniqueID(GameWorkData.Instance.skillUpTrainerCardUniqueId).catName, ConstData.Instance.skillBaseData[ConstData.Instance.skillData[GameWorkData.Instance.trainerSkillTransferId].nSkillBaseId].name, GameData.Instance.cardData.GetCardFromUniqueID(GameWorkData.Instance.targetCardUniqueId).catName);
			}
		}
	}

	protected override void OnStart()
	{
		base.OnStart();
		objWindowParent.Open(SE_ID.Default);
	}

	public void OnPushButton(string name)
	{
		// The transfer is requested only for "Decide" when a receiver is set. Any other button
		// name, or a null receiver, just closes the dialog. DontRequireReceiver stops an error
		// when nothing on the receiver handles the message.
		if (name == "Decide" && recieveObject != null)
		{
			recieveObject.SendMessage("ProceedSkillTransfer", SendMessageOptions.DontRequireReceiver);
		}
		// Exit runs after every button, so the dialog closes whatever was pressed.
		Exit();
	}

	protected override void OnExit()
	{
		// Closes objWindowParent, undoing the Open done in OnStart.
		base.gameObject.CloseDirect(objWindowParent);
	}
}
