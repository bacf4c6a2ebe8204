/*
 * Runs the main menu scene. When the scene is ready it fetches badge counts from the server.
 * Button presses are routed through OnPushButton to scene changes, web pages, a support enquiry or
 * the intro movie. The intro loads five clips and hides the menu UI while they play; in OnUpdate,
 * any key jumps all clips to the next checkpoint frame. OnChangeCurrentFrame restores the menu
 * when the fifth clip reaches frame 1040. The static backScene chooses where Back leads.
 */
using System.Collections;
using DG.Tweening;
using FTRuntime;
using UnityEngine;
using TMPro;

public class MainMenu : SceneMainBase {

    public GameObject announceBadge;
    public GameObject presentBadge;
    public GameObject missionBadge;
    public GameObject followerBadge;
    public TextMeshProUGUI announceCount;
    public TextMeshProUGUI presentCount;
    public TextMeshProUGUI missionCount;
    public TextMeshProUGUI followerCount;

	[SerializeField]
	private GameObject canvas;
	[SerializeField]
	private OptionController masterOption;
    private GameObject commonMenu;

	/// <summary>
	/// One controller and clip per intro cut, with index 0 holding cut 01. They stay empty until
	/// ReadFlash fills them, and index 4 drives both the skip logic and the end of the intro.
	/// </summary>
	private SwfClipController[] introController = new SwfClipController[5];
	private SwfClip[] introClip = new SwfClip[5];

	public static CationGameController.GameScene backScene;
	/// <summary>
	/// Set while a button action runs, so presses that arrive before it finishes are ignored.
	/// </summary>
	private bool inCoroutine;

	protected override void OnStart() {
		base.OnStart();
        // The shared menu is kept here so it can be hidden during the intro and shown again
        // afterwards.
        commonMenu = FindObjectOfType<CommonMenu>().gameObject;
	}

	protected override void GetReady() {
		StartCoroutine(GetMenuData());
	}

	public IEnumerator OnPushButton(string name) {
		if(inCoroutine) {
			yield break;
		}
		inCoroutine = true;

		// Back follows backScene, and any value not listed returns to the home scene.
		if (name == "Back") {
			switch(backScene) {
			case CationGameController.GameScene.EventDiff:
				CationGameController.Instance.SceneReply_EventDiff();
				break;
			case CationGameController.GameScene.DaimyoMain:
				CationGameController.Instance.SceneReply_DaimyoMain();
				break;
			case CationGameController.GameScene.EventMain:
				CationGameController.Instance.SceneReply_EventMain();
				break;
			default:
				CationGameController.Instance.SceneReply_CationHome();
				break;
			} 
		} else if (name == "BtnNotice") {
            WebViewWindow.Open (LocalizationManager.GetValue("MSG_GENERAL_NOTICE"), WebAddress.getAnnouncementUrl (0, NetConf.PublishSession));
            // Opening the notices hides the announcement badge locally without asking the server.
            announceBadge.gameObject.SetActive(false);
        } else if (name == "BtnPresent") {
			CationGameController.Instance.ChangeScene(CationGameController.GameScene.Present);
		} else if (name == "BtnMission") {
			// Static backScene values on the target classes are assigned before ChangeScene, so
			// they are already in place when the next scene starts.
			CationTask.backScene = CationGameController.GameScene.Menu;
			CationGameController.Instance.ChangeScene(CationGameController.GameScene.CationTask);
		} else if (name == "BtnProfile") {
			Profile.pId = string.Empty;
			Profile.backScene = CationGameController.GameScene.Menu;
			CationGameController.Instance.ChangeScene(CationGameController.GameScene.Profile);
		} else if (name == "BtnFriend") {
			Friend.backScene = CationGameController.GameScene.Menu;
			Friend.setTab(Friend.FriendTabs.FOLLOW);
			CationGameController.Instance.ChangeScene(CationGameController.GameScene.Friend);
		} else if (name == "BtnRanking") {
			CationRankingController.backScene = CationGameController.GameScene.Menu;
			CationGameController.Instance.ChangeScene(CationGameController.GameScene.CationRanking);
		} else if (name == "BtnItem") {
			ItemMain.backScene = CationGameController.GameScene.Menu;
			CationGameController.Instance.ChangeScene(CationGameController.GameScene.ItemMain);
		} else if (name == "BtnShop") {
			ShopMain.backScene = CationGameController.GameScene.Menu;
			CationGameController.Instance.ChangeScene(CationGameController.GameScene.ShopMain);
		} else if (name == "BtnCollection") {
			CationGameController.Instance.SceneReply_Collection();
		} else if (name == "BtnOption") {
			Instantiate(masterOption);
		} else if (name == "BtnHelp") {
			WebViewWindow.Open (LocalizationManager.GetValue("MSG_GENERAL_HOW_TO_PLAY"), WebAddress.getHelpUrl ());
		} else if (name == "BtnFAQ") {
			WebViewWindow.Open (LocalizationManager.GetValue("MSG_GENERAL_FAQ"), WebAddress.getFaqUrl ());
		} else if (name == "BtnEnquiry") {
			// These three branches wait for their coroutines, so inCoroutine stays set until the
			// enquiry, the intro load or the title dialog completes.
			yield return StartCoroutine(OpenEnquiry());
		} else if (name == "BtnHomePage") {
			Application.OpenURL(WebAddress.OfficialSite);
		} else if (name == "BtnIntro") {
			yield return StartCoroutine(ReadFlash());
		} else if (name == "BtnTitle") {
			yield return StartCoroutine(returnTitle());
		}

		inCoroutine = false;
	}
	
	protected override void OnUpdate() {
		base.OnUpdate();

		// introController[4] is filled only after the intro has loaded. Once StopFlash destroys
		// the clips, Unity's null comparison treats the destroyed controller as null and skipping
		// ends.
		if(introController[4] != null) {
			if(Input.anyKeyDown) {
				// Any key moves all five clips to the first checkpoint after the fifth clip's
				// frame: at frame 100 they jump to 160. From frame 980 on, keys do nothing and
				// playback runs on to 1040.
				if(introClip[4].currentFrame < 70) {
					foreach(SwfClip s in introClip) {
						s.currentFrame = 70;
					}
				} else if(introClip[4].currentFrame < 160) {
					foreach(SwfClip s in introClip) {
						s.currentFrame = 160;
					}
				} else if(introClip[4].currentFrame < 360) {
					foreach(SwfClip s in introClip) {
						s.currentFrame = 360;
					}
				} else if(introClip[4].currentFrame < 460) {
					foreach(SwfClip s in introClip) {
						s.currentFrame = 460;
					}
				} else if(introClip[4].currentFrame < 620) {
					foreach(SwfClip s in introClip) {
						s.currentFrame = 620;
					}
				} else if(introClip[4].currentFrame < 690) {
					foreach(SwfClip s in introClip) {
						s.currentFrame = 690;
					}
				} else if(introClip[4].currentFrame < 840) {
					foreach(SwfClip s in introClip) {
						s.currentFrame = 840;
					}
				} else if(introClip[4].currentFrame < 910) {
					foreach(SwfClip s in introClip) {
						s.currentFrame = 910;
					}
				} else if(introClip[4].currentFrame < 980) {
					foreach(SwfClip s in introClip) {
						s.currentFrame = 980;
					}
				}
			}
		}
	}

	/// <summary>
	/// Called through the fifth clip's frame-change event, registered in ReadFlash. Frame 910 plays
	/// two sound effects and frame 1040 ends the intro.
	/// </summary>
	public void OnChangeCurrentFrame(SwfClip swfClip) {
		if(swfClip.currentFrame == 910) {
			SoundManager.Instance.PlaySE(SE_ID.Shrine_Lose);
			SoundManager.Instance.PlaySE(SE_ID.CatSound_1_1_M);
		} else if(swfClip.currentFrame == 1040) {
			StopFlash();
		}
	}

	private void StopFlash() {
		// Each clip fades its tint alpha to zero over 0.2 seconds and is destroyed when the tween
		// completes. The menu UI and its music come back immediately.
		foreach(SwfClipController controller in introController) {
			SwfClip clip = controller.GetComponent<SwfClip>();
			DOTween.ToAlpha(() => clip.tint,
				x => clip.tint = x,	0, 0.2f
				).OnComplete(() => Destroy(controller.gameObject));
		}
		canvas.SetActive(true);
		sceneMenuRoot.gameObject.SetActive(true);
        commonMenu.SetActive(true);
		SoundManager.Instance.PlayBGM(BGM_PACK_ID.G_05);
	}

	private IEnumerator returnTitle() {
		KTUIYesNo.Blocked yesno = new KTUIYesNo.Blocked();
		// Waits on a Yes/No dialog; only Yes goes to the title, and No leaves the menu as it was.
		yield return StartCoroutine(yesno.YesNo(
			LocalizationManager.instance.GetLocalizedValue("MSG_GENERAL_DIALOGBODY_TITLE_REDIRECT"),
			null, KTUIYesNo.ButtonID.Yes));
		if(yesno.isYes) {
			CationGameController.Instance.SceneReply_GotoTitle();
		}
	}

	IEnumerator GetMenuData() {
		AsyncProcess asyncProcess = new AsyncProcess(
			new AsyncProcess_Network<NetworkSendData_GetMenuData, NetworkRecieveData_GetMenuData>(new NetworkSendData_GetMenuData())
		);
		// The badge fetch runs without a fade or a progress indicator.
		asyncProcess.m_isFade = false;
		asyncProcess.m_isShowProgress = false;
		yield return asyncProcess.WaitEnd();

		if(!asyncProcess.isSuccess) {
			// On failure the player is sent to the title with the error code; isInitialLoading is
			// cleared on both paths.
			CationGameController.Instance.SceneReply_Error_GotoTitle(asyncProcess.m_nErrorCode);
			isInitialLoading = false;
			yield break;
		}
		AsyncProcess_ResultData_Network<NetworkRecieveData_GetMenuData> data =
			asyncProcess.GetResult(0) as AsyncProcess_ResultData_Network<NetworkRecieveData_GetMenuData>;
		// Each count shows as a badge: above 99 it reads "99+", 1 to 99 shows the number (5 shows
		// "5"), and zero or less hides the badge.
		if (data.recieveData.ann > 99) {
			announceBadge.gameObject.SetActive(true);
			announceCount.text = "99+";
		} else if(data.recieveData.ann > 0) {
			announceBadge.gameObject.SetActive(true);
			announceCount.text = data.recieveData.ann.ToString();
		} else {
			announceBadge.gameObject.SetActive(false);
		}

		if (data.recieveData.prsn > 99) {
			presentBadge.gameObject.SetActive(true);
			presentCount.text = "99+";
		} else if(data.recieveData.prsn > 0) {
			presentBadge.gameObject.SetActive(true);
			presentCount.text = data.recieveData.prsn.ToString();
		} else {
			presentBadge.gameObject.SetActive(false);
		}

		if (data.recieveData.msn > 99) {
			missionBadge.gameObject.SetActive(true);
			missionCount.text = "99+";
		} else if(data.recieveData.msn > 0) {
			missionBadge.gameObject.SetActive(true);
			missionCount.text = data.recieveData.msn.ToString();
		} else {
			missionBadge.gameObject.SetActive(false);
		}

		if (data.recieveData.nwf > 99) {
			followerBadge.gameObject.SetActive(true);
			followerCount.text = "99+";
		} else if(data.recieveData.nwf > 0) {
			followerBadge.gameObject.SetActive(true);
			followerCount.text = data.recieveData.nwf.ToString();
		} else {
			followerBadge.gameObject.SetActive(false);
		}
		isInitialLoading = false;
	}

	private IEnumerator OpenEnquiry() {
		AsyncProcess asyncProcess = new AsyncProcess(
			new AsyncProcess_Network<NetworkSendData_GetPlayerEnquiryDetails, NetworkReceiveData_GetPlayerDisplayId>(new NetworkSendData_GetPlayerEnquiryDetails())
		);
		// Unlike the badge fetch, this request leaves the fade and progress settings at their
		// defaults.
		yield return asyncProcess.WaitEnd();

		if(!asyncProcess.isSuccess) {
			CationGameController.Instance.SceneReply_Error_GotoTitle(asyncProcess.m_nErrorCode);
			yield break;
		}
		AsyncProcess_ResultData_Network<NetworkReceiveData_GetPlayerDisplayId> recieveData =
			asyncProcess.GetResult(0) as AsyncProcess_ResultData_Network<NetworkReceiveData_GetPlayerDisplayId>;
		string displayId = recieveData.recieveData.uid;
		string playerName = recieveData.recieveData.name;
		string writePosition = string.Empty;
        // writePosition depends on platform and language, and other platforms send it empty.
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            writePosition = LocalizationManager.GetLanguage() == Language.ZH_TW ? "492" : "490";
        }
        else if (Application.platform == RuntimePlatform.Android)
        {
            writePosition = LocalizationManager.GetLanguage() == Language.ZH_TW ? "502" : "500";
        }
		string problem = string.Empty;
		// A device model of "n/a" is replaced by an empty string.
		if(SystemInfo.deviceModel != "n/a") {
			problem = SystemInfo.deviceModel;
		}
		// The enquiry page opens through Application.OpenURL, with the player id, name, app
		// version, device model, OS and graphics API in its URL.
		Application.OpenURL(
			WebAddress.getEnquiryUrl(displayId, playerName, NetConf.ToVersionString(NetConf.Instance.VERSION),
			writePosition, problem, SystemInfo.operatingSystem, SystemInfo.graphicsDeviceType.ToString()));
	}

	private IEnumerator ReadFlash() {
		KTUIRoot.ShowProcessing(true);
		ResourceReadAsyncMulti multiAsync = new ResourceReadAsyncMulti();
		for(int i = 1; i <= 5; i++) {
			// The resource name keeps its {0:D2} placeholder until formatting, so cut 4 under
			// ZH_TW becomes "00_intro_cut_04_prefab_tw". The lookup key stays "00_intro_cut_04"
			// for every language.
			string resourcePath = "00_intro_cut_{0:D2}_prefab";
			if(i == 4 || i == 5) {
				if(LocalizationManager.GetLanguage() == Language.ZH_TW) {
					resourcePath += "_tw";
				}
			}
			multiAsync.Add(string.Format("00_intro_cut_{0:D2}", i),
				FlashReader.Instance.Get(string.Format(resourcePath, i)));
		}

		// The wait is skipped if every read has already finished.
		if(!multiAsync.isFinish) {
			yield return StartCoroutine(multiAsync.WaitForReadEnd());
		}

		for(int i = 0; i < 5; i++) {
			GameObject prefab = multiAsync.GetResource(string.Format("00_intro_cut_{0:D2}", i+1)) as GameObject;
			// Clips are instantiated under this object's transform.
			introController[i] = Instantiate(prefab, transform).GetComponent<SwfClipController>();
			introClip[i] = introController[i].GetComponent<SwfClip>();
		}

		introClip[4].OnChangeCurrentFrameEvent += OnChangeCurrentFrame;

		// The menu canvas, the scene root and the shared menu are hidden and the intro music
		// starts; StopFlash undoes each of these.
		canvas.SetActive(false);
		sceneMenuRoot.gameObject.SetActive(false);
        commonMenu.SetActive(false);
		SoundManager.Instance.PlayBGM(BGM_PACK_ID.N_02);

		KTUIRoot.HideProcessing(null);
	}

}
