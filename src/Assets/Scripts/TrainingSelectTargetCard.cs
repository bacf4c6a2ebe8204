/*
 * Target card selection scene for training, skill-up and skill transfer, using the card selection
 * mode stored in the shared work data. Confirm stores the chosen card as the target, or 0 when
 * nothing is selected, keeps the material IDs read at start, resets the relevant skill IDs and
 * returns to the matching main scene. A tutorial block is created on the first visit from the
 * training menu, and shared selection state is cleared on destroy unless the next scene is one of
 * the main scenes or LevelUp.
 */
using UnityEngine;

public class TrainingSelectTargetCard : SceneMainBase {

	public CardList	cardList;
	public KTUIButton	confirmButton;

	[HideInInspector]
	public uint trainingCardUniqueId;
	
	[HideInInspector]
	public uint[] trainingMaterialCardUniqueId;



	private static TrainingSelectTargetCard trainingSelectTargetCard;

    private GameObject tutorialBlock;
	/// <summary>
	/// Lazy lookup that searches the scene when no live instance is cached and logs an error if
	/// none is found.
	/// </summary>
	public static TrainingSelectTargetCard Instance()
	{
		if( !trainingSelectTargetCard )
		{
			trainingSelectTargetCard = FindObjectOfType(typeof(TrainingSelectTargetCard)) as TrainingSelectTargetCard;
			if( !trainingSelectTargetCard )
				Debug.LogError ("There needs to be one active TrainingSelectTargetCard script on a GameObject in your scene.");
		}

		return trainingSelectTargetCard;
	}

	protected override void OnAwake()
	{
		base.OnAwake();
		//投げられたカードリストのモードを教える
		cardList.mode = (CardList.Mode)GameWorkData.Instance.cardSelectMode;

	}
	
	/// <summary>
	/// Loads the target and material IDs from the shared work data. The tutorial block is created
	/// only in TrainingTarget mode when the first view of the training main screen has not been
	/// marked finished.
	/// </summary>
	protected override void OnStart ()
	{
		base.OnStart ();

		if ( GameWorkData.Instance != null ) {
			//対象となるカードをGameWorkデータの内容と同じにする
			trainingCardUniqueId = GameWorkData.Instance.targetCardUniqueId;
			//グローバルデータからもってくる
			trainingMaterialCardUniqueId = GameWorkData.Instance.listTrainingMaterialCardUniqueId.ToArray();
		}
		/// 育成メニューから始めたとき
		if( !GameData.Instance.playerData.hasFinishFirstView(TutorialFirstView.TRAINING_MAIN) && GameWorkData.Instance.cardSelectMode == CardList.Mode.TrainingTarget ){
            // Push tutorial block
            GameObject blockObject = (GameObject)Instantiate(KTUIRoot.Instance.tutorialBlockObject);
		}
	}

	public void OnPushButton( string name )
	{
		if ( name == "Back" ) {
			
			// In training, Back returns to training main if a card is selected, otherwise to the
			// card menu. The skill checks that follow are separate ifs, but the modes do not
			// overlap, so at most one scene reply fires.
			if(GameWorkData.Instance.cardSelectMode == CardList.Mode.TrainingTarget){
				if ( cardList.selectedCardStillList.Count > 0 ) {
					CationGameController.Instance.SceneReply_TrainingMain();
				}else{
					CationGameController.Instance.SceneReply_CardMenu();
				}
			}
			if ( GameWorkData.Instance.cardSelectMode == CardList.Mode.SkillUpTrainer || GameWorkData.Instance.cardSelectMode == CardList.Mode.SkillUpTarget ) {
				CationGameController.Instance.SceneReply_SkillUpMain();
			}else if ( GameWorkData.Instance.cardSelectMode == CardList.Mode.SkillTransferTrainer || GameWorkData.Instance.cardSelectMode == CardList.Mode.SkillTransferTarget ) {
				CationGameController.Instance.SceneReply_SkillTransferMain();
			}
			
		}else if ( name == "Confirm" ) {
			
			OnSelectTargetCard();
			
		}
	}

	/// <summary>
	/// With single selection, picking one card confirms immediately.
	/// </summary>
	public void UpdateButton() {
		if(cardList.maxCount == 1 && cardList.selectedCardStillList.Count>0){
			OnPushButton("Confirm");
		}
	}

	public void OnSelectTargetCard()
	{
		if ( GameWorkData.Instance != null ) {
			// The first selected card becomes the target; with no selection the target is 0.
			if((object)cardList.selectedCardStillList!=null && cardList.selectedCardStillList.Count>0){
				GameWorkData.Instance.targetCardUniqueId = cardList.selectedCardStillList[0].cardFace.cardData.uniqueID;
			}else{
				GameWorkData.Instance.targetCardUniqueId = 0;
			}
			
			// Writes back the material IDs copied in OnStart so the material selection survives
			// the target change.
			GameWorkData.Instance.listTrainingMaterialCardUniqueId = new System.Collections.Generic.List<uint>( trainingMaterialCardUniqueId );

		}
		
		switch ( GameWorkData.Instance.cardSelectMode ) {
		case CardList.Mode.TrainingTarget:
			CationGameController.Instance.SceneReply_TrainingMain ();
			break;
		case CardList.Mode.SkillUpTarget:
		case CardList.Mode.SkillUpTrainer:
                // A new skill-up target resets the chosen skill ID; choosing a trainer keeps it.
                if ( GameWorkData.Instance.cardSelectMode == CardList.Mode.SkillUpTarget ) {
                    GameWorkData.Instance.targetSkillUpTransferId = 0;
                }
			CationGameController.Instance.SceneReply_SkillUpMain ();
			break;
		case CardList.Mode.SkillTransferTarget:
        case CardList.Mode.SkillTransferTrainer:
                    // Choosing the transfer target resets the target skill, choosing the trainer
                    // resets the trainer skill.
                    if ( GameWorkData.Instance.cardSelectMode == CardList.Mode.SkillTransferTarget ) {
                        GameWorkData.Instance.targetSkillUpTransferId = 0;
                    } else {
                        GameWorkData.Instance.trainerSkillTransferId = 0;
                    }
			CationGameController.Instance.SceneReply_SkillTransferMain ();
			break;
		}
	}
	
	protected override void OnDestroyCalled()
	{
		base.OnDestroyCalled();

		// Unlike the material screen, LevelUp is also allowed to keep the selection.
		if(	CationGameController.Instance.sceneWithNext != CationGameController.GameScene.TrainingMain && 
			CationGameController.Instance.sceneWithNext != CationGameController.GameScene.SkillUpMain &&
			CationGameController.Instance.sceneWithNext != CationGameController.GameScene.SkillTransferMain && 
			CationGameController.Instance.sceneWithNext != CationGameController.GameScene.LevelUp &&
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
