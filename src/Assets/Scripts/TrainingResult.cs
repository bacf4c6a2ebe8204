/*
 * Training result scene that first shows the success text and result window, then, after Next,
 * switches to a level-up window with one up/down control per card parameter. The player spends a
 * budget of level-up points across the parameters while per-frame button updates and the checks in
 * updateLevelUp enforce the same rules: a cap of 20, no drop below the card's current level, no
 * parameter above the card's property parameter, and the property parameter cannot drop to or
 * below any other. Decide opens a yes/no prompt, and ProceedLevelUp sends the chosen levels to the
 * server, stores the returned card and opens the level-up confirm window.
 */
using UnityEngine;
using System.Collections;
using System;

public class TrainingResult : SceneMainBase
{
	/// <summary>
	/// レベルアップパラメータPrefab
	/// </summary>
	public GameObject PrefabLevelUpParam;
	/// <summary>
	/// 成功テキスト
	/// </summary>
	public GameObject SuccessTextObject;
	/// <summary>
	/// 結果表示ウィンドウ
	/// </summary>
	public GameObject ResultWindowObject;
	/// <summary>
	/// レベルアップウィンドウ
	/// </summary>
	public GameObject LevelUpWindowObject;
	/// <summary>
	/// 次へボタン
	/// </summary>
	public GameObject Next;
	
	/// <summary>
	/// 決定ボタン
	/// </summary>
	public KTUIButton Decide;
	
	
	/// <summary>
	/// はい・いいえの画面
	/// </summary>
	public GameObject PrefabTrainingLevelUpYesNo;
	
	public GameObject PrefabTrainingLevelUpConfirm;
	
	
	/// <summary>
	/// 本来のレベルアップ数
	/// </summary>
	private int startLevelUpRemain;
	/// <summary>
	/// レベルアップ予定数
	/// </summary>
	private int levelUpRemain;
	/// <summary>
	/// レベルアップ数
	/// </summary>
	private short[] levelCount;
	
	/// <summary>
	/// レベルアップコンポーネント
	/// </summary>
	private TrainingLevelUpParamController[] trainingLevelUpParam;
	
	/// <summary>
	/// カードアイコン
	/// </summary>
	public CardCharaIcon cardCharaIcon;
	
	/// <summary>
	/// カードデータ
	/// </summary>
	private CardData cardData;
	
	/// <summary>
	/// インスタンス
	/// </summary>
	private static TrainingResult __Instance;

	/// <summary>
	/// コンストラクタ
	/// </summary>
	private TrainingResult ()
	{
		// Unity builds the component, so each new instance overwrites the static reference and
		// Instance returns the most recently created one.
		__Instance = this;
	}
	
	/// <summary>
	/// インスタンス
	/// </summary>
	public static TrainingResult Instance {
		get {
			return __Instance;
		}
	}
	
	protected override void OnAwake ()
	{
		base.OnAwake ();
	}
	
	protected override void OnStart ()
	{
		base.OnStart ();
		
		SoundManager.Instance.PlaySE(SE_ID.Training_Result);
		
		// The trained card is looked up by the unique ID stored in the shared training work data;
		// its image ID drives the icon.
		cardData = GameData.Instance.cardData.GetCardFromUniqueID(GameWorkData.Instance.cationTrainingWorkData.cardTraining.uniqueID);
		cardCharaIcon.faceID = cardData.nImageId;
		
		if(GameData.Instance!=null && GameWorkData.Instance.cationTrainingWorkData!=null){
			/// レベルが変動しているならレベルアップ可能数を設定
			if(GameWorkData.Instance.cationTrainingWorkData.nAfterLevel != GameWorkData.Instance.cationTrainingWorkData.nBeforeLevel){
				
				// Budget is the card's limit minus levels already spent, e.g. limit 10, total 7
				// gives 3 points. If the level did not change, levelUpRemain stays 0, so
				// isHaveLevelUpRemain is false and every up button stays disabled.
				levelUpRemain = cardData.nTrainLevelLimit - cardData.nTotalTrainLevel;
				startLevelUpRemain = levelUpRemain;
			}
		}
		
	}
	
	protected override void OnUpdate ()
	{
		base.OnUpdate ();
		// Button states are recomputed every frame rather than after each change, so they always
		// reflect the current levelCount and remaining budget.
		updateParamControlButtonState();
	}
	
	/// <summary>
	/// Does nothing until SwitchToLevelUp has created the controls. Besides setting button states
	/// it also clamps levelCount back into the range between the card's current level and 20.
	/// </summary>
	private void updateParamControlButtonState(){
		if(trainingLevelUpParam!=null){
			foreach(TrainingLevelUpParamController con in trainingLevelUpParam){
				CardParameter param = con.getParameter();
				
				if(levelCount[(int)param]>=20){
					//それ以上はあげられない
					levelCount[(int)param] = 20;
					con.upButton.disable = true;
				}else{
					con.upButton.disable = false;
				}
				if(levelCount[(int)param]<=cardData.nTrainLevel[(int)param]){
					//もとのレベル以下にはできない
					levelCount[(int)param] = cardData.nTrainLevel[(int)param];
					con.downButton.disable = true;
				}else{
					con.downButton.disable = false;
				}
				//学科以上のパラメータにはできない
				if((int)param != cardData.nProperty && levelCount[(int)param]>=levelCount[(int)cardData.nProperty]){
					con.upButton.disable = true;
				}
				//学科が最大レベルでない限り他の数値が下げられない
				if((int)param == cardData.nProperty){
					for(int i = 0; i < levelCount.Length; i++) {
						if (i == (int)param) {
							continue;
						}
						if (levelCount[(int)param] <= levelCount[i]) {
							con.downButton.disable = true;
						}
					}
				}
				
				//レベル上昇できなくなっていたら光らせない
				if(!isHaveLevelUpRemain()){
					con.upButton.disable = true;
				}
			}
			
			/// レベルが１つでも上がって決定ボタンを押せるようにする
			if(startLevelUpRemain == levelUpRemain){
				Decide.disable = true;
			}else{
				Decide.disable = false;
			}
		}
	}
	
	public void OnPushButton( string name )
	{
		if ( name == "Next" ) {
			SwitchToLevelUp();
			
		}else if(name=="Decide") {
			
			
			GameObject objYesNo = (GameObject)GameObject.Instantiate(PrefabTrainingLevelUpYesNo);
			
			TrainingLevelUpYesNo scYesNo = objYesNo.GetComponent<TrainingLevelUpYesNo>();
			// The prompt gets this scene's GameObject as its receiver.
			scYesNo.recieveObject = this.gameObject;
			
		}else if ( name == "Back" ) {
			
			CationGameController.Instance.SceneReply_TrainingMain();
		}
	}
	
	
	
	/// <summary>
	/// レベルアップ確定用のサーバー通信
	/// </summary>
	public void ProceedLevelUp(){
		Debug.Log("ProceedLevelUp");
		StartCoroutine(LevelUpProceed());
	}
	
	public IEnumerator LevelUpProceed( )
	{
		uint targetCardId = cardData.uniqueID;
		// Sends the card's unique ID together with the whole levelCount array, so the server
		// receives the target level of every parameter rather than the increments.
		AsyncProcess asyncTask = new AsyncProcess( new AsyncProcess_Network<NetworkSendData_LevelUp, NetworkReceiveData_LevelUp>(	new NetworkSendData_LevelUp(targetCardId, levelCount)) );
		
		yield return asyncTask.WaitEnd();
		
		if( asyncTask.isSuccess ){
			
			AsyncProcess_ResultData_Network<NetworkReceiveData_LevelUp> result = asyncTask.GetResult(0) as AsyncProcess_ResultData_Network<NetworkReceiveData_LevelUp>;
			
			// The local card data is replaced by the server's copy before the confirm window reads
			// it back.
			GameData.Instance.cardData.UpdateCardDataByUniqueID(targetCardId, result.recieveData.cd);
			CardData card = GameData.Instance.cardData.GetCardFromUniqueID(targetCardId);
			
			GameObject levelUpConfirm = (GameObject)Instantiate(PrefabTrainingLevelUpConfirm);
					
			TrainingLevelUpConfirmController scConfirm = levelUpConfirm.GetComponent<TrainingLevelUpConfirmController>();
			
			// The confirm window receives the updated card, the skill data returned by the server,
			// and TrainingMain as the scene to go to next.
			scConfirm.initParams(card, result.recieveData.l_sk, CationGameController.GameScene.TrainingMain);
			
			SoundManager.Instance.PlaySE(SE_ID.LevelUpConfirm);
			
			
			
			
		}else{
			
			// Any network failure sends the game to the title via the error scene with the error
			// code.
			CationGameController.Instance.SceneReply_Error_GotoTitle(asyncTask.m_nErrorCode);
			
		}
		
		
		
		
	}
	
	/// <summary>
	/// True while at least one level-up point is left.
	/// </summary>
	public bool isHaveLevelUpRemain(){
		
		return (levelUpRemain>0);
	}
	
	/// <summary>
	/// パラメーター上昇
	/// </summary>
	/// <param name="control">パラメタ操作コンポーネント</param>
	public bool ParamLevelUp( TrainingLevelUpParamController control )
	{
		
		return updateLevelUp(control, 1);
		
	}
	
	/// <summary>
	/// パラメーター下降
	/// </summary>
	/// <param name="control">パラメタ操作コンポーネント</param>
	public bool ParamLevelDown( TrainingLevelUpParamController control )
	{
		return updateLevelUp(control, -1);
		
	}
	
	/// <summary>
	/// Shared by ParamLevelUp (+1) and ParamLevelDown (-1); returns false without changing anything
	/// when a rule blocks the step. The budget check covers both directions: with 0 points left, +1
	/// gives -1 and fails, while -1 gives 1 and passes to the later checks.
	/// </summary>
	public bool updateLevelUp( TrainingLevelUpParamController control, short increment ){
		/// 残りのレベル上昇数によって動作を変えようぜ
		if(levelUpRemain-increment < 0){
			// 上げられない
			return false;
		}
		CardParameter param = control.getParameter();
		
		if(0<increment && levelCount[(int)param]>=20){
			// 上げられない
			return false;
			
		}
		if(0>increment && levelCount[(int)param]<=cardData.nTrainLevel[(int)param]){
			// 下げられない
			return false;
		}
		// Same rule as the per-frame button update: only the property parameter may reach the
		// property parameter's level.
		if(0<increment && (int)param != cardData.nProperty && levelCount[(int)param]>=levelCount[(int)cardData.nProperty]){
			//学科以上のパラメータにはできない
			return false;
		}
		if(0>increment){
			//学科が最大レベルでない限り他の数値が下げられない
			if((int)param == cardData.nProperty){
				// Lowering the property parameter fails if any other parameter is equal or higher,
				// e.g. property 5 and another at 5 blocks the step.
				for(int i = 0; i < levelCount.Length; i++) {
					if (i == (int)param) {
						continue;
					}
					if (levelCount[(int)param] <= levelCount[i]) {
						return false;
					}
				}
			}
		}
		
		
		// Level and budget move in opposite directions, so spending one point on a parameter
		// lowers levelUpRemain by one and refunding restores it.
		levelCount[(int)param]+=increment;
		levelUpRemain = levelUpRemain - increment;
		
		// The control's display is updated only after the change is accepted.
		control.updateLevel(levelCount[(int)param]);
		
		return true;
	}
	
	
	/// <summary>
	/// Hides the result view and builds the level-up view; levelCount is reset to the card's
	/// current training levels each time this runs.
	/// </summary>
	private void SwitchToLevelUp(){
		SuccessTextObject.SetActive(false);
		ResultWindowObject.SetActive(false);
		Next.SetActive(false);
		LevelUpWindowObject.SetActive(true);
		
		int i = 0;
		if(trainingLevelUpParam==null){
			trainingLevelUpParam = new TrainingLevelUpParamController[5];
		}
		levelCount = new short[5];
		
		// Controls and levelCount are filled by position i in enum order, while other methods
		// index levelCount by the parameter's int value, so both orders are expected to match.
		foreach(CardParameter param in Enum.GetValues(typeof(CardParameter))){
			// Controls are spaced 1.43 apart starting at -2.86, giving x = -2.86, -1.43, 0, 1.43,
			// 2.86 for five parameters.
			Vector3 pos = new Vector3(-2.86f+(i*1.43f), -0.65f, -0.2f);
			GameObject levelUpParam = (GameObject)Instantiate(PrefabLevelUpParam, pos, Quaternion.identity);
			levelUpParam.transform.SetParent( LevelUpWindowObject.transform, false);
			
			levelUpParam.GetComponent<TrainingLevelUpParamController>().init(cardData, param, this.gameObject);
			trainingLevelUpParam[i] = levelUpParam.GetComponent<TrainingLevelUpParamController>();
			
			levelCount[i] = cardData.nTrainLevel[i];
			i++;
		}
	}


}
