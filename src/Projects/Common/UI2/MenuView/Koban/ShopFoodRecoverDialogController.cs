/*
 * Lists the recovery options for one food type. On Start it begins fetching koban shop data and
 * opens its parent window, then hands the rows to ShopFoodRecoverItemDescList to rebuild. foodType
 * chooses the request code. The call runs without a fade or progress indicator and retries up to
 * three times. A failure sends the game back to the title with the error code.
 */
using System.Collections.Generic;
using System.Collections;
using Modules.Sound;
using UnityEngine;
using KTGameData;
using TMPro;

public class ShopFoodRecoverDialogController: KTUIWindowBase {
	[HideInInspector]
	public FoodType foodType;
	[SerializeField] ShopFoodRecoverItemDescList shopItemDescList;
	[HideInInspector]
	public GameObject objWindowParent;
	[SerializeField] TMP_Text kobanText;

	protected override void OnAwake() {
		base.OnAwake();
	}

	protected override void OnStart() {
		base.OnStart();
		StartCoroutine(GetShopItemData());
		objWindowParent.Open();
	}

	protected override void OnExit() {
		gameObject.CloseDirect(objWindowParent);
	}

	IEnumerator GetShopItemData() {
		// Food and any unlisted type use the default code; stew and riceball each have their own.
		var type = "fdc";
		
		switch (foodType) {
			case FoodType.STEW:
				type = "swc";
				break;
			
			case FoodType.RICEBALL:
				type = "war";
				break;
			
			default:
				break;
		}
		
		AsyncProcess getShopItemProcess = new AsyncProcess(new AsyncProcess_Network<NetworkSendData_GetShopKobanCommandData, NetworkReceiveData_GetShopKobanCommandData>(new NetworkSendData_GetShopKobanCommandData(type)));
		getShopItemProcess.m_isFade = false;
		getShopItemProcess.m_isShowProgress = false;
		getShopItemProcess.m_nAutoRetry = 3;
		yield return getShopItemProcess.WaitEnd();

		if (getShopItemProcess.isSuccess) {
			AsyncProcess_ResultData_Network<NetworkReceiveData_GetShopKobanCommandData> recieveData = (getShopItemProcess.GetResult(0) as AsyncProcess_ResultData_Network<NetworkReceiveData_GetShopKobanCommandData>);

			// A successful call with no body leaves the list as it was.
			if (recieveData.recieveData == null) {
				yield break;
			}
			
			ShopData[] kobanCommandData = new ShopData[recieveData.recieveData.dtl.Length];
			kobanCommandData.RecieveData(recieveData.recieveData.dtl);
			shopItemDescList.updateShopItemDesc(kobanCommandData, foodType);
		} else {
			CationGameController.Instance.SceneReply_Error_GotoTitle(getShopItemProcess.m_nErrorCode);
		}
	}
	
	private void GetWrestleStewItemData() {
		var stewCommandData = new ShopData[1];
		shopItemDescList.updateShopItemDesc(stewCommandData);
	}
	
	/// <summary>
	/// ShopFoodRecoverItemDesc calls this by name through SendMessageUpwards when a confirm dialog
	/// closes, which refetches and rebuilds the list. Renaming it silently breaks that refresh.
	/// </summary>
	void UpdateShopItemData() {
		StartCoroutine(GetShopItemData());
	}
	public void OnPushButton(string name) {
		if (name == "Cancel") {
			Exit();
		}
	}
}
