/*
 * Confirms continuing a dungeon. On Yes it sends a continue request and loads the returned game,
 * battle and unit data into the singletons. It then reinitialises the battle and changes to the
 * shrine battle scene. If the request fails, the game goes to the title screen with the error
 * code.
 */
using UnityEngine;
using System.Collections;

public class ShrineRetryConfirmController : KTUIYesNo
{
    // Use this for initialization
    protected override void OnAwake()
    {
        base.OnAwake();
    }

    public override void OnPushButton(string name)
    {
        if (name == "Yes")
        {
            StartCoroutine(ContinueDungeon());
        }
    }

    private IEnumerator ContinueDungeon() {
		var asyncProcess = new AsyncProcess(new AsyncProcess_Network<NetworkSendData_ContinueDungeon, NetworkReceiveData_ContinueDungeon>(new NetworkSendData_ContinueDungeon()));

        // The fade is shown and the progress display is hidden while the request is waiting.
        asyncProcess.m_isFade = true;
        asyncProcess.m_isShowProgress = false;
        yield return asyncProcess.WaitEnd();

		if (!asyncProcess.isSuccess)
		{
			CationGameController.Instance.SceneReply_Error_GotoTitle( asyncProcess.m_nErrorCode , true );
		}
		else
		{
			var res = asyncProcess.GetResult(0) as AsyncProcess_ResultData_Network<NetworkReceiveData_ContinueDungeon>;
            GameData.Instance.RecieveData(res.recieveData.gd);
            ShrineBattleData.Instance.RecieveData(res.recieveData.ds);
            // du holds twelve units: indices 0–4 are player units, 5 is the friend unit, and 6–11
            // are enemies, read at i + 6. For i = 5 the friend comes from du[5] and the enemy from
            // du[11]. In the tutorial dungeon the friend slot is skipped.
            for (int i = 0; i < 6; i++)
			{
				if (i < 5)
				{
					ShrineBattleData.Instance.playerUnitData[i].RecieveData(res.recieveData.du[i]);
				}
                else if (!GameData.Instance.playerData.isInTutorialDungeon())
                {
                    ShrineBattleData.Instance.friendUnitData.RecieveData(res.recieveData.du[i]);
                }

                ShrineBattleData.Instance.enemyUnitData[i].RecieveData(res.recieveData.du[i + 6]);
			}

			// The battle is reinitialised from the data just loaded, before the scene change.
			ShrineBattle.Instance.initContinue();
			CationGameController.Instance.ChangeScene( CationGameController.GameScene.ShrineBattle , true );
			base.OnPushButton(this.name);
		}	
	}

}
