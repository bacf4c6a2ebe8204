/*
 * Yes/no dialog for continuing to the next shrine stage. "Yes" sets the "csp" preference to 0 and
 * starts a coroutine that sends a proceed request charging the continueFood value of the dungeon
 * entry indexed by the "edid" preference. On failure it hands the error code to the title-return
 * error reply. On success it stores the returned game data, closes this dialog and its parent, and
 * starts the stage.
 */
using UnityEngine;

using System.Collections;
using System.Collections.Generic;

public class ShrineNextStageConfirmController : KTUIYesNo {
	public KTUIWindowBase parentPopUp;
	protected override void OnAwake()
	{
		base.OnAwake();
	}
	protected override void OnStart(){
		base.OnStart();
		if ( ShrineBattle.Instance == null ) {
			int stageNum = ConstData.Instance.shrineDungeonData[PlayerPrefs.GetInt("edid")].nStageNum;
		}
		List<KeyValuePair<string, int>> currentDropRewards = ShrineBattle.GetDropRewardsFromString(PlayerPrefs.GetString("cdd"));
	}

	public override void OnPushButton(string name) {
		if(name=="Yes"){
			PlayerPrefs.SetInt("csp",0);
			StartCoroutine(proceedAndUpdateFood());
		}
		base.OnPushButton(name);
	}

	public IEnumerator proceedAndUpdateFood() {
		// The helper id sent with the request is taken from the first card entry.
		uint helperID = GameData.Instance.cardData[0].uniqueID;

		AsyncProcess process = new AsyncProcess(new AsyncProcess_Network<NetworkSendData_ProceedShrineStage,NetworkRecieveData_ProceedShrineStage>(new NetworkSendData_ProceedShrineStage(ConstData.Instance.shrineDungeonData[PlayerPrefs.GetInt("edid")].nContinueFood, helperID, 1)));
		// The stage starts only after this response arrives and succeeds.
		yield return process.WaitEnd();
		if(process.isSuccess==false)
		{
			CationGameController.Instance.SceneReply_Error_GotoTitle(process.m_nErrorCode, true);
			yield break;
		}
		AsyncProcess_ResultData_Network<NetworkRecieveData_ProceedShrineStage> result = process.GetResult(0) as AsyncProcess_ResultData_Network<NetworkRecieveData_ProceedShrineStage>;
		GameData.Instance.RecieveData(result.recieveData.gd);

		parentPopUp.Exit();
		this.Exit();

		ShrineBattle.Instance.startStage();
	}
}
