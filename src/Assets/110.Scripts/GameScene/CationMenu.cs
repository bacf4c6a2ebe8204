/*
 * Drives a menu window: OnStart opens the panel held in objWindowParent and OnExit closes it,
 * while OnPushButton maps each pushed button name to one action. Most buttons switch scenes
 * through the CationGameController singleton or open a web view, and others instantiate the option
 * or return-to-top prefabs or start a coroutine. The title-return coroutine waits on a blocking
 * yes/no dialog. The enquiry coroutine waits for a network request that returns the player's id
 * and name before it builds the enquiry URL.
 */
using System.Collections;
using UnityEngine;

public class CationMenu : ZENNEDEXWindowBase
{
	/// <summary>
	/// Panel shown by OnStart and closed again through CloseDirect in OnExit.
	/// </summary>
	public GameObject objWindowParent; // GameObject

	/// <summary>
	/// Prefab copied each time the "Top" button is pushed; the copy's text is set right after
	/// instantiation.
	/// </summary>
	public ReturnToTopConfirmController masterReturnToTop;

	/// <summary>
	/// Prefab copied on each "BtnOption" push; the copy's own OnStart builds the option UI.
	/// </summary>
	public OptionController masterOption;

	// Use this for initialization
	protected override void OnAwake()
	{
		base.OnAwake();
	}

	protected override void OnStart()
	{
		base.OnStart();

		objWindowParent.Open();
	}

	protected override void OnExit()
	{
		gameObject.CloseDirect(objWindowParent);
	}

	/// <summary>
	/// Names are compared exactly, so an unmatched name does nothing. Every branch acts at once and
	/// the method returns null instead of yielding; longer work is handed to StartCoroutine.
	/// </summary>
	public IEnumerator OnPushButton(string name)
	{
		if (name == "Back") Exit();
		else if (name == "BtnNotice") WebViewWindow.Open(LocalizationManager.GetValue("MSG_GENERAL_NOTICE"), WebAddress.getAnnouncementUrl(0, NetConf.PublishSession));
		else if (name == "BtnPresent") CationGameController.Instance.ChangeScene(CationGameController.GameScene.Present);
		else if (name == "BtnMission") CationGameController.Instance.ChangeScene(CationGameController.GameScene.CationTask);
		else if (name == "BtnProfile")
		{
			// Clears the profile id before the scene change, so the profile scene opens with an
			// empty id and not one set earlier.
			Profile.pId = string.Empty;
			CationGameController.Instance.ChangeScene(CationGameController.GameScene.Profile);
		}
		else if (name == "BtnFriend") CationGameController.Instance.ChangeScene(CationGameController.GameScene.Friend);
		else if (name == "BtnReport") // 対戦譜
		{
		}
		else if (name == "BtnItem") CationGameController.Instance.ChangeScene(CationGameController.GameScene.ItemMain);
		else if (name == "BtnShop") CationGameController.Instance.ChangeScene(CationGameController.GameScene.ShopMain);
		else if (name == "BtnOugi")
		{
		}
		else if (name == "BtnCollection")
		{
		}
		else if (name == "BtnOption") Instantiate(masterOption);
		else if (name == "BtnHelp") WebViewWindow.Open(LocalizationManager.GetValue("MSG_GENERAL_HOW_TO_PLAY"), WebAddress.getHelpUrl());
		else if (name == "BtnFAQ") WebViewWindow.Open(LocalizationManager.GetValue("MSG_GENERAL_FAQ"), WebAddress.getFaqUrl());
		else if (name == "BtnEnquiry") StartCoroutine(OpenEnquiry());
		else if (name == "BtnHomePage")
		{
		}
		else if (name == "BtnTitle") StartCoroutine(returnTitle());
		else if (name == "Top")
		{
			ReturnToTopConfirmController c = Instantiate(masterReturnToTop);
			c.text = "トップに帰りますか？";
		}

		return null;
	}

	IEnumerator returnTitle()
	{
		var yesno = new ZENNEDEXYesNo.Blocked();
		// Yields until the player answers. Only a yes answer leaves for the title; a no ends the
		// coroutine with nothing changed.
		yield return StartCoroutine(yesno.YesNo(LocalizationManager.instance.GetLocalizedValue("MSG_GENERAL_TITLE_REDIRECT"), LocalizationManager.instance.GetLocalizedValue("MSG_GENERAL_DIALOGBODY_TITLE_REDIRECT")));
		if (yesno.isYes)
		{
			CationGameController.Instance.SceneReply_GotoTitle();
		}
		yield break;
	}

	private IEnumerator OpenEnquiry()
	{
		AsyncProcess task = new AsyncProcess(
			new AsyncProcess_Network<NetworkSendData_GetPlayerEnquiryDetails, NetworkReceiveData_GetPlayerDisplayId>(new NetworkSendData_GetPlayerEnquiryDetails()));
		yield return task.WaitEnd();
		// A failed request sends the player to the title with the error code instead of opening
		// any page.
		if (task.isSuccess == false)
		{
			CationGameController.Instance.SceneReply_Error_GotoTitle(task.m_nErrorCode, true);
		}
		else
		{
			var result = task.GetResult(0) as AsyncProcess_ResultData_Network<NetworkReceiveData_GetPlayerDisplayId>;
			string server_id = result.recieveData.uid;
			string server_name = result.recieveData.name;
			string supplement = string.Empty;

			// The supplement string depends on the platform and on whether the language is ZH_TW;
			// on any platform other than iPhone or Android it stays empty.
			if (Application.platform == RuntimePlatform.IPhonePlayer)
			{
				supplement = (LocalizationManager.GetLanguage() == Language.ZH_TW) ? "492" : "490";
			}
			else if (Application.platform == RuntimePlatform.Android)
			{
				supplement = (LocalizationManager.GetLanguage() == Language.ZH_TW) ? "502" : "500";
			}

			string device_model_name = string.Empty;
			// Unity reports unsupportedIdentifier when the model is unknown, and in that case an
			// empty model name is passed.
			if (SystemInfo.deviceModel != SystemInfo.unsupportedIdentifier)
			{
				device_model_name = SystemInfo.deviceModel;
			}

			// The URL carries the server id and name, the client version string, the supplement,
			// the device model, the OS and the graphics API name.
			Application.OpenURL(WebAddress.getEnquiryUrl(server_id, server_name, NetConf.ToVersionString(NetConf.Instance.VERSION),
				supplement, device_model_name, SystemInfo.operatingSystem, SystemInfo.graphicsDeviceType.ToString()));
		}
	}
}
