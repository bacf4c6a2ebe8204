/*
 * Shown when the player lacks koban. OnAwake sets the default texts, and SetPaidKoban swaps in a
 * paid-koban variant. Pressing Yes asks the server for koban shop data, and its blt field decides
 * whether an age check runs first. Without the check, the billing dialog prefab opens at once and
 * this window exits. With it, the player sees a notice, then the age-entry prefab, then a yes/no
 * restating year and month; the date is then posted, and billing opens only on a nonzero sc reply.
 */
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using Modules.Monetization;
using KTGameData;
using Modules.Sound;

public class KobanLackConfirmYesNo : KTUIWindowBase
	{
		[SerializeField] GameObject				PrefabBillingDialog;
		[SerializeField] BillingAgeConfirmController PrefabBillingAgeConfirm;
		private bool shouldConfirmAge = false;

		[HideInInspector]
		public GameObject			objWindowParent;

		public TMP_Text titleText;
		public TMP_Text bodyText;

		protected override void OnAwake()
		{
			base.OnAwake();

			// These are defaults. SetPaidKoban overwrites them, so call it after Instantiate
			// returns, since Awake runs during Instantiate for an active prefab.
			titleText.text = LocalizationManager.instance.GetLocalizedValue("MSG_SHOP_DIALOGHEADER_KOBAN_LACKING");
			bodyText.text = LocalizationManager.instance.GetLocalizedValue("MSG_SHOP_DIALOGBODY_KOBAN_LACKING");
		}

		protected override void OnStart()
		{
			base.OnStart();

			// objWindowParent is hidden from the Inspector, so whoever creates this window must
			// assign it before Start runs.
			objWindowParent.Open();
		}

		protected override void OnExit()
		{
			gameObject.CloseDirect(objWindowParent);
		}

		public void SetPaidKoban()
		{
			titleText.text = LocalizationManager.instance.GetLocalizedValue("MSG_SHOP_DIALOGHEADER_KOBAN_PAID_LACKING");
			bodyText.text = LocalizationManager.instance.GetLocalizedValue("MSG_SHOP_DIALOGBODY_KOBAN_PAID_LACKING");
		}

	public void OnPushButton( string name )
	{
			if (name == "No")
			{
				Exit();
			}			
			else if (name == "Yes")
			{
				// Each Yes press starts a fresh run, so the shop data is requested again every
				// time.
				StartCoroutine(handleKobanProcess());
			}
	}
	
	IEnumerator handleKobanProcess() {
		// Waiting here first means shouldConfirmAge reflects this reply. If the request fails, the
		// flag keeps its earlier value, which is false on the first press.
		yield return requestKobanShopCommands();
		if (shouldConfirmAge) {
			yield return confirmDob();
		}
		else {
			GameObject go = Instantiate(PrefabBillingDialog);
			Exit();
		}
	}
	
	IEnumerator requestKobanShopCommands() {
		AsyncProcess askKobanCmdProcess = new AsyncProcess(new AsyncProcess_Network<NetworkSendData_GetShopKobanCommandData,NetworkReceiveData_GetShopKobanCommandData>(new NetworkSendData_GetShopKobanCommandData("bkc")));
		askKobanCmdProcess.m_isFade = true;
		yield return askKobanCmdProcess.WaitEnd();

		if (askKobanCmdProcess.isSuccess) {
			NetworkReceiveData_GetShopKobanCommandData recData = (askKobanCmdProcess.GetResult(0) as AsyncProcess_ResultData_Network<NetworkReceiveData_GetShopKobanCommandData>).recieveData;
			// A blt of 0 routes to the age check; any other value goes straight to billing.
			shouldConfirmAge = recData.blt == 0;
		}
	}

	IEnumerator confirmDob() {
		var cfm = new KTUIConfirm.Blocked();

		string text = LocalizationManager.GetValue("MSG_SHOP_DIALOGBODY_KOBAN");
		yield return cfm.Confirm(text, LocalizationManager.GetValue("MSG_GENERAL_KOBAN_BUY"), active: KTUIYesNo.ButtonID.Yes);

		// Declining the notice ends the coroutine with this window still open.
		if (cfm.isConfirm) {
			BillingAgeConfirmController dobScrObj = Instantiate(PrefabBillingAgeConfirm);
			yield return dobScrObj.WaitEnd();
			if (dobScrObj.isYes) {
				// validate this date with the user
				var cfm2 = new KTUIYesNo.Blocked();
				// year is argument 0 and month is argument 1 of the localized format string.
				string confirmationText = string.Format(LocalizationManager.GetValue("MSG_SHOP_DIALOG_KOBAN_CONFIRMATION_YN"), dobScrObj.year, dobScrObj.month);
				yield return StartCoroutine(cfm2.YesNo(LocalizationManager.GetValue("MSG_GENERAL_KOBAN_BUY"),
				                                       $"{confirmationText}\n<#ff3a25>{LocalizationManager.GetValue("MSG_SHOP_DIALOG_KOBAN_CONFIRMATION_WARNING")}</color>",
				                                       null, KTUIYesNo.ButtonID.Yes));
				var isOK = cfm2.isYes;
				// Only a second Yes posts the date; a No sends nothing and leaves the window open.
				if (isOK) {
					yield return setDob(dobScrObj.year, dobScrObj.month);
				}
			}
		}
	}
	
	IEnumerator setDob(int year, int month)
	{
		AsyncProcess dobSetProcess = new AsyncProcess(new AsyncProcess_Network<NetworkSendData_SetAge, NetworkRecieveData_SetAge>(new NetworkSendData_SetAge(year, month)));
		dobSetProcess.m_isFade = true;
		yield return dobSetProcess.WaitEnd();

		if (dobSetProcess.isSuccess) {
			NetworkRecieveData_SetAge res = ((dobSetProcess.GetResult(0) as AsyncProcess_ResultData_Network<NetworkRecieveData_SetAge>).recieveData as NetworkRecieveData_SetAge);
			// Billing opens and the window exits only when sc is nonzero. A zero sc or a failed
			// request leaves this window as it is.
			if (res.sc != 0) {
				GameObject go = Instantiate(PrefabBillingDialog);
				Exit();
			}
		}
	}
}
