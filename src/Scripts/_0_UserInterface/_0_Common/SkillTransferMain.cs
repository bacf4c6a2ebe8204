/*
 * Runs a Unity scene where the player moves one skill from a trainer card onto a chosen slot of a
 * target card, paying either zeni or koban. GetReady starts Starting, which loads the koban price
 * from the server and then calls refreshDetails. refreshDetails rebuilds every panel from the
 * selections stored in GameWorkData and starts GetProb, which asks the server for the success
 * rates. OnUpdate rechecks the proceed buttons every frame. The card-selection buttons save the
 * current picks back to GameWorkData before leaving the scene, and OnDestroyCalled clears those
 * picks unless the next scene is a selection scene.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using FTRuntime;
using TMPro;

public class SkillTransferMain : SceneMainBase
{
	/// <summary>
	/// Target card, looked up again from GameWorkData.targetCardUniqueId on each refresh and null
	/// until one is chosen.
	/// </summary>
	[NonSerialized]
	public CardData selectedCardData;
	/// <summary>
	/// Card whose skill is transferred; refreshDetails clears it and its stored id when the card is
	/// protected.
	/// </summary>
	[NonSerialized]
	public CardData trainerCardData;
	public CardFace masterCardFace;
	public CardFace masterCardFaceLarge;
	/// <summary>
	/// Made from masterCardFaceLarge on the first refresh and reused after that; its button sends
	/// its messages to this object as "SelectTrainer".
	/// </summary>
	private CardFace trainerCardFace;
	public Transform trainerCardFacePos;

	/// <summary>
	/// Rebuilt on each refresh from GameWorkData: card materials are added first, then one entry
	/// per stored trainer id.
	/// </summary>
	[NonSerialized]
	public List<TrainingMaterial> listTrainingMaterials;

	public GameObject chooseTargetText;

	public CardCharaIcon selectedCardStill;

	public GameObject chooseMaterialText;

	public MikoList masterMikoList;
	private MikoList mikoList;
	public TMP_Text miko2Value;
	public TMP_Text miko3Value;
	public TMP_Text miko4Value;
	/// <summary>
	/// Counts of trainer ids 1, 2 and 3, shown in miko2Value, miko3Value and miko4Value
	/// respectively.
	/// </summary>
	private int miko1Count;
	private int miko2Count;
	private int miko3Count;

	/// <summary>
	/// One-based target slot number, so slot index 1 is stored as 2; 0 means no slot, which
	/// disables both proceed buttons in OnUpdate.
	/// </summary>
	private int skillSlot = 0;

	public SkillListController masterSkillList;
	public Transform targetSkillListPos;
	public Transform trainerSkillListPos;
	private SkillListController targetSkillList;
	private SkillListController trainerSkillList;

	public KTUIButton proceedButtonZeni;
	public KTUIButton proceedButtonKoban;
	public TMP_Text proceedCostZeniText;
	public TMP_Text proceedCostKobanText;
	/// <summary>
	/// Zeni cost depends on the trainer card; koban cost is the price from kcd.
	/// </summary>
	int proceedCostZeni;
	int proceedCostKoban;
	public GameObject insufficientZeni;
	public GameObject insufficientKoban;

	public SkillTransferConfirmYesNo masterSkillTransferConfirmYesNo;
	public SkillTransferConfirmYesNo masterSkillTransferKobanConfirmYesNo;
	SkillTransferConfirmYesNo confirmYesNo;

	public TMP_Text probValueZeni;
	/// <summary>
	/// Server rates where 10000 means 100 percent; a value of 0 or less disables the matching
	/// proceed button.
	/// </summary>
	int probZeni;
	public TMP_Text probValueKoban;
	int probKoban;

	/// <summary>
	/// Set by ProceedZeni or ProceedKoban before the confirm dialog opens, and read by
	/// SkillTransferProceed to choose the rate and the materials it sends.
	/// </summary>
	private static bool usingKoban = true;

	private bool hasEmpty; // デフォルトで空きスロットにチェックを入れる用

	public CanvasGroup fadeOutGroup;
	public CanvasGroup fadeInGroup;

	public List<SwfClipController> listReappearMat;
	public TrainingResultSwfController resultSwf;
	/// <summary>
	/// Set as soon as the transfer starts; after that the selection and proceed buttons do nothing
	/// and Back reloads this scene.
	/// </summary>
	bool resultShowed = false;
	public GameObject reappearMat;
	/// <summary>
	/// Set by the "Reappearers" button and stops the reappear loop before its next clip.
	/// </summary>
	bool reappearSkip = false;

	public TMP_Text resultText;
	public SkillDetailMiniController masterSkillDetailMini;

	List<SkillDetailMiniController> listSkillDetailMini;
	public Transform[] skillDetailMiniPos;

	public TMP_Text noteText;

	private CardData cardResult;

	/// <summary>
	/// Filled in by Starting before its refreshDetails call, because refreshDetails reads
	/// kcd.nPrice.
	/// </summary>
	public static KobanCommandData kcd;

	protected override void OnAwake()
	{
		base.OnAwake();
	}

	protected override void OnStart()
	{
		base.OnStart();
	}

	protected override void GetReady()
	{
		StartCoroutine(Starting());
	}

	IEnumerator Starting()
	{
		AsyncProcess asyncProcess;
		// Requests the koban command for id 4; only the first entry of the reply's cd array is
		// used.
		asyncProcess = new AsyncProcess(new AsyncProcess_Network<NetworkSendData_GetKobanCommand, NetworkReceiveData_GetKobanCommand>(new NetworkSendData_GetKobanCommand(new int[] { 4 })));
		asyncProcess.m_isShowProgress = true;
		asyncProcess.m_isFade = false;
		yield return asyncProcess.WaitEnd();
		if (asyncProcess.isSuccess) {
			//ここに抽出取得
			AsyncProcess_ResultData_Network<NetworkReceiveData_GetKobanCommand> nwrData = (asyncProcess.GetResult(0) as AsyncProcess_ResultData_Network<NetworkReceiveData_GetKobanCommand>);
			kcd = new KobanCommandData();
			kcd.RecieveData(nwrData.recieveData.cd[0]);
		} else {
			CationGameController.Instance.SceneReply_Error_GotoTitle(asyncProcess.m_nErrorCode);
		}
		refreshDetails();

		// Initial loading ends only after both the price request and the first refresh.
		isInitialLoading = false;
	}

	/// <summary>
	/// Rebuilds the trainer-id list from the miko list, adding each item's id once per unit of
	/// adjustingAmount; an item with id 2 and amount 3 adds 2, 2, 2. The list is then closed with a
	/// "Cancel" message, and refreshDetails recounts the ids.
	/// </summary>
	private void MikoConfirmed()
	{
		GameWorkData.Instance.listTrainingMaterialTrainerId = new List<int>();
		foreach (MikoListItem mikoItem in mikoList.listMikoListItem) {
			for (int i = 0; i < mikoItem.adjustingAmount; i++) {
				GameWorkData.Instance.listTrainingMaterialTrainerId.Add(mikoItem.mikoId);
			}
		}

		mikoList.gameObject.SendMessage("OnPushButton", "Cancel");

		refreshDetails();
	}

	/// <summary>
	/// Rebuilds every panel from GameWorkData and resets the skill toggles from the stored skill
	/// ids, so any change to a selection is made by updating GameWorkData and calling this method
	/// again.
	/// </summary>
	void refreshDetails()
	{
		if (GameWorkData.Instance != null) {
			if (GameWorkData.Instance.targetCardUniqueId != 0) {
				selectedCardData = GameData.Instance.cardData.GetCardFromUniqueID(GameWorkData.Instance.targetCardUniqueId);
                selectedCardStill.faceID = selectedCardData.nImageId;
				chooseTargetText.SetActive(false);
			}

			if (trainerCardFace == null) {
				trainerCardFace = Instantiate(masterCardFaceLarge, trainerCardFacePos);
				trainerCardFace.transform.localPosition = Vector3.zero;
				trainerCardFace.name = "SelectTrainer";

				KTUIButton tempButton = trainerCardFace.gameObject.GetComponent<KTUIButton>();
				tempButton.messageReciever = gameObject;
			}
			trainerCardFace.ClearAll ();

			if (GameWorkData.Instance.skillUpTrainerCardUniqueId != 0) {
				trainerCardData = GameData.Instance.cardData.GetCardFromUniqueID (GameWorkData.Instance.skillUpTrainerCardUniqueId);
				// A protected trainer card is rejected: its data and stored id are cleared, so the
				// trainer face stays empty.
				if (!trainerCardData.isProtect) {
					trainerCardFace.SetCardFace (trainerCardData, false);
					chooseMaterialText.SetActive (false);
				} else {
					trainerCardData = null;
					GameWorkData.Instance.skillUpTrainerCardUniqueId = 0;
				}
			}

			listTrainingMaterials = new List<TrainingMaterial>();

			// Creates missing lists so the loops below and setTempData can use them without null
			// checks.
			if (GameWorkData.Instance.listTrainingMaterialCardUniqueId == null) GameWorkData.Instance.listTrainingMaterialCardUniqueId = new List<uint>();
			if (GameWorkData.Instance.listTrainingMaterialTrainerId == null) GameWorkData.Instance.listTrainingMaterialTrainerId = new List<int>();

			miko1Count = 0;
			miko2Count = 0;
			miko3Count = 0;

			for (int i = 0; i < GameWorkData.Instance.listTrainingMaterialCardUniqueId.Count; i++) {
				listTrainingMaterials.Add(new TrainingMaterial(GameData.Instance.cardData.GetCardFromUniqueID(GameWorkData.Instance.listTrainingMaterialCardUniqueId[i])));
			}
			for (int i = 0; i < GameWorkData.Instance.listTrainingMaterialTrainerId.Count; i++) {
				listTrainingMaterials.Add (new TrainingMaterial (GameWorkData.Instance.listTrainingMaterialTrainerId[i], RewardTypeEnum.REFINE_TRAINER));
				// Only ids 1 to 3 are counted; any other id is still added as a material.
				switch (GameWorkData.Instance.listTrainingMaterialTrainerId[i]) {
					case 1:
						miko1Count++;
						break;
					case 2:
						miko2Count++;
						break;
					case 3:
						miko3Count++;
						break;
				}
			}

			chooseMaterialText.SetActive(false);

			miko2Value.text = string.Format(
				LocalizationManager.instance.GetLocalizedValue("MSG_GENERAL_QUANTITY"), 
				miko1Count);
			miko3Value.text = string.Format(
				LocalizationManager.instance.GetLocalizedValue("MSG_GENERAL_QUANTITY"), 
				miko2Count);
			miko4Value.text = string.Format(
				LocalizationManager.instance.GetLocalizedValue("MSG_GENERAL_QUANTITY"), 
				miko3Count);

			// 対象スキル
			if (targetSkillList == null) {
				targetSkillList = Instantiate(masterSkillList, targetSkillListPos);
				targetSkillList.transform.localPosition = Vector3.zero;
			}
			// The target card may still be null here; the loop below then sets hasEmpty without
			// touching any slot.
			targetSkillList.Init(selectedCardData, null, gameObject, false);
			hasEmpty = false;
			if (selectedCardData != null) {
				// Selects the first empty slot (skill index 0) among the first three; if slot
				// index 1 is the first empty one, skillSlot becomes 2.
				for (int i = 0; i < 3; i++) {
					if (selectedCardData.nSkillIndex[i] == 0) {
						hasEmpty = true;
						targetSkillList.listSkillDetailMini[i].ktToggle.isOn = true;
						skillSlot = i+1;
						break;
					}
				}
			} else {
				hasEmpty = true;
			}

			// Every target slot is marked learnable, which is how DisplaySkillDetail tells target
			// slots from trainer slots. This loop runs after the empty-slot default, so a stored
			// targetSkillUpTransferId takes over skillSlot.
			for (int i = 0; i < targetSkillList.listSkillDetailMini.Count; i++) {
				targetSkillList.listSkillDetailMini[i].learnable = true;
				if (targetSkillList.listSkillDetailMini[i].skillId > 0) {
					if (GameWorkData.Instance.targetSkillUpTransferId == targetSkillList.listSkillDetailMini[i].skillId) {
						targetSkillList.listSkillDetailMini[i].ktToggle.isOn = true;
						skillSlot = i+1;
					}
				}
			}

			// トレーナー
			if (trainerSkillList == null) {
				trainerSkillList = Instantiate(masterSkillList, trainerSkillListPos);
				trainerSkillList.transform.localPosition = Vector3.zero;
			}
			trainerSkillList.Init(trainerCardData, null, gameObject, false);
			bool hasDefault = false;
			// For each trainer slot that holds a skill, the slot whose id matches the stored
			// trainerSkillTransferId is selected. If no id is stored, the first skill becomes the
			// stored id, so later slots no longer match. Empty slots are disabled.
			for (int i = 0; i < trainerSkillList.listSkillDetailMini.Count; i++) {
				if (trainerSkillList.listSkillDetailMini[i].skillId > 0) {
					ConstSkillData tempSkillBase = ConstData.Instance.skillData[trainerSkillList.listSkillDetailMini[i].skillId];
					if (GameWorkData.Instance.trainerSkillTransferId == trainerSkillList.listSkillDetailMini[i].skillId) {
						trainerSkillList.listSkillDetailMini[i].ktToggle.isOn = true;
						hasDefault = true;
					}
					if (GameWorkData.Instance.trainerSkillTransferId == 0) {
						GameWorkData.Instance.trainerSkillTransferId = trainerSkillList.listSkillDetailMini[i].skillId;
						trainerSkillList.listSkillDetailMini[i].ktToggle.isOn = true;
						hasDefault = true;
					}
				} else {
					trainerSkillList.listSkillDetailMini[i].disable = true;
				}
			}

			// When the stored id matches none of this trainer's skills, the first slot with a
			// skill becomes the default instead.
			if (!hasDefault) {
				for (int i = 0; i < trainerSkillList.listSkillDetailMini.Count; i++) {
					if (trainerSkillList.listSkillDetailMini[i].skillId > 0) {
						ConstSkillData tempSkillBase = ConstData.Instance.skillData[trainerSkillList.listSkillDetailMini[i].skillId];
						GameWorkData.Instance.trainerSkillTransferId = trainerSkillList.listSkillDetailMini[i].skillId;
						trainerSkillList.listSkillDetailMini[i].ktToggle.isOn = true;
						hasDefault = true;
						break;
					}
					trainerSkillList.listSkillDetailMini[i].disable = true;
				}
			}

			//-----------------------------------
			proceedCostZeni = ConstTrainingCostData.GetCardDataSkillTransferCost(trainerCardData);
			// The "#,##0" format groups thousands, so 12345 is shown as 12,345 where the culture
			// uses commas.
			proceedCostZeniText.text = proceedCostZeni.ToString("#,##0");

			List<TrainingMaterial> tempTrainingMaterials = new List<TrainingMaterial>();
			tempTrainingMaterials.Add (new TrainingMaterial (trainerCardData));
            proceedCostKoban = kcd.nPrice;
			proceedCostKobanText.text = proceedCostKoban.ToString("#,##0");
		}

		// Rates are requested again after every refresh, because the cards, the skill or the
		// materials may have changed.
		StartCoroutine(GetProb());
	}

	/// <summary>
	/// Asks the server for both success rates. When either card is missing no request is sent, and
	/// the last rates stay in place.
	/// </summary>
	private IEnumerator GetProb()
	{
		//-----------------------------------
		// 確率取得
		//-----------------------------------
		if (selectedCardData != null && trainerCardData != null) 
		{
			// 参加カード
			List<uint> materialCards = new List<uint>();
			// Card materials are sent by unique id and trainer materials by trainer id; an entry
			// with neither is skipped.
			List<int> materialTrainers = new List<int>();
			foreach (TrainingMaterial mat in listTrainingMaterials) {
				CardData crd = mat.cardData;
				if (crd != null) {
					materialCards.Add(crd.uniqueID);
				} else if (mat.trainerDataId > 0) {
					materialTrainers.Add(mat.trainerDataId);
				}
			}

			AsyncProcess asyncProcess = new AsyncProcess(new AsyncProcess_Network<NetworkSendData_GetRefineProb, NetworkReceiveData_GetRefineProb> (new NetworkSendData_GetRefineProb(selectedCardData.uniqueID, trainerCardData.uniqueID, GameWorkData.Instance.trainerSkillTransferId, materialCards.ToArray(), materialTrainers.ToArray(), false)));
			asyncProcess.m_isShowProgress = true;		//プログレス表示有効
			asyncProcess.m_isFade = false;			//フェードなし
			yield return asyncProcess.WaitEnd();		//処理の終了待ち
			if (asyncProcess.isSuccess) {
				AsyncProcess_ResultData_Network<NetworkReceiveData_GetRefineProb>	nwrData = (asyncProcess.GetResult(0) as AsyncProcess_ResultData_Network<NetworkReceiveData_GetRefineProb>);
				//ここに抽出取得
				probZeni = nwrData.recieveData.rp;
				// Rates are divided by 10000 and shown with "P2", so 7550 becomes 0.755 and is
				// shown as 75.50 %.
				probValueZeni.text = (nwrData.recieveData.rp / 10000f).ToString ("P2");

				probKoban = nwrData.recieveData.krp;
				probValueKoban.text = (nwrData.recieveData.krp / 10000f).ToString ("P2");
			} else {
				CationGameController.Instance.SceneReply_Error_GotoTitle(asyncProcess.m_nErrorCode);
			}
			asyncProcess.m_isShowProgress = false;
		}
	}

	/// <summary>
	/// Acts only when the pressed toggle is currently off. A learnable slot belongs to the target
	/// list and sets the target skill id; any other slot sets the trainer skill id. An empty target
	/// slot stores 0, which refresh turns back into the first-empty-slot default.
	/// </summary>
	public void DisplaySkillDetail(SkillDetailMiniController skillMini)
	{
        if (!skillMini.ktToggle.isOn && skillMini.learnable) {
			GameWorkData.Instance.targetSkillUpTransferId = skillMini.skillId;
		}
		else if (!skillMini.ktToggle.isOn) {
			GameWorkData.Instance.trainerSkillTransferId = skillMini.skillId;
		}

		refreshDetails ();
	}

	/// <summary>
	/// Resets the note and the button states every frame. Later checks can only disable a button,
	/// so a failed skill condition, a missing rate or a shortage of money each block the transfer.
	/// </summary>
	protected override void OnUpdate()
	{
		bool isDisabled = true;
		base.OnUpdate();

		noteText.text = LocalizationManager.instance.GetLocalizedValue("MSG_TRAINING_SKILL_TRANSFER_WARNING");
        // Both buttons stay disabled until a trainer skill and a target slot are chosen; they are
        // enabled only when both cards are present.
        if (GameWorkData.Instance.trainerSkillTransferId == 0 || skillSlot == 0)
        {
            proceedButtonZeni.disable = true;
            proceedButtonKoban.disable = true;
        }
		else
		{
            proceedButtonZeni.disable = true;
            proceedButtonKoban.disable = true;
            if (trainerCardData != null && selectedCardData != null) {
				proceedButtonZeni.disable = false;
				proceedButtonKoban.disable = false;
				//条件チェック1 : 種族
				var transferSkillBaseData = ConstData.Instance.skillBaseData[
					ConstData.Instance.skillData[GameWorkData.Instance.trainerSkillTransferId].nSkillBaseId];
				// A job limit above 0 must equal the target's nJob plus 1; a target with nJob 2
				// needs a limit of 3.
				if (transferSkillBaseData.nReinforceJob > 0 //部族制約有無
					&& (transferSkillBaseData.nReinforceJob != selectedCardData.nJob + 1)) {//移転する体の部族
					proceedButtonZeni.disable |= isDisabled;
					proceedButtonKoban.disable |= isDisabled;
					noteText.text = LocalizationManager.instance.GetLocalizedValue("MSG_TRAINING_SKILL_TRANSFER_WARNING_CONDITION"); 
				}
				//条件チェック2 : 能力（歴史）
				if ((transferSkillBaseData.nReinforceMilitary
					& (1 << selectedCardData.nMilType)) <= 0) {
					proceedButtonZeni.disable |= isDisabled;
					proceedButtonKoban.disable |= isDisabled;
					noteText.text = LocalizationManager.instance.GetLocalizedValue("MSG_TRAINING_SKILL_TRANSFER_WARNING_CONDITION"); 
				}
				//条件チェック3 : 能力（属性）
				if ((transferSkillBaseData.nReinforceProperty
					& (1 << selectedCardData.nProperty)) <= 0) {
					proceedButtonZeni.disable |= isDisabled;
					proceedButtonKoban.disable |= isDisabled;
					noteText.text = LocalizationManager.instance.GetLocalizedValue("MSG_TRAINING_SKILL_TRANSFER_WARNING_CONDITION"); 
				}
            }
            //補助キャラを選択中は不可
            if(listTrainingMaterials != null && listTrainingMaterials.Count > 0)
                proceedButtonZeni.disable = true;
		}
		if (probZeni <= 0)
			proceedButtonZeni.disable = true;
		if (probKoban <= 0)
			proceedButtonKoban.disable = true;

		// The shortage marker is turned on or off every frame, so it follows changes to the
		// player's balance.
		if (GameData.Instance.playerData.nZeni < proceedCostZeni)
        {
            proceedButtonZeni.disable = true;
            insufficientZeni.SetActive(true);
        }
        else
        {
            insufficientZeni.SetActive(false);
        }
        if (GameData.Instance.playerData.nKoban < proceedCostKoban)
        {
            proceedButtonKoban.disable = true;
            insufficientKoban.SetActive(true);
        }
        else
        {
            insufficientKoban.SetActive(false);
        }
    }

    /// <summary>
    /// Handles button messages by name. The card-selection branches call setTempData first, because
    /// the picks shown here are read back from GameWorkData when the scene returns.
    /// </summary>
    void OnPushButton(string name)
	{
		if (name == "SelectCardBase") {
			if (resultShowed)
				return;
			setTempData();
			GameWorkData.Instance.cardSelectMode = CardList.Mode.SkillTransferTarget;
			CationGameController.Instance.SceneReply_TrainingSelectTargetCard();
		} else if (name.StartsWith("card_")) {
			if (resultShowed)
				return;
			setTempData();
			GameWorkData.Instance.cardSelectMode = CardList.Mode.SkillTransferMaterial;
			CationGameController.Instance.SceneReply_TrainingSelectMaterialCard();
		} else if (name == "SelectTrainer") {
			if (resultShowed)
				return;
			setTempData();
			GameWorkData.Instance.cardSelectMode = CardList.Mode.SkillTransferTrainer;
			// The trainer is picked in the same material-selection scene; only cardSelectMode
			// differs.
			CationGameController.Instance.SceneReply_TrainingSelectMaterialCard();
		} else if (name == "SelectMiko") {
			if (resultShowed)
				return;
			if ((GameWorkData.Instance.targetCardUniqueId > 0) &&
				(GameWorkData.Instance.skillUpTrainerCardUniqueId > 0)) {
				// At a koban rate of 10000 (100 percent) with no trainers chosen, a notice is
				// shown instead of the list; when some trainers are already chosen the list still
				// opens.
				if ((probKoban >= 10000) && (miko1Count + miko2Count + miko3Count == 0)) {
					KTUIConfirm.Blocked kBlocked = new KTUIConfirm.Blocked();
                    StartCoroutine(kBlocked.Confirm(
						LocalizationManager.instance.GetLocalizedValue(
							"MSG_TRAINING_DIALOGBODY_SKILL_TRANSFER_CANNOTUSE_MIKO"),
						LocalizationManager.instance.GetLocalizedValue(
							"MSG_GENERAL_MIKO_OFFERING"),
						null,
						KTUIYesNo.ButtonID.Yes));
					return;
				}

				if (probKoban > 0) {
					mikoList = Instantiate(masterMikoList);
					mikoList.Init(RewardTypeEnum.REFINE_TRAINER, gameObject, probZeni);	
				}
			}
		} else if (name == "ProceedZeni") {
			if (resultShowed)
				return;

			// The zeni confirm dialog is sent this object as its receiver, and usingKoban decides
			// what SkillTransferProceed sends.
			usingKoban = false;

			confirmYesNo = Instantiate(masterSkillTransferConfirmYesNo);

			confirmYesNo.recieveObject = gameObject;
			confirmYesNo.Init(false);
		} else if(name == "ProceedKoban") {
			if (resultShowed)
				return;

			usingKoban = true;

			confirmYesNo = Instantiate(masterSkillTransferKobanConfirmYesNo);

			confirmYesNo.recieveObject = gameObject;
			confirmYesNo.Init(true);
		} else if(name == "ToSkillUp") {
			// Reloads this scene; OnDestroyCalled keeps the target card id for a reload but clears
			// the other picks.
			CationGameController.Instance.ChangeScene(CationGameController.GameScene.SkillTransferMain, true);
		} else if (name == "Back") {
			if (resultShowed) {
				CationGameController.Instance.ChangeScene(CationGameController.GameScene.SkillTransferMain, true);
			} else {
				CationGameController.Instance.SceneReply_CardMenu();
			}
		} else if (name == "Help") {
			WebViewWindow.Open(LocalizationManager.GetValue("MSG_GENERAL_HOW_TO_PLAY"), WebAddress.getHelpUrl( WebAddress.HelpPages.SkillTransferMain ));
		} else if (name == "Reappearers") {
			reappearSkip = true;
		}
	}

	/// <summary>
	/// Writes the current picks back to GameWorkData. The material lists are replaced only when at
	/// least one material is held; an empty list leaves the stored lists as they are.
	/// </summary>
	private void setTempData()
	{
		if (selectedCardData != null)
			GameWorkData.Instance.targetCardUniqueId = selectedCardData.uniqueID;
		if (trainerCardData != null)
			GameWorkData.Instance.skillUpTrainerCardUniqueId = trainerCardData.uniqueID;
		if (listTrainingMaterials != null && listTrainingMaterials.Count > 0) {
			GameWorkData.Instance.listTrainingMaterialCardUniqueId = new List<uint>();
			GameWorkData.Instance.listTrainingMaterialTrainerId = new List<int>();
			for (int i = 0; i < listTrainingMaterials.Count; i++) {
				if (listTrainingMaterials [i].cardData != null) {
					GameWorkData.Instance.listTrainingMaterialCardUniqueId.Add (listTrainingMaterials [i].cardData.uniqueID);
				} else if (listTrainingMaterials[i].trainerDataId > 0) {
					GameWorkData.Instance.listTrainingMaterialTrainerId.Add(listTrainingMaterials[i].trainerDataId);
				}
			}
		}
	}

	/// <summary>
	/// Keeps all picks when the next scene is one of the two card-selection scenes. Otherwise it
	/// clears the trainer, the skill ids and the materials, and also the target unless this scene
	/// is being reloaded.
	/// </summary>
	override protected void OnDestroyCalled()
	{
		base.OnDestroyCalled();

		if (CationGameController.Instance.sceneWithNext != CationGameController.GameScene.TrainingSelectMaterialCard && CationGameController.Instance.sceneWithNext != CationGameController.GameScene.TrainingSelectTargetCard && GameWorkData.Instance != null)
		{
			if (CationGameController.Instance.sceneWithNext != CationGameController.GameScene.SkillTransferMain) {
				GameWorkData.Instance.targetCardUniqueId = 0;	
			}

			GameWorkData.Instance.skillUpTrainerCardUniqueId = 0;
			GameWorkData.Instance.targetSkillUpTransferId = 0;
			GameWorkData.Instance.trainerSkillTransferId = 0;
			GameWorkData.Instance.listTrainingMaterialCardUniqueId = new List<uint>();
			GameWorkData.Instance.listTrainingMaterialTrainerId = new List<int>();
		}
	}

	public void ProceedSkillTransfer()
	{
		Debug.Log ("ProceedSkillTransfer");
		StartCoroutine(SkillTransferProceed());
	}

	/// <summary>
	/// Sends the transfer, loads the returned game data, then plays the result sequence: the upper
	/// panel fades out, the card image moves, the result animation plays and the result panel fades
	/// in.
	/// </summary>
	public IEnumerator SkillTransferProceed()
	{
		resultShowed = true;

		int tempValueNecessary;
		// The rate shown for the chosen currency is sent with the request.
		if (usingKoban) {
			tempValueNecessary = probKoban;
		}
		else {
			tempValueNecessary = probZeni;
		}

		List<uint> materialCards = new List<uint>();
		List<int> materialTrainers = new List<int>();

		// Materials are sent only for koban; a zeni transfer sends empty arrays.
		if (usingKoban) {

			// 参加カード
			foreach (TrainingMaterial mat in listTrainingMaterials) {
				CardData crd = mat.cardData;
				if (crd != null) {
					materialCards.Add(crd.uniqueID);
				} else if (mat.trainerDataId > 0) {
					materialTrainers.Add(mat.trainerDataId);
				}
			}
		}
		// The trainer name is read before the request and the data update, so the message uses the
		// name from before the transfer.
		string materialCardName = trainerCardData.catName;

		GameObject.Find("CommonMenu_New").SetActive(false);

		AsyncProcess asyncProcess;
		asyncProcess = new AsyncProcess(new AsyncProcess_Network<NetworkSendData_SkillLevelTransfer, NetworkReceiveData_SkillLevelTransfer>(new NetworkSendData_SkillLevelTransfer(usingKoban, selectedCardData.uniqueID, trainerCardData.uniqueID, GameWorkData.Instance.trainerSkillTransferId, (byte)skillSlot, materialCards.ToArray(), materialTrainers.ToArray(), tempValueNecessary, false)));
		yield return asyncProcess.WaitEnd();
		if (asyncProcess.isSuccess) {
			AsyncProcess_ResultData_Network<NetworkReceiveData_SkillLevelTransfer>	data = (asyncProcess.GetResult(0) as AsyncProcess_ResultData_Network<NetworkReceiveData_SkillLevelTransfer>);
			// The reply replaces the game data, and the target is looked up again so cardResult
			// shows its skills after the transfer.
			GameData.Instance.RecieveData(data.recieveData.gd);
			cardResult = GameData.Instance.cardData.GetCardFromUniqueID(selectedCardData.uniqueID);

			GameWorkData.Instance.listTrainingMaterialCardUniqueId.Clear();
			GameWorkData.Instance.listTrainingMaterialTrainerId.Clear();

			// Animations wait until the confirm dialog has been destroyed.
			yield return new WaitWhile(() => confirmYesNo != null);

			fadeOutGroup.DOFade(0, GameDefine.HALF_TIME).OnComplete(delegate {
				fadeOutGroup.blocksRaycasts = false;
			});

			RectTransform cardStillRect = selectedCardStill.GetComponent<RectTransform>();

			// The move starts after the half-time fade delay and takes three quarters of
			// HALF_TIME.
			DOTween.To(() => cardStillRect.anchoredPosition3D, x => cardStillRect.anchoredPosition3D = x, new Vector3(667, -384, 0), GameDefine.HALF_TIME * 0.75f)
				.SetEase(Ease.InCubic)
				.SetDelay(GameDefine.HALF_TIME);

			cardStillRect.DOScale (new Vector3 (0.85f, 0.85f, 0.85f), GameDefine.HALF_TIME * 0.75f)
						.SetEase(Ease.Linear)
						.SetDelay(GameDefine.HALF_TIME);

            StartReappearMaterials(1);

			yield return new WaitForSeconds(GameDefine.HALF_TIME * 1.1f);

			// Runs once: one press animation and sound.
			for (int i = 0; i < 1; i ++)
			{
				selectedCardStill.gameObject.AddPushAnime(1, 1.0f, KTUIButtonAnime.Type.Both, 15);
				SoundManager.Instance.PlaySE(SE_ID.G_053);
				yield return new WaitForSeconds(GameDefine.HALF_TIME / 4);
			}

			// sc of 0 means failure; any other value means success and picks an overwrite or
			// new-skill message depending on whether a target skill was chosen.
			if (data.recieveData.sc == 0)
			{
				SoundManager.Instance.PlaySE(SE_ID.N_116);
				resultSwf.Init(3);
				resultText.text = string.Format(LocalizationManager.instance.GetLocalizedValue("MSG_TRAINING_SKILL_TRANSFER_FAILURE"), cardResult.catName);
            }
			else
			{
				SoundManager.Instance.PlaySE(SE_ID.Shrine_Win);
				resultSwf.Init(2);
				if (GameWorkData.Instance.targetSkillUpTransferId > 0) {
					resultText.text = string.Format(
						LocalizationManager.instance.GetLocalizedValue("MSG_TRAINING_SKILL_TRANSFER_SUCCESS_OVERWRITE"),
                        materialCardName, ConstData.Instance.skillBaseData[ConstData.Instance.skillData[GameWorkData.Instance.trainerSkillTransferId].nSkillBaseId].name, cardResult.catName, ConstData.Instance.skillBaseData[ConstData.Instance.skillData[GameWorkData.Instance.targetSkillUpTransferId].nSkillBaseId].name);
				} else {
					resultText.text = string.Format(
						LocalizationManager.instance.GetLocalizedValue("MSG_TRAINING_SKILL_TRANSFER_SUCCESS_NEW"),
                        materialCardName, ConstData.Instance.skillBaseData[ConstData.Instance.skillData[GameWorkData.Instance.trainerSkillTransferId].nSkillBaseId].name, cardResult.catName);
				}
			}

			// Shows the three skills of the updated card in the result panel.
			listSkillDetailMini = new List<SkillDetailMiniController>();
			for (int i = 0; i < 3; i++) {
				listSkillDetailMini.Add(Instantiate(masterSkillDetailMini, skillDetailMiniPos[i]));
				listSkillDetailMini[i].transform.localPosition = Vector3.zero;
				listSkillDetailMini[i].Init(cardResult.nSkillIndex[i], null, false);
			}

			// The card returns to its final spot only after the result animation reports done.
			yield return new WaitWhile(() => !resultSwf.isDone);

			yield return DOTween.To(() => cardStillRect.anchoredPosition3D, x => cardStillRect.anchoredPosition3D = x, new Vector3(310, -454, 0), GameDefine.HALF_TIME * 0.75f).SetEase(Ease.InCubic).WaitForCompletion();

			fadeInGroup.DOFade(1, GameDefine.HALF_TIME).OnComplete(delegate {
				fadeInGroup.blocksRaycasts = true;
			});

			if (data.recieveData.sc != 0)
			{
				SoundManager.Instance.PlaySE(SE_ID.G_038);
			}
		} else {
			// On failure resultShowed stays true, so no button can start a second transfer.
			CationGameController.Instance.SceneReply_Error_GotoTitle(asyncProcess.m_nErrorCode);
			yield break;
		}
	}

    private void StartReappearMaterials(int count)
    {
        reappearMat.SetActive(true);
        StartCoroutine(reappearMaterial(count));
    }

    /// <summary>
    /// Plays the first count clips, spaced HALF_TIME/4 apart; count must not exceed
    /// listReappearMat.Count. A skip stops the loop, but the final wait still runs before the panel
    /// is hidden.
    /// </summary>
    private IEnumerator reappearMaterial(int count)
    {
        for (int i = 0; i < count; i++)
        {
            if (reappearSkip)
                break;
            listReappearMat[i].Play(true);
            yield return new WaitForSeconds(GameDefine.HALF_TIME / 4);
        }
        yield return new WaitForSeconds(GameDefine.HALF_TIME * 1.5f);
        reappearMat.SetActive(false);
    }
}
