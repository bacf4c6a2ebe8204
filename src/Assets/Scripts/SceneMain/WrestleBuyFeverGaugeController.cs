/*
 * Handles a press on the button that shares this object's name. When fever is not running and the
 * gauge is below 20, the press opens either a koban shortage prompt or a yes/no dialog that shows
 * the koban balance before and after the price. On yes, the dialog calls BuyFeverGauge by name on
 * this object, which starts the purchase request. On success, the shared game and player data are
 * refreshed, and whichever wrestle or daimyo prep controller is open updates its fever display.
 */
using System.Collections;
using UnityEngine;
using TMPro;

public class WrestleBuyFeverGaugeController : MonoBehaviour {

	public KTUIYesNo masterBuyDialog;
	public KobanLackConfirmYesNo masterKobanLack;

	private void OnPushButton(string nm)
	{
		if (nm == this.gameObject.name)		// 自分か
		{
			if (!GameWorkData.Instance.wrestlePlayer.fever &&					// フィーバー終わっている
				GameWorkData.Instance.wrestlePlayer.feverGauge < 20) 	// フィーバーゲージが最大値になっていない
			{
				// 超過すると料金がかかる
				if (GameData.Instance.playerData.nKoban - CationWrestleController.feverGaugeKoban.nPrice < 0)
				{
					// The prompt appears when the balance minus the price is below zero. For
					// example, a balance of 50 against a price of 100 gives -50.
					Instantiate(masterKobanLack);
				}
				else
				{
					// ダイアログ
					KTUIYesNo dialog = Instantiate(masterBuyDialog);

					dialog.titleTMPText.text = LocalizationManager.instance.GetLocalizedValue("MSG_WRESTLE_DIALOGHEADER_FEVER");
					dialog.contentTMPText.text = string.Format(LocalizationManager.GetValue("MSG_WRESTLE_DIALOGBODY_FEVER_KOBAN"),
						GameWorkData.Instance.wrestlePlayer.feverRemain);
					// Both balance lines use the N0 format, which adds group separators and no
					// decimals. The after value is worked out locally from the same price used in
					// the check.
					dialog.gameObject.FindFromNameInChild("KobanPrevText", int.MaxValue).GetComponent<TextMeshProUGUI>().text = GameData.Instance.playerData.nKoban.ToString("N0") ;
					dialog.gameObject.FindFromNameInChild("KobanAfterText", int.MaxValue).GetComponent<TextMeshProUGUI>().text = (GameData.Instance.playerData.nKoban - CationWrestleController.feverGaugeKoban.nPrice).ToString("N0") ;

					// The dialog invokes the yes handler by its string name on this object, so
					// renaming BuyFeverGauge breaks the purchase.
					dialog.recieveObject = this.gameObject;
					dialog.yesMethod = "BuyFeverGauge";
				}
			}
		}
	}
	private void BuyFeverGauge()
	{
		StartCoroutine(BuyingFeverGauge());
	}

	private IEnumerator BuyingFeverGauge()
	{
		AsyncProcess			process = new AsyncProcess(new AsyncProcess_Network<NetworkSendData_WrestleExecKobanFever, NetworkReceiveData_WrestleExecKobanFever>(new NetworkSendData_WrestleExecKobanFever()));
		process.m_isShowProgress = true;
		process.m_isFade = true;
		yield return process.WaitEnd();

		if (process.isSuccess)
		{
			AsyncProcess_ResultData_Network<NetworkReceiveData_WrestleExecKobanFever>	result = process.GetResult(0) as AsyncProcess_ResultData_Network<NetworkReceiveData_WrestleExecKobanFever>;

			GameData.Instance.RecieveData(result.recieveData.gd);

			GameWorkData.Instance.wrestlePlayer.RecieveData(result.recieveData.wrpd);

			// Each controller is refreshed only if it exists, so the purchase works from either
			// scene.
			if (CationWrestleController.Instance != null)
			{
				CationWrestleController.Instance.UpdateFeverStatus();
			}

			if (CationDaimyoPrepController.Instance != null)
			{
				CationDaimyoPrepController.Instance.UpdateFeverStatus();
			}
		}
		else
		{
			// WRESTLE_UPDATING only shows a notice and keeps the player in the scene. Every other
			// error sends the player to the title.
			switch((E_ERROR)process.m_nErrorCode)
			{
			case E_ERROR.WRESTLE_UPDATING:
				KTUIConfirm.Blocked		confirm = new KTUIConfirm.Blocked();
				yield return StartCoroutine( confirm.Confirm(LocalizationManager.instance.GetLocalizedValue("MSG_WRESTLE_DIALOGBODY_CANNOT_PARTICIPATE"), LocalizationManager.instance.GetLocalizedValue("MSG_GENERAL_WRESTLE"), null, KTUIYesNo.ButtonID.Yes) );
				yield break;

			default:
				CationGameController.Instance.SceneReply_Error_GotoTitle(process.m_nErrorCode, true);
				break;
			}
		}
	}
}
