/*
 * Material or trainer selection scene for training, skill-up and skill transfer, driven by the
 * card selection mode stored in the shared work data. It shows a card list and a miko list,
 * updates an experience preview and selection counts as the selection changes, and on Confirm
 * writes the chosen card IDs and miko trainer IDs back into the shared work data before returning
 * to the matching main scene. When the scene is destroyed while leaving for any scene other than
 * those three main scenes, the shared selection state is cleared.
 */
using UnityEngine;
using TMPro;

public class TrainingSelectMaterialCard : SceneMainBase {

	
	public CardList	cardList;
	public MikoList mikoList;

	public KTUIButton	confirmButton;
	public KTUIButton	mikoButton;
	public KTUIButton	bushouButton;
	public ExpBarController expBar;
	public TMP_Text cardCount;
	public TMP_Text mikoCount;


	[HideInInspector]
	public uint trainingCardUniqueId;
	
	[HideInInspector]
	public uint[] trainingMaterialCardUniqueId;


	private static TrainingSelectMaterialCard trainingSelectMaterialCard;


	/// <summary>
	/// Lazy lookup: the first call, or any call after the cached instance is destroyed, searches
	/// the scene, and an error is logged if none exists.
	/// </summary>
	public static TrainingSelectMaterialCard Instance()
	{
		if( !trainingSelectMaterialCard )
		{
			trainingSelectMaterialCard = FindObjectOfType(typeof(TrainingSelectMaterialCard)) as TrainingSelectMaterialCard;
			if( !trainingSelectMaterialCard )
				Debug.LogError ("There needs to be one active TrainingSelectMaterialCard script on a GameObject in your scene.");
		}

		return trainingSelectMaterialCard;
	}

	protected override void OnAwake()
	{
		base.OnAwake();
		//投げられたカードリストのモードを教える
		
		
		cardList.mode = (CardList.Mode)GameWorkData.Instance.cardSelectMode;
		// The miko list offers plain training materials in TrainingMaterial mode and skill-up
		// training materials in every other mode.
		mikoList.Init(cardList.mode == CardList.Mode.TrainingMaterial   ? RewardTypeEnum.TrainingMaterial :  RewardTypeEnum.SkillUpTrainingMaterial);
		mikoList.Turn(false);
		
		// Trainer selection for skill transfer or skill-up allows only cards, so both list toggle
		// buttons are hidden.
		if(GameWorkData.Instance.cardSelectMode == CardList.Mode.SkillTransferTrainer || GameWorkData.Instance.cardSelectMode == CardList.Mode.SkillUpTrainer )
		{
			///スキル系のトレーナー選択では切り替えボタンを隠す
			mikoButton.gameObject.SetActive(false);
			bushouButton.gameObject.SetActive(false);
			
		}
		

		
		
		// Skill-up and skill-transfer materials come only from the miko list: the title changes,
		// the miko list is shown, and both toggles are hidden.
		if(cardList.mode == CardList.Mode.SkillUpMaterial){
			ChangeTitle("MSG_GENERAL_TRAINING_SUPPORTER");
			OnPushButton("ShowMiko");
			bushouButton.gameObject.SetActive(false);
			mikoButton.gameObject.SetActive(false);



		}else if(cardList.mode == CardList.Mode.SkillTransferMaterial){

			ChangeTitle("MSG_GENERAL_TRAINING_SUPPORTER");
			OnPushButton("ShowMiko");
			bushouButton.gameObject.SetActive(false);
			mikoButton.gameObject.SetActive(false);
		}
		
		
		
	}
	
	protected override void OnStart ()
	{
		base.OnStart ();
		
		// Starts from the target card and material cards already stored in the shared work data.
		if ( GameWorkData.Instance != null ) {
			//対象となるカードをGameWorkデータの内容と同じにする
			trainingCardUniqueId = GameWorkData.Instance.targetCardUniqueId;
			//グローバルデータからもってくる
			trainingMaterialCardUniqueId = GameWorkData.Instance.listTrainingMaterialCardUniqueId.ToArray();


		}

		UpdateExpBar();
		UpdateSelectedCount();
	}

	public void OnPushButton( string name )
	{
		if ( name == "Back" ) {
			
			if ( GameWorkData.Instance.cardSelectMode == CardList.Mode.SkillUpMaterial || GameWorkData.Instance.cardSelectMode == CardList.Mode.SkillUpTrainer ) {
				CationGameController.Instance.SceneReply_SkillUpMain();
			} else if ( GameWorkData.Instance.cardSelectMode == CardList.Mode.TrainingMaterial ) {
				CationGameController.Instance.SceneReply_TrainingMain();
			}else if ( GameWorkData.Instance.cardSelectMode == CardList.Mode.SkillTransferMaterial || GameWorkData.Instance.cardSelectMode == CardList.Mode.SkillTransferTrainer ) {
				CationGameController.Instance.SceneReply_SkillTransferMain();
			}
			
		}else if ( name == "Confirm" ) {
			
			OnSelectMaterialCard();
			UpdateUseTrainerList();
			
		}else if(name == "ShowCard"){
			cardList.Turn(true);
			mikoList.Turn(false);
			
		}else if(name == "ShowMiko"){
			cardList.Turn(false);
			mikoList.Turn(true);

		}
	}


	/// <summary>
	/// Hiding the bar does not end the method; the preview below is computed only in
	/// TrainingMaterial mode and only when the target card exists.
	/// </summary>
	public void UpdateExpBar() {
		if(GameWorkData.Instance.targetCardUniqueId == 0 || cardList.mode == CardList.Mode.SkillUpTarget || cardList.mode == CardList.Mode.SkillUpTrainer
				|| cardList.mode == CardList.Mode.SkillUpMaterial || cardList.mode == CardList.Mode.SkillTransferTarget ||  cardList.mode == CardList.Mode.SkillTransferTrainer
				|| cardList.mode == CardList.Mode.SkillTransferMaterial ) {
			expBar.gameObject.SetActive(false);
		}

		CardData targetCard = GameData.Instance.cardData.GetCardFromUniqueID(GameWorkData.Instance.targetCardUniqueId);

		if(cardList.mode == CardList.Mode.TrainingMaterial) {
			int expAdd = 0;

			System.Collections.Generic.List<TrainingMaterial> materialTrainer = new System.Collections.Generic.List<TrainingMaterial>();
			// Selected card entries without card data are skipped.
			foreach(CardStill still in cardList.selectedCardStillList){
				if(still.cardData!=null){
					materialTrainer.Add(new TrainingMaterial(still.cardData));
				}
			}

			foreach(MikoListItem mi in mikoList.listMikoListItem){
				if(mi.adjustingAmount > 0){
					// Each miko item adds one material per unit of adjustingAmount, e.g. 2
					// selected cards plus one miko at 3 give 5 materials.
					for(int i = 0; i < mi.adjustingAmount; i++){
						materialTrainer.Add(new TrainingMaterial(mi.mikoId, mi.trainerType));
					}
				}
			}


			if(targetCard!=null){
				expAdd = (int)ConstTrainingExpAddData.GetTotalExpAdd(targetCard, materialTrainer);
				// The bar gets the gained experience, the current level's experience plus that
				// gain, and the total experience the card needs to level up.
				expBar.Init(ExpBarController.BarType.EXPERIENCEGAIN, expAdd, GameData.Instance.cardData.GetCardFromUniqueID(GameWorkData.Instance.targetCardUniqueId).getCurrentLevelExp()+expAdd, GameData.Instance.cardData.GetCardFromUniqueID(GameWorkData.Instance.targetCardUniqueId).getTotalLevelUpRequiredExp());
			}
		}else if(cardList.mode == CardList.Mode.SkillUpTrainer || cardList.mode == CardList.Mode.SkillTransferTrainer ) {
			confirmButton.gameObject.SetActive(false);
		}
	}

	public void UpdateSelectedCount() {
		cardCount.text = cardList.selectedCardStillList.Count.ToString();
		mikoCount.text = cardList.mikoSelectedCount.ToString();
	}

	/// <summary>
	/// Called after a selection change; when the list allows only one card and one is selected, it
	/// confirms at once.
	/// </summary>
	public void UpdateButton() {
		UpdateExpBar();
		UpdateSelectedCount();
		if(cardList.maxCount == 1 && cardList.selectedCardStillList.Count>0){
			OnPushButton("Confirm");
		}
	}

	/// <summary>
	/// Writes the selection back to the shared work data and returns to the matching main scene.
	/// Trainer modes store only the first selected card, other modes replace the material list, and
	/// an empty selection resets the trainer ID to 0 or the material list to empty.
	/// </summary>
	public void OnSelectMaterialCard()
	{
		if ( GameWorkData.Instance != null ) {

			GameWorkData.Instance.targetCardUniqueId = trainingCardUniqueId;
			if ( cardList.selectedCardStillList.Count > 0 ) {
				if ( GameWorkData.Instance.cardSelectMode == CardList.Mode.SkillUpTrainer || GameWorkData.Instance.cardSelectMode == CardList.Mode.SkillTransferTrainer) {
					GameWorkData.Instance.skillUpTrainerCardUniqueId = cardList.selectedCardStillList[ 0 ].cardFace.cardData.uniqueID;
				} else {
					GameWorkData.Instance.listTrainingMaterialCardUniqueId = new System.Collections.Generic.List<uint>();
					for ( int i = 0; i < cardList.selectedCardStillList.Count; i++ ) {
						if ( cardList.selectedCardStillList[ i ].cardFace.cardData != null ) {
							GameWorkData.Instance.listTrainingMaterialCardUniqueId.Add( cardList.selectedCardStillList[ i ].cardFace.cardData.uniqueID );
							
						}
					}
				}
			}else{
				if ( GameWorkData.Instance.cardSelectMode == CardList.Mode.SkillUpTrainer || GameWorkData.Instance.cardSelectMode == CardList.Mode.SkillTransferTrainer) {
					GameWorkData.Instance.skillUpTrainerCardUniqueId = 0;
				}else{
					GameWorkData.Instance.listTrainingMaterialCardUniqueId = new System.Collections.Generic.List<uint>();
				}
			}
		}
		// Sorts the trainer ID list as it stands when this runs; on Confirm, UpdateUseTrainerList
		// rebuilds that list afterwards, after the scene change has already been requested.
		GameWorkData.Instance.listTrainingMaterialTrainerId.Sort();
		if ( GameWorkData.Instance.cardSelectMode == CardList.Mode.SkillUpMaterial || GameWorkData.Instance.cardSelectMode == CardList.Mode.SkillUpTrainer ) {
			CationGameController.Instance.SceneReply_SkillUpMain();
		} else if ( GameWorkData.Instance.cardSelectMode == CardList.Mode.TrainingMaterial ) {
			CationGameController.Instance.SceneReply_TrainingMain();
		}else if ( GameWorkData.Instance.cardSelectMode == CardList.Mode.SkillTransferMaterial || GameWorkData.Instance.cardSelectMode == CardList.Mode.SkillTransferTrainer ) {
			CationGameController.Instance.SceneReply_SkillTransferMain();
		}
	}
	
	/// <summary>
	/// Rebuilds the trainer ID list with each miko ID repeated by its adjustingAmount, e.g. ID 7 at
	/// amount 2 gives [7, 7].
	/// </summary>
	public void UpdateUseTrainerList(){
		GameWorkData.Instance.listTrainingMaterialTrainerId = new System.Collections.Generic.List<int>();
		foreach(MikoListItem i in mikoList.listMikoListItem){
			for(int j = 0; j < i.adjustingAmount; j++){
				GameWorkData.Instance.listTrainingMaterialTrainerId.Add(i.mikoId);
			}
		}
	}
	
	protected override void OnDestroyCalled()
	{
		base.OnDestroyCalled();

		// Selections survive only when moving to TrainingMain, SkillUpMain or SkillTransferMain,
		// which are the scenes this screen returns to.
		if(	CationGameController.Instance.sceneWithNext != CationGameController.GameScene.TrainingMain && 
			CationGameController.Instance.sceneWithNext != CationGameController.GameScene.SkillUpMain && 
			CationGameController.Instance.sceneWithNext != CationGameController.GameScene.SkillTransferMain && 
			GameWorkData.Instance!=null ) {
			GameWorkData.Instance.targetCardUniqueId = 0;
			GameWorkData.Instance.skillUpTrainerCardUniqueId = 0;
			GameWorkData.Instance.targetSkillUpTransferId = 0;
			GameWorkData.Instance.trainerSkillTransferId = 0;
			GameWorkData.Instance.listTrainingMaterialCardUniqueId = new System.Collections.Generic.List<uint>();
			GameWorkData.Instance.listTrainingMaterialTrainerId = new System.Collections.Generic.List<int>();
		}
	}
	
}
