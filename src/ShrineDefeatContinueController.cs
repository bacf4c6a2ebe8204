/*
 * Defeat window that offers to continue the shrine battle for a koban price or to give up. On
 * start it shows the price, or shows 0 and disables the give-up button while the tutorial is
 * incomplete. It also lists the drops gathered so far, and it refreshes the player's koban count
 * every frame. Retry checks the balance and asks for confirmation, then ContinueDungeon requests
 * the continue from the server. It loads the returned game, battle and unit data into the
 * singletons and reloads the battle scene.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;

public class ShrineDefeatContinueController : KTUIWindowBase
{
    public	ShrineGiveUpConfirmController 	masterGiveUpConfirm;
    public	KobanLackConfirmYesNo		    masterKobanLack;

    public	GameObject	objWindowParent;
    public	KTUIButton	btnGiveUp;

    public ShrineDropListController dropList;
    public TMP_Text dropCurrText;

    public TMP_Text currKobanText;
    public TMP_Text costKobanText;

    protected override void OnAwake()
	{
		base.OnAwake ();
	}

	protected override void OnStart()
	{
		base.OnStart();

        objWindowParent.Open();

        if (GameData.Instance.playerData.isTutorialComplete())
        {
            costKobanText.text = ShrineBattle.kcd.nPrice.ToString("#,##0");
        }
        else
        {
            btnGiveUp.disable = true;
            costKobanText.text = "0";
        }

        // With no drops, the reward caption is cleared and the window height is set to 338 to
        // leave out the list area.
        if (ShrineBattleData.Instance.dropList.Count > 0)
        {
            dropList.Init(ShrineBattleData.Instance.dropList.ToArray());
            dropCurrText.text = LocalizationManager.instance.GetLocalizedValue("MSG_DUNGEON_DIALOGBODY_REWARDS_SO_FAR");
            dropList.RevealQuick();
        }
        else
        {
            dropCurrText.text = string.Empty;
            objWindowParent.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 338f);
        }
    }

	protected override void OnExit()
	{
        base.gameObject.CloseDirect(objWindowParent);
    }

	protected override void OnUpdate()
	{
		base.OnUpdate();

		currKobanText.text = GameData.Instance.playerData.nKoban.ToString("#,##0");
	}

	public IEnumerator OnPushButton(string name)
	{
		switch(name)
		{
		case "Retry":
        {
            // The price check applies only once the tutorial is complete, so during the tutorial
            // Retry always goes to the confirmation.
            if (GameData.Instance.playerData.isTutorialComplete() && (ShrineBattle.kcd.nPrice > GameData.Instance.playerData.nKoban))
            {
                Instantiate(masterKobanLack);
            }
            else
            {
                KTUIYesNo.Blocked yesno = new KTUIYesNo.Blocked();
                yield return StartCoroutine(yesno.YesNo(LocalizationManager.instance.GetLocalizedValue("MSG_GENERAL_CONFIRM"), LocalizationManager.instance.GetLocalizedValue("MSG_DUNGEON_DIALOGBODY_REVIVE_YN"), null, KTUIYesNo.ButtonID.Yes));
                if (yesno.isYes)
                {
                    // ContinueDungeon is started, not awaited, so this handler ends while the
                    // request is still running.
                    StartCoroutine(ContinueDungeon());
                }
            }
            break;
        }
        case "GiveUp":
			// The confirmation window receives a reference to this window through parentPopUp.
			ShrineGiveUpConfirmController win = Instantiate<ShrineGiveUpConfirmController>(masterGiveUpConfirm);
			win.parentPopUp = this;
			break;
		}
	}

	IEnumerator	ContinueDungeon()
	{
		AsyncProcess

		asyncProcess	=	new	AsyncProcess
						(
							new	AsyncProcess_Network<NetworkSendData_ContinueDungeon, NetworkReceiveData_ContinueDungeon>(new NetworkSendData_ContinueDungeon())
						);
		// Fades the screen during the request and shows no progress indicator.
		asyncProcess.m_isFade			=	true;
		asyncProcess.m_isShowProgress	=	false;
		yield return	asyncProcess.WaitEnd();

		if(asyncProcess.isSuccess == false)
		{
			// A failed request sends the player back to the title with the error code.
			CationGameController.Instance.SceneReply_Error_GotoTitle(asyncProcess.m_nErrorCode);
			yield break;
		}

		AsyncProcess_ResultData_Network<NetworkReceiveData_ContinueDungeon> data = asyncProcess.GetResult(0) as AsyncProcess_ResultData_Network<NetworkReceiveData_ContinueDungeon>;

		// マスターデータ受け取り
		GameData.Instance.RecieveData(data.recieveData.gd);

		// 倒れたバトルデータの受け取り
		ShrineBattleData.Instance.RecieveData(data.recieveData.ds);

		// プレイヤーのデータ受け取り
        for (int j = 0; j < 6; ++j)
        {
            // du holds at least twelve entries. Indices 0 to 4 go to the player slots, index 5
            // goes to the friend slot (skipped inside the tutorial dungeon), and index j + 6 goes
            // to enemy slot j, so j = 5 reads the friend from du[5] and the last enemy from
            // du[11]. This runs after the battle data above because that RecieveData rebuilds
            // these slots.
            if (j < 5)
            {
                ShrineBattleData.Instance.playerUnitData[j].RecieveData(data.recieveData.du[j]);
            }
            else if (!GameData.Instance.playerData.isInTutorialDungeon())
            {
                ShrineBattleData.Instance.friendUnitData.RecieveData(data.recieveData.du[j]);
            }
            ShrineBattleData.Instance.enemyUnitData[j].RecieveData(data.recieveData.du[j+6]);
		}

		// Reloads the battle scene with the state just received.
		CationGameController.Instance.ChangeScene(CationGameController.GameScene.ShrineBattle, true);
	}
}
