/*
 * Runs the title scene. On awake it clears the game controller's login and resource-reading flags.
 * On start it shows the version, starts the flashing tap text, places the side menu, plays the
 * title animations, checks ongoing purchases and, once after a language change, shows the confirm
 * popup. Each update starts the BGM the first time a SoundManager exists and turns Escape into a
 * quit prompt. OnPushButton routes the UI buttons. The yesNo field is shared by the quit and
 * cache-clear dialogs and is non-null while one of them is open, which keeps a second quit prompt
 * from opening.
 */
using DG.Tweening;
using FTRuntime;
using Fenratro;
using System.Collections;
using System.Collections.Generic;
using rson;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class TitleMain : SceneMainBase {
	public GameObject		versionInfo;
	public GameObject		debugServer;
	public GameObject		objTapHere;
	public GameObject		objTapEffect;
	public GameObject		objTopParent;
	/// <summary>
	/// デバッグ用「スキップボタン」UI
	/// </summary>
	public GameObject		objDebug;

	public Prefab			prefabLaw;

	[SerializeField]	private	LocalizationResponder	verText;
	[SerializeField]	private	RectTransform			titleMenu;
	[SerializeField]	private	TextMeshProUGUI			flashingTapText;

	[SerializeField]	private	SwfClipController		titleMain1Controller;
	[SerializeField]	private	SwfClipController		titleMain2Controller;
	[SerializeField]	private	SwfClipController		titleMain3Controller;
	[SerializeField]	private	SwfClipController		titleMain4Controller;
	[SerializeField]	private	SwfClipController		titleLogoController;
	[SerializeField]	private	SwfClipController		titleLogoControllerTw;

	[SerializeField]	private	LanguageSelectPopup		languageSelectPopup;
	[SerializeField]	private	LanguageConfirmPopup	languageConfirmPopup;

	public ZENNEDEXYesNo		masterTOS;
	/// <summary>
	/// データ引き継ぎUI
	/// </summary>
	public GameObject		masterAccountLoadMain;
	/// <summary>
	/// デバッグ機能開始ボタンUI
	/// </summary>
	public GameObject		debugButton;
	/// <summary>
	/// デバッグ用プレハブ
	/// </summary>
	public GameObject		PrefabDebug;

	/// <summary>
	/// Flipped on each MenuButton press; it chooses whether the menu slides out or back.
	/// </summary>
	bool					isOpenMenu		= false;//メニューが開いているか
	/// <summary>
	/// After a cancelled quit or any cache-clear dialog it is reset to null; after a confirmed quit
	/// it stays set.
	/// </summary>
	ZENNEDEXYesNo.Blocked		yesNo;
	/// <summary>
	/// Set only after the BGM is started, so playback begins once even though OnUpdate checks every
	/// frame.
	/// </summary>
	bool					isPlayBGM		= false;//最初に再生開始したか

	protected override void OnAwake() {
		Debug.Log(("TitleMain.OnAwake"));
		base.OnAwake();

		if (CationGameController.Instance != null) {
			CationGameController.Instance.isLogin            = false;
			CationGameController.Instance.isEnableReadResource = false;
		}
	}

	protected override void OnStart() {
		base.OnStart();
		StartDisp();
		fadeTapText();

		// A 2436x1125 screen (ratio ≈ 2.165) falls within 0.01 of the reference and gets x = 400;
		// a 1920x1080 screen (≈ 1.778) gets 300. These are the same closed positions the
		// MenuButton case slides back to.
		if (Mathf.Abs((float)Screen.width / (float)Screen.height - (2436f / 1125f)) < 0.01f) {
			titleMenu.anchoredPosition = new Vector2(400.0f, 0f);
		} else {
			titleMenu.anchoredPosition = new Vector2(300.0f, 0f);
		}

		StartCoroutine(PlayFlash());

		#region 1.7.2(99)
		if (IAPManager.Instance != null) {
			StartCoroutine(IAPManager.Instance.checkOngoingPurchases());
		}
		#endregion 1.7.2(99)

		if (GameWorkData.Instance.isLanguageChanged) {
			Instantiate(languageConfirmPopup);
			// Cleared right away so the popup appears only on the first start after the change.
			GameWorkData.Instance.isLanguageChanged = false;
		}
	}

	protected virtual void OnDisable () {
		Debug.Log("TitleMain.OnDestroyCalled");
		OnDestroyCalled();
	}

	private void StartDisp() {
		if (verText != null) {
			int version = NetConf.Instance.VERSION;
			verText.setKey("MSG_GENERAL_VERSION", new object[] {
				NetConf.ToVersionString(version)
			});
		}
	}

	protected override void OnUpdate() {
		base.OnUpdate();

		// If SoundManager is still null, this is tried again on the next frame.
		if (!isPlayBGM && SoundManager.Instance != null) {
			SoundManager.Instance.MuteBGM(false);
			SoundManager.Instance.PlayBGM(BGM_PACK_ID.N_02);
			isPlayBGM = true;
		}

		if (Input.GetKeyDown(KeyCode.Escape)) {
			// Escape opens the quit prompt only when no back-closable list entries are registered
			// and no dialog is already held in yesNo.
			if (ZENNEDEXButton.backCancelCloseList == null || ZENNEDEXButton.backCancelCloseList.Count <= 0) {
				if (yesNo == null) {
					StartCoroutine(quitApplication());
				}
			}
		}
	}

	IEnumerator quitApplication() {
		if(yesNo == null) {
			yesNo = new ZENNEDEXYesNo.Blocked();
			yesNo.isSystem = true;
			yield return StartCoroutine(yesNo.YesNo(LocalizationManager.instance.GetLocalizedValue("MSG_GENERAL_END_GAME"),LocalizationManager.instance.GetLocalizedValue("MSG_GENERAL_DIALOGBODY_END")));
			if(yesNo.isYes) {
				Application.Quit();
			} else {
				// Clearing yesNo lets a later Escape or End press open the prompt again.
				yesNo = null;
			}
		}
	}

	private void fadeTapText() {
		Sequence mySequence = DOTween.Sequence();
		mySequence.Append(flashingTapText.DOFade(0f, 1f));
		mySequence.Append(flashingTapText.DOFade(1f, 1f));
		// A loop count of -1 repeats endlessly: fade out over 1 s, fade in over 1 s.
		mySequence.SetLoops(-1);
	}

	public IEnumerator OnPushButton(string name) {
		switch (name)
		{
		case "Tap":
			TitleFinish();
			yield break;
		case "MenuButton":
			isOpenMenu = !isOpenMenu;

			if (Mathf.Abs((float)Screen.width / (float)Screen.height - (2436f / 1125f)) < 0.01f) {
				// Opening moves the menu to -150 with an overshoot ease; closing returns it to the
				// position set in OnStart.
				titleMenu.DOAnchorPosX((isOpenMenu ? -150.0f : 400.0f), 0.5f).SetEase((isOpenMenu ? Ease.OutBack : Ease.InBack));
			} else {
				titleMenu.DOAnchorPosX((isOpenMenu ? -150.0f : 300.0f), 0.5f).SetEase((isOpenMenu ? Ease.OutBack : Ease.InBack));
			}
			yield break;
		case "InfoButton":
			WebViewWindow.Open(LocalizationManager.GetValue("MSG_GENERAL_NOTICE"), WebAddress.getAnnouncementUrl(0));
			yield break;
		case "EnquiryButton":
			StartCoroutine(OpenEnquiry());
			yield break;
		case "DataButton":
			Instantiate(masterAccountLoadMain);
			yield break;
		case "CacheClearButton":
			yesNo = new ZENNEDEXYesNo.Blocked();
			yield return StartCoroutine(yesNo.YesNo(LocalizationManager.GetValue("MSG_GENERAL_CACHE"), LocalizationManager.GetValue("MSG_GENERAL_DIALOGBODY_CACHE_YN")));
			if (yesNo.isYes) {
				CachedData.ClearCache();

				ZENNEDEXConfirm.Blocked cacheClearConfirm = new ZENNEDEXConfirm.Blocked();
				yield return StartCoroutine(cacheClearConfirm.Confirm(LocalizationManager.instance.GetLocalizedValue("MSG_GENERAL_DIALOGBODY_CACHE_YN_YES"), LocalizationManager.instance.GetLocalizedValue("MSG_GENERAL_CACHE")));
			}
			yesNo = null;
			yield break;
		case "TOCButton":
			WebViewWindow.Open(LocalizationManager.GetValue("MSG_GENERAL_TERMS"), WebAddress.getLicenseUrl());
			yield break;
		case "LanguageButton":
			Instantiate(languageSelectPopup);
			yield break;
		case "EndButton":
			yield return StartCoroutine(quitApplication());
			yield break;
		default:
			yield break;
		}
	}

	private void TitleFinish() {
		// Taps are ignored until the first title clip has reached frame 30.
		if (titleMain1Controller.GetComponent<SwfClip>().currentFrame >= 30) {
			CationGameController.Instance.SceneReply_Title_GoNext();
		}
	}

	public void OnChangeCurrentFrame(SwfClip swfClip) {
		// Only clips 3 and 4 are subscribed in PlayFlash; each one jumps from frame 873 back to
		// 174, so that span repeats.
		if (swfClip.currentFrame == 873) {
			swfClip.GetComponent<SwfClipController>().GotoAndPlay(174);
		}
	}

	private IEnumerator PlayFlash() {
		titleMain3Controller.GetComponent<SwfClip>().OnChangeCurrentFrameEvent += OnChangeCurrentFrame;
		titleMain4Controller.GetComponent<SwfClip>().OnChangeCurrentFrameEvent += OnChangeCurrentFrame;

		// Play begins 0.1 s after the frame-change handlers are attached.
		yield return new WaitForSeconds(.1f);

		titleMain1Controller.Play();
		titleMain2Controller.Play();
		titleMain3Controller.Play();
		titleMain4Controller.Play();

		// Only one of the two logo clips is played, chosen by the current language.
		if (LocalizationManager.GetLanguage() == Language.ZH_TW) {
			titleLogoControllerTw.Play();
		} else {
			titleLogoController.Play();
		}
	}

	/// <summary>
	/// サーバーメンテの告知
	/// </summary>
	/// <param name="startTime"></param>
	/// <param name="endTime"></param>
	/// <returns></returns>
	private IEnumerator MaintenanceNotice(string startTime, string endTime) {
		ZENNEDEXConfirm.Blocked cfm = new ZENNEDEXConfirm.Blocked();
		startTime = string.Format(LocalizationManager.instance.GetLocalizedValue("MSG_GENERAL_DATE_MONTH_DAY_TIME"), 4, 2, "00:00");
		endTime   = string.Format(LocalizationManager.instance.GetLocalizedValue("MSG_GENERAL_DATE_MONTH_DAY_TIME"), 4, 2, "23:59");
		yield return cfm.Confirm(string.Format(LocalizationManager.instance.GetLocalizedValue("MSG_GENERAL_DIALOGBODY_MAINTENANCE"), startTime, endTime), string.Empty);
	}

	/// <summary>
	/// お問い合わせに必用な情報の取得→お問い合わせフォームに移行
	/// </summary>
	/// <returns></returns>
	private IEnumerator OpenEnquiry() {
		AsyncProcess asyncProcess = new AsyncProcess(new AsyncProcess_Network<NetworkSendData_GetPlayerEnquiryDetails, NetworkReceiveData_GetPlayerDisplayId>(new NetworkSendData_GetPlayerEnquiryDetails()));

		yield return asyncProcess.WaitEnd();

		// On failure the error code is passed to the controller's error handler with the title as
		// the destination, and no URL is opened.
		if (!asyncProcess.isSuccess) {
			CationGameController.Instance.SceneReply_Error_GotoTitle(asyncProcess.m_nErrorCode, true);
			yield break;
		}

		AsyncProcess_ResultData_Network<NetworkReceiveData_GetPlayerDisplayId> rd;
		rd = asyncProcess.GetResult(0) as AsyncProcess_ResultData_Network<NetworkReceiveData_GetPlayerDisplayId>;

		string uid    = rd.recieveData.uid;
		string name   = rd.recieveData.name;

		string buttonId = string.Empty;
		// Platforms other than iPhone and Android leave buttonId empty.
		if ((Application.platform == RuntimePlatform.IPhonePlayer)) {
			buttonId = (LocalizationManager.GetLanguage() == Language.ZH_TW ? "492" : "490");
		} else if ((Application.platform == RuntimePlatform.Android)) {
			buttonId = (LocalizationManager.GetLanguage() == Language.ZH_TW ? "502" : "500");
		}

		string mode   = string.Empty;
		// The device model is sent only when it is not "n/a"; otherwise mode stays empty.
		if (SystemInfo.deviceModel != "n/a") {
			mode = SystemInfo.deviceModel;
		}

		// The player ID, name, version, button ID and device details are built into one enquiry
		// URL, which is opened outside the app.
		Application.OpenURL(WebAddress.getEnquiryUrl(uid, name, NetConf.ToVersionString(NetConf.Instance.VERSION), buttonId, mode, SystemInfo.operatingSystem, SystemInfo.graphicsDeviceType.ToString()));
	}
}
