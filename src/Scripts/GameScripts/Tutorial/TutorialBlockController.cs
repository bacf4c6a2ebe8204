/*
 * Runs the in-game tutorial's talk dialogs and on-screen highlights for whichever scene is loaded.
 * On start it checks the player's tutorial state: during the main tutorial it hides or disables
 * named scene controls, and after it, it plays a one-time "first view" dialog for scenes the
 * player has not yet seen. Each dialog is a TalkDialog instance whose TalkController is polled
 * every frame; whenever the speech line changes, the matching highlight, overlay image or BGM is
 * applied. When a dialog ends, the overlays are hidden, and the server may be told that the view
 * was cleared before the highlight is forced onto the next button. The last step, the ending
 * dialog, sends the completion request and reloads game data.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TutorialBlockController : MonoBehaviour 
{
	/// <summary>
	/// Prefab cloned by showDialog and showLectureRequestDialog; each clone carries the
	/// TalkController, a Camera and a child named "block" that dims the screen.
	/// </summary>
	public GameObject TalkDialog;
	/// <summary>
	/// Highlight object for world-space targets; its layer is also copied onto each new dialog so
	/// the dialog and highlight render together.
	/// </summary>
	public GameObject BlockHighlightObject;
	/// <summary>
	/// Highlight object used by forceBlock through showGUIBlockHighlight; hideBlockHighlight hides
	/// it along with BlockHighlightObject.
	/// </summary>
	public GameObject GUIBlockHighlightObject;
	public GameObject Arrow;
	/// <summary>
	/// Optional; only set when the same GameObject carries a KTUIEffectedCamera, and Update skips
	/// the blur when it is null.
	/// </summary>
	private KTUIEffectedCamera effect;
	/// <summary>
	/// Set by showDialog to the progress being played; showLectureRequestDialog leaves it
	/// unchanged.
	/// </summary>
	private TutorialProgress progress;
	public GameObject PrefabLotteryRedraw;

	[SerializeField]
	public UnityEngine.UI.Image TutorialLotteryBanner;
	public GameObject TutorialGorinReceiveConfirm;
	[SerializeField]
	public GameObject TutorialFoodContainer;
	[SerializeField]
	public GameObject TutorialFoodRecoverContainer;
	[SerializeField]
	public GameObject TutorialDaimyoReward;
	[SerializeField]
	public TMPro.TMP_Text highlightRewardText;
	[SerializeField]
	public CardFaceIcon highlightRewardFace;
	[SerializeField]
	public UnityEngine.UI.Image highlightRewardItem;
	[SerializeField]
	public GameObject TutorialVillageInsitution_1;
	[SerializeField]
	public GameObject TutorialVillageInsitution_3;
	[SerializeField]
	public GameObject TutorialVillageInsitution_5;
	[SerializeField]
	public GameObject TutorialGorin_1;
	[SerializeField]
	public GameObject TutorialGorin_5;
	[SerializeField]
	public GameObject TutorialVillagEdit;
    [SerializeField]
	public GameObject TutorialLeaderIcon;
	[SerializeField]
	public GameObject TutorialOugi_1;
	[SerializeField]
	public GameObject TutorialOugi_5;
	[SerializeField]
	public GameObject TutorialFormation;
	[SerializeField]
	public GameObject TutorialOugiCharge;
	[SerializeField]
	public GameObject TutorialGorinReward;
	[SerializeField]
	public GameObject TutorialNyapoReward;
	[SerializeField]
	public GameObject TutorialOtherReward;
	[SerializeField]
	public GameObject TutorialOtherReward2;
    [SerializeField]
	public GameObject TutorialRank_5;
    [SerializeField]
    public Canvas canvas;
    [SerializeField]
    public GameObject PrefabRayEffect;

    private GameObject rayEffect;
    private int currentSpeechLine;
    /// <summary>
    /// Most recent dialog clone; it stays referenced after a dialog that is not destroyed, which
    /// lets closeDialog remove it later.
    /// </summary>
    private GameObject currentTalkDialog;
    /// <summary>
    /// Objects switched on by forceBlock once a first-view dialog has finished; filled through
    /// addSetActiveAfterFirstViewObject or the inspector.
    /// </summary>
    public List<GameObject> setActiveAfterFirstViewObjects;
	/// <summary>
	/// Only the first controller to run Awake is stored; any later one leaves this reference
	/// pointing at the earlier instance.
	/// </summary>
	public static TutorialBlockController Instance;

	private CationGameController cationGameController;

	/// <summary>
	/// Drives the blur alpha in Update; only the show methods below write it, and all of them write
	/// false.
	/// </summary>
	private bool isBlurBG = true;

	void Awake() {
		if (Instance == null) {
			Instance = this;
		}
	}

	void Start() 
	{
		// Cached here because EndTutorial, forceSceneChange and startTutorialBattle all use it.
		cationGameController = CationGameController.Instance;
		// KTUIEffectedCameraがアタッチされている場合取得
		if( gameObject.GetComponent<KTUIEffectedCamera>() != null )
		{
			effect = gameObject.GetComponent<KTUIEffectedCamera>();
		}

        // Main-tutorial branch: each scene hides its own set of controls so the player can only
        // follow the scripted path. GameObject.Find returns only active objects, so a control that
        // is already inactive is skipped by its null check.
        if (!GameData.Instance.playerData.isTutorialComplete())
        {
            if(GameObject.Find("LeftBar") != null) {
                GameObject.Find("LeftBar").SetActive(false);
            }

            if (GameObject.Find("CommonMenu_New") != null) {
                GameObject.Find("CommonMenu_New").SetActive(false);
            }


            // Only the first matching scene branch runs; a scene outside this list gets no hiding
            // at all.
            if (cationGameController.IsSceneNow(CationGameController.GameScene.Lottery) == true)
            {
                if (GameObject.Find("Back") != null)
                {
                    GameObject.Find("Back").SetActive(false);
                }

                if (GameObject.Find("Left") != null)
                {
                    GameObject.Find("Left").SetActive(false);
                }

                if (GameObject.Find("Right") != null)
                {
                    GameObject.Find("Right").SetActive(false);
                }

                if (GameObject.Find("DetailsPanel") != null)
                {
                    GameObject.Find("DetailsPanel").SetActive(false);
                }

                if (GameObject.Find("DrawOneButton") != null)
                {
                    GameObject.Find("DrawOneButton").SetActive(false);
                }

                if (GameObject.Find("DrawTenButton") != null)
                {
                    GameObject.Find("DrawTenButton").SetActive(false);
                }

                if (GameObject.Find("DetailButton") != null)
                {
                    GameObject.Find("DetailButton").SetActive(false);
                }
            }
            else if(cationGameController.IsSceneNow(CationGameController.GameScene.LotteryResult) == true)
            {
                if (GameObject.Find("Back") != null)
                {
                    GameObject.Find("Back").SetActive(false);
                }

                if (GameObject.Find("Again") != null)
                {
                    GameObject.Find("Again").SetActive(false);
                }

                if (GameObject.Find("AgainIcon") != null)
                {
                    GameObject.Find("AgainIcon").SetActive(false);
                }


                if (GameObject.Find("Warning") != null)
                {
                    GameObject.Find("Warning").SetActive(false);
                }

                if (GameObject.Find("Title") != null)
                {
                    GameObject.Find("Title").SetActive(false);
                }

                if (GameObject.Find("Resource") != null)
                {
                    GameObject.Find("Resource").SetActive(false);
                }
            }
            else if(cationGameController.IsSceneNow(CationGameController.GameScene.EventPrep) == true)
            {
                if (GameObject.Find("Back") != null)
                {
                    GameObject.Find("Back").SetActive(false);
                }

                if (GameObject.Find("HelperHeader") != null)
                {
                    GameObject.Find("HelperHeader").SetActive(false);
                }

                if (GameObject.Find("HelperCardFaceRadial") != null)
                {
                    GameObject.Find("HelperCardFaceRadial").SetActive(false);
                }

                if (GameObject.Find("Prev") != null)
                {
                    GameObject.Find("Prev").SetActive(false);
                }

                if (GameObject.Find("Next") != null)
                {
                    GameObject.Find("Next").SetActive(false);
                }

                if (GameObject.Find("JointSkillList") != null)
                {
                    GameObject.Find("JointSkillList").SetActive(false);
                }

                if (GameObject.Find("FormationChange") != null)
                {
                    GameObject.Find("FormationChange").SetActive(false);
                }

                if (GameObject.Find("Detail") != null)
                {
                    GameObject.Find("Detail").SetActive(false);
                }

                if (GameObject.Find("ToManageDeck") != null)
                {
                    // The deck button is kept active but disabled and the deck scroll view is
                    // frozen, rather than hiding them.
                    GameObject.Find("ToManageDeck").GetComponent<KTUIButton>().disable = true;
                }

                if(GameObject.Find("PlayerDeck") != null)
                {
                    GameObject.Find("PlayerDeck").GetComponent<UnityEngine.UI.ScrollRect>().enabled = false;
                }
            }
			else if(cationGameController.IsSceneNow(CationGameController.GameScene.DaimyoResult) == true)
			{
				if (GameObject.Find("Back") != null)
				{
					GameObject.Find("Back").SetActive(false);
				}
			}
            else if (cationGameController.IsSceneNow(CationGameController.GameScene.CationHome) == true)
            {
                // Reaching home while the tutorial is still incomplete means the scripted part is
                // over, so the ending dialog and the completion request start here.
                StartCoroutine(EndTutorial());
            }
        }
		else
		{
			// Firstとはじまるシーンが違うので切り分けてる
			if(cationGameController.IsSceneNow(CationGameController.GameScene.CationHome) == true && GameData.Instance.playerData.hasFinishFirstView(TutorialFirstView.HOME) == false) {
				// These coroutines run until their first yield before Start continues, so the
				// dialog already exists when the next line executes.
				StartCoroutine(showFirstView(TutorialProgress.FIRST_HOME));
			} else if(cationGameController.IsSceneNow(CationGameController.GameScene.CationHome) == true && GameData.Instance.playerData.hasFinishFirstView(TutorialFirstView.DAIMYO_MAIN) == false) {
				forceBlock(TutorialProgress.FIRST_HOME);
			} else if(cationGameController.IsSceneNow(CationGameController.GameScene.EventMain) == true && GameData.Instance.playerData.hasFinishFirstView(TutorialFirstView.EVENT_MAIN) == false) {
				StartCoroutine(showFirstView(TutorialProgress.FIRST_DAIMYO));
			} else if(cationGameController.IsSceneNow(CationGameController.GameScene.EventMain) == true && GameData.Instance.playerData.hasFinishFirstView(TutorialFirstView.DAIMYO_MAIN) == false) {
				forceBlock(TutorialProgress.FIRST_DAIMYO);
			} else if(cationGameController.IsSceneNow(CationGameController.GameScene.DaimyoMain) == true && GameData.Instance.playerData.hasFinishFirstView(TutorialFirstView.DAIMYO_MAIN) == false) {
				StartCoroutine(showFirstView(TutorialProgress.FIRST_REQUEST));
			} else if(cationGameController.IsSceneNow(CationGameController.GameScene.TrainingSelectTargetCard) == true && GameData.Instance.playerData.hasFinishFirstView(TutorialFirstView.TRAINING_MAIN) == false) {
				StartCoroutine(showFirstView(TutorialProgress.FIRST_TRAINING_1));
			} else if(cationGameController.IsSceneNow(CationGameController.GameScene.TrainingMain) == true && GameData.Instance.playerData.hasFinishFirstView(TutorialFirstView.TRAINING_MAIN) == false) {
				StartCoroutine(showFirstView(TutorialProgress.FIRST_TRAINING_2));
			} else if(cationGameController.IsSceneNow(CationGameController.GameScene.Employment) == true && GameData.Instance.playerData.hasFinishFirstView(TutorialFirstView.EMPLOYMENT) == false) {
				StartCoroutine(showFirstViewEmployment());
			} else if(cationGameController.IsSceneNow(CationGameController.GameScene.Lottery) == true && GameData.Instance.playerData.hasFinishFirstView(TutorialFirstView.LOTTERY) == false) {
				StartCoroutine(showFirstView(TutorialProgress.FIRST_LOTTERY));
			} else if(cationGameController.IsSceneNow(CationGameController.GameScene.ManageDeck) == true && GameData.Instance.playerData.hasFinishFirstView(TutorialFirstView.MANAGE_DECK) == false) {
				StartCoroutine(showFirstView(TutorialProgress.FIRST_MANAGE_DECK));
			}
		}

        // Resets the speech-line tracker so the first line of the next dialog is treated as a
        // change.
        currentSpeechLine = -1;
	}
    /// <summary>
    /// Creates the list on first use; the same object can be added more than once, and forceBlock
    /// then activates it once for each entry.
    /// </summary>
    public void addSetActiveAfterFirstViewObject(GameObject o) {
		if (setActiveAfterFirstViewObjects == null) {
			setActiveAfterFirstViewObjects = new List<GameObject>();
		}
		setActiveAfterFirstViewObjects.Add(o);
    }

    /// <summary>
    /// The ending dialog is kept on screen (destroyAfter false) until the scene change at the end
    /// of SendTutorialCompleteData replaces it. The send is started as a separate coroutine only
    /// after the dialog has finished.
    /// </summary>
    public IEnumerator EndTutorial() {
		// チュートリアルの終了は別コルーチンにして進行停止の抜けが発生して、更新処理が走らないようにRoutineをよぶ。
		yield return StartCoroutine(showDialog(TutorialProgress.ENDING, false, false, true));
		StartCoroutine(SendTutorialCompleteData());
    }

	IEnumerator SendTutorialCompleteData() {
		// The request is sent only while the local player data still marks the tutorial
		// incomplete; the tutorial step nTutorial is passed along, and a success replaces the
		// local game data with the server's copy.
		if (!GameData.Instance.playerData.isTutorialComplete()) {
			AsyncProcess asyncProcess = new AsyncProcess(new AsyncProcess_Network<NetworkSendData_FinishTutorial, NetworkReceiveData_FinishTutorial>(new NetworkSendData_FinishTutorial(GameData.Instance.playerData.nTutorial)));
			yield return asyncProcess.WaitEnd();
			if (asyncProcess.isSuccess == true) {
				var value = asyncProcess.GetResult(0) as AsyncProcess_ResultData_Network<NetworkReceiveData_FinishTutorial>;
				GameData.Instance.RecieveData(value.recieveData.gd);
            }
			else
			{
				// On failure the controller is told to show the error and return to title.
				CationGameController.Instance.SceneReply_Error_GotoTitle(asyncProcess.m_nErrorCode);
			}
        }

		// The tracking event, push tag, flag reset and reload below run after the request block in
		// every case, including when no request was sent.
		int ltvID = 11392;
		// 最後ここでFoxEventを送信
		Galtavex.FoxEvent e = new Galtavex.FoxEvent("_tutorialComplete", ltvID);
		Galtavex.Fox.trackEvent(e);

		OneSignal.SendTag("tut_state", "99");
		// Cleared so the home scene does not treat its next load as the first village visit.
		CationHomeMain.VILLAGE_FIRST = false;
		// Reloads game data through the GameDataLoad scene rather than returning straight home.
		cationGameController.ChangeScene(CationGameController.GameScene.GameDataLoad, false);
	}

    void Update()
	{
		// Reapplied every frame: alpha 0.5 while the background should be blurred, 0 once a
		// highlight or arrow has been shown. Since nothing here sets isBlurBG back to true, the
		// blur stays at 0 for the rest of this component's life.
		if (effect != null) {
			if (isBlurBG) {
				effect.SetAlpha(0.5f);
			}
			else {
				effect.SetAlpha(0f);
			}
		}
	}

	/// <summary>
	/// Plays one first-view dialog, then runs in order: clear the view on the server (only if
	/// mapped), re-enable home buttons, apply any forced highlight, and apply any forced scene
	/// change. Each later step depends on the dialog having ended.
	/// </summary>
	public IEnumerator showFirstView(TutorialProgress progress) {
		// Dialogs are destroyed when they end unless the case below clears this.
		bool destroyAfter = true;
		TutorialFirstView firstView = TutorialFirstView.NONE;
		switch (progress) {
			case TutorialProgress.FIRST_HOME:
			firstView = TutorialFirstView.HOME;
			break;
			case TutorialProgress.FIRST_REQUEST:
			firstView = TutorialFirstView.DAIMYO_MAIN;
			break;
			case TutorialProgress.FIRST_DAIMYO:
			firstView = TutorialFirstView.EVENT_MAIN;
			break;
			// FIRST_TRAINING_1 keeps its dialog and records no view; forceSceneChange then opens
			// the training main scene, and FIRST_TRAINING_2 there clears TRAINING_MAIN.
			case TutorialProgress.FIRST_TRAINING_1:
			destroyAfter = false;
			break;
			case TutorialProgress.FIRST_TRAINING_2:
			firstView = TutorialFirstView.TRAINING_MAIN;
			break;
			case TutorialProgress.FIRST_SKILL:
			firstView = TutorialFirstView.MANAGE_SKILL;
			break;
			// Progress values left at NONE, such as the first two village steps and the first mock
			// battle step, skip the server clear but still reach forceBlock.
			case TutorialProgress.FIRST_VILLAGE_01:
			break;
			case TutorialProgress.FIRST_VILLAGE_02:
			break;
			case TutorialProgress.FIRST_VILLAGE_03:
			firstView = TutorialFirstView.VILLAGE;
			break;
			case TutorialProgress.FIRST_EMPLOY:
			firstView = TutorialFirstView.EMPLOYMENT;
			break;
			case TutorialProgress.FIRST_LOTTERY:
			firstView = TutorialFirstView.LOTTERY;
			break;
			case TutorialProgress.FIRST_MANAGE_DECK:
			firstView = TutorialFirstView.MANAGE_DECK;
			break;
			case TutorialProgress.FIRST_MOCK_BATTLE_1:
			break;
			case TutorialProgress.FIRST_MOCK_BATTLE_2:
			firstView = TutorialFirstView.MOCK_BATTLE;
			break;
		}
		yield return StartCoroutine(showDialog(progress, destroyAfter, false));
		if (firstView != TutorialFirstView.NONE) {
			// シーンクリア処理
			yield return StartCoroutine(clearFirstView(firstView));
		}
		if(CationHomeMain.instance != null) {
			CationHomeMain.instance.canPushButton = true;
		}
		forceBlock(progress);
		forceSceneChange(progress);
	}

	/// <summary>
	/// Points the player at the one button they must press next. Only FIRST_HOME,
	/// FIRST_MOCK_BATTLE_1, FIRST_DAIMYO, FIRST_VILLAGE_01, FIRST_VILLAGE_02 and
	/// FIRST_MOCK_BATTLE_2 go past the switch; every other value returns before the deferred
	/// objects are activated.
	/// </summary>
	public void forceBlock(TutorialProgress progress) {
        if(CationHomeMain.instance != null) {
            CationHomeMain.instance.canPushButton = true;
        }
        // The default value here is always overwritten by the case that continues, so it only
        // matters as the variable's initial value.
        BlockHighlight.Highlight highlight = BlockHighlight.Highlight.FORCE_DAIMYO;
		string objectName = string.Empty;
		switch (progress) {
			case TutorialProgress.FIRST_HOME:
            case TutorialProgress.FIRST_MOCK_BATTLE_1:
				highlight = BlockHighlight.Highlight.FORCE_DAIMYO;
				// Object name passed to BlockHighlight as the parent to place the highlight on;
				// the highlight kind selects its shape.
				objectName = "RightAlign";
				break;
			case TutorialProgress.FIRST_DAIMYO:
				highlight = BlockHighlight.Highlight.FORCE_REQUEST;
				objectName = "DaimyoBanner";
				break;
			case TutorialProgress.FIRST_VILLAGE_01:
				highlight = BlockHighlight.Highlight.FORCE_VILLAGE;
				objectName = "RightAlign";
				break;
			case TutorialProgress.FIRST_VILLAGE_02:
				highlight = BlockHighlight.Highlight.TUTORIAL_VILLAGE_INSTITUTE;
				objectName = "InstitutionButton";
				break;
			case TutorialProgress.FIRST_MOCK_BATTLE_2:
				highlight = BlockHighlight.Highlight.FORCE_MOCK_BATTLE;
				objectName = "eventBannerCanvasZenkoku";
				break;
			default:
				return;
		}

        // Objects held back until the first view ends are shown now; destroyed entries are skipped
        // by the null check.
        foreach (var o in setActiveAfterFirstViewObjects) {
            if (o != null) {
			    o.SetActive(true);
            }
		}

		showGUIBlockHighlight(highlight, objectName);
	}

	/// <summary>
	/// Only FIRST_TRAINING_1 changes scene, moving from card selection to training main; every
	/// other progress leaves the scene as it is.
	/// </summary>
	public void forceSceneChange(TutorialProgress progress) {
		switch (progress) {
			case TutorialProgress.FIRST_TRAINING_1:
			cationGameController.SceneReply_TrainingMain();
			break;
		}
	}

    /// <summary>
    /// Shows the talk data for one tutorial step and waits until the TalkController reports isEnd.
    /// fadeIn is passed to the talk controller; fadeOutDestroy only matters when
    /// destoryAfterFinished is true. With destoryAfterFinished false the dialog stays and remains
    /// in currentTalkDialog.
    /// </summary>
    public IEnumerator showDialog(TutorialProgress progress, bool destoryAfterFinished = true, bool fadeOutDestroy = false, bool fadeIn = true)
    {

        this.progress = progress;

        currentTalkDialog = Instantiate(TalkDialog);
        // The new dialog is moved to the highlight object's layer so both are drawn by the same
        // camera setup.
        BlockHighlightObject.SetLayerChildAll(currentTalkDialog);

        // When a canvas is assigned, it is switched to render through the dialog's own camera and
        // layer so it appears with the dialog instead of over it.
        if (canvas != null) {
			canvas.renderMode = RenderMode.ScreenSpaceCamera;
			canvas.worldCamera = currentTalkDialog.GetComponent<Camera>();
			canvas.gameObject.layer = currentTalkDialog.layer;
		}

		// The talk runs in its own coroutine; this loop only watches it and forwards the current
		// speech line each frame. showHighlightAndChangeBGM ignores repeats, so each line's effect
		// is applied once.
		StartCoroutine(currentTalkDialog.GetComponent<TalkController>().showDialog(ConstTalkTutorialData.getTalkTutorialDataByTutorialProgress(progress), fadeIn));
		while (!currentTalkDialog.GetComponent<TalkController>().isEnd) {
			showHighlightAndChangeBGM(progress, currentTalkDialog.GetComponent<TalkController>().speechLine);
			yield return null;
        }

        currentSpeechLine = -1;
        checkBGM(progress);
        // Removes any highlight left by the last speech line and restores the dialog's dimming
        // block.
        hideBlockHighlight();

        // Every overlay that showHighlightAndChangeBGM can turn on is turned off here, so none
        // carries over into the next dialog or scene.
        TutorialLotteryBanner.gameObject.SetActive(false);

        TutorialFoodContainer.SetActive(false);
        TutorialFoodRecoverContainer.SetActive(false);
        TutorialDaimyoReward.SetActive(false);
        TutorialVillageInsitution_1.SetActive(false);
        TutorialVillageInsitution_3.SetActive(false);
        TutorialVillageInsitution_5.SetActive(false);
		TutorialGorin_1.SetActive(false);
		TutorialGorin_5.SetActive(false);
		TutorialVillagEdit.SetActive(false);
		TutorialLeaderIcon.SetActive(false);
        TutorialOugi_1.SetActive(false);
        TutorialOugi_5.SetActive(false);
        TutorialFormation.SetActive(false);
        TutorialOugiCharge.SetActive(false);
        TutorialGorinReward.SetActive(false);
        TutorialNyapoReward.SetActive(false);
        TutorialOtherReward.SetActive(false);
		TutorialOtherReward2.SetActive(false);
		TutorialRank_5.SetActive(false);

        if (destoryAfterFinished)
        {
            if (fadeOutDestroy)
            {
                yield return StartCoroutine(currentTalkDialog.GetComponent<TalkController>().FadeOut());
            }

            // Destroys the GameObject that owns the TalkController, which is the dialog clone
            // itself.
            Destroy(currentTalkDialog.GetComponent<TalkController>().gameObject);
        }

    }

    /// <summary>
    /// Same flow as showDialog for a lecture request, with these differences: it always fades in,
    /// it never fades out, it leaves this.progress unchanged, and it calls neither checkBGM nor
    /// hideBlockHighlight when the talk ends.
    /// </summary>
    public IEnumerator showLectureRequestDialog(int detailId, bool destoryAfterFinished = true)
    {
        currentTalkDialog = Instantiate(TalkDialog);
        BlockHighlightObject.SetLayerChildAll(currentTalkDialog);

        if (canvas != null) {
			canvas.renderMode = RenderMode.ScreenSpaceCamera;
			canvas.worldCamera = currentTalkDialog.GetComponent<Camera>();
			canvas.gameObject.layer = currentTalkDialog.layer;
		}

		StartCoroutine(currentTalkDialog.GetComponent<TalkController>().showDialog(ConstTalkTutorialData.getTalkTutorialDataByLectureRequestDetailId(detailId), true));
		while (!currentTalkDialog.GetComponent<TalkController>().isEnd) {
			// The lecture step is found by offset from LECTURE_REQUEST_1: detailId 1 gives
			// LECTURE_REQUEST_1 and detailId 3 gives LECTURE_REQUEST_1 + 2. This assumes the
			// LECTURE_REQUEST values are consecutive in the enum.
			showHighlightAndChangeBGM((TutorialProgress)(TutorialProgress.LECTURE_REQUEST_1 + detailId - 1), currentTalkDialog.GetComponent<TalkController>().speechLine);
            yield return null;
        }

        currentSpeechLine = -1;

        TutorialLotteryBanner.gameObject.SetActive(false);

        TutorialFoodContainer.SetActive(false);
        TutorialFoodRecoverContainer.SetActive(false);
        TutorialDaimyoReward.SetActive(false);
        TutorialVillageInsitution_1.SetActive(false);
        TutorialVillageInsitution_3.SetActive(false);
        TutorialVillageInsitution_5.SetActive(false);
        TutorialGorin_1.SetActive(false);
        TutorialGorin_5.SetActive(false);
        TutorialVillagEdit.SetActive(false);
        TutorialLeaderIcon.SetActive(false);
        TutorialOugi_1.SetActive(false);
        TutorialOugi_5.SetActive(false);
        TutorialFormation.SetActive(false);
        TutorialOugiCharge.SetActive(false);
        TutorialGorinReward.SetActive(false);
        TutorialNyapoReward.SetActive(false);
        TutorialOtherReward.SetActive(false);
        TutorialOtherReward2.SetActive(false);
        TutorialRank_5.SetActive(false);

        if (destoryAfterFinished)
        {
            Destroy(currentTalkDialog.GetComponent<TalkController>().gameObject);
        }
    }

    /// <summary>
    /// Removes a dialog that was kept alive with destoryAfterFinished false; it does nothing if no
    /// dialog was ever created.
    /// </summary>
    public void closeDialog()
    {
        if (currentTalkDialog != null)
        {
            Destroy(currentTalkDialog.GetComponent<TalkController>().gameObject);
        }
    }

    /// <summary>
    /// Called once after a dialog ends so that STARTUP, REQUEST and RESULTS leave the matching BGM
    /// playing even when the talk never reached the line that sets it.
    /// </summary>
    private void checkBGM(TutorialProgress progress) {
        switch (progress) {
            case TutorialProgress.STARTUP:
            SoundManager.Instance.PlayBGM(BGM_PACK_ID.G_07);
            break;
            case TutorialProgress.REQUEST:
            SoundManager.Instance.PlayBGM(BGM_PACK_ID.Start);
            break;
            case TutorialProgress.RESULTS:
            SoundManager.Instance.PlayBGM(BGM_PACK_ID.Start);
            break;
        }
    }

    private void showHighlightAndChangeBGM(TutorialProgress progress, int speechLine) {
        if (currentSpeechLine != speechLine) {
            currentSpeechLine = speechLine;
        }
        else {
            return;
        }

        switch (progress) {
            case TutorialProgress.STARTUP:
            if (speechLine == 13) {
                SoundManager.Instance.PlayBGM(BGM_PACK_ID.G_07);
                rayEffect = Instantiate(PrefabRayEffect);
                rayEffect.transform.SetParent(currentTalkDialog.transform, false);
                rayEffect.SetLayerChildAll(currentTalkDialog, 0);
            }
            else if (speechLine >= 14) {
                if (rayEffect != null) {
                    Destroy(rayEffect);
                }
            }
            break;
            case TutorialProgress.STARTUP_2:
            if (speechLine == 9) {
                showBlockHighlight(BlockHighlight.Highlight.FIRST_HOME_FULL);
                TutorialRank_5.SetActive(true);
            }
            else if(speechLine == 11) {
                TutorialRank_5.SetActive(false);
                TutorialGorin_5.SetActive(true);
            }
            else if (speechLine >= 13) {
                TutorialRank_5.SetActive(false);
                TutorialGorin_5.SetActive(false);
                hideBlockHighlight();
            }
            break;
            case TutorialProgress.REQUEST:
            if (speechLine >= 5) {
                SoundManager.Instance.PlayBGM(BGM_PACK_ID.Start);
            }
            break;
            case TutorialProgress.RESULTS:
            if (speechLine == 4) {
                showBlockHighlight(BlockHighlight.Highlight.FIRST_HOME_FULL);
                TutorialGorinReward.SetActive(true);
            }
            else if (speechLine == 6) {
                TutorialGorinReward.SetActive(false);
                TutorialNyapoReward.SetActive(true);
            }
            else if (speechLine == 8) {
                TutorialGorinReward.SetActive(false);
                TutorialNyapoReward.SetActive(false);
                TutorialOtherReward.SetActive(true);
            }
            else if (speechLine == 9) {
                TutorialOtherReward.SetActive(false);
                TutorialOtherReward2.SetActive(true);
            }
            else if (speechLine >= 10) {
                TutorialGorinReward.SetActive(false);
                TutorialNyapoReward.SetActive(false);
                TutorialOtherReward.SetActive(false);
                TutorialOtherReward2.SetActive(false);
                hideBlockHighlight();
                SoundManager.Instance.PlayBGM(BGM_PACK_ID.Start);
            }
            break;
            case TutorialProgress.FIRST_HOME:
            if (speechLine == 0) {
                showBlockHighlight(BlockHighlight.Highlight.FIRST_HOME_FULL);
            }
            else if (speechLine == 1) {
                showBlockHighlight(BlockHighlight.Highlight.FIRST_HOME_GENERAL, "CenterAlign");
            }
            else if (speechLine == 2) {
                showBlockHighlight(BlockHighlight.Highlight.FIRST_HOME_LEFT, "LeftAlign");
            }
            else if (speechLine == 3) {
                showBlockHighlight(BlockHighlight.Highlight.FIRST_HOME_LEFT, "LeftAlign");
                TutorialFoodContainer.SetActive(true);
                TutorialFoodRecoverContainer.SetActive(true);
            }
            else if (speechLine == 4) {
                showBlockHighlight(BlockHighlight.Highlight.FIRST_HOME_LEFT, "LeftAlign");
            }
            else if (speechLine == 5) {
                TutorialFoodContainer.SetActive(false);
                TutorialFoodRecoverContainer.SetActive(false);
                showBlockHighlight(BlockHighlight.Highlight.FIRST_HOME_RIGHT, "RightAlign");
            }
            else if (speechLine >= 6) {
                hideBlockHighlight();
            }
            break;
            case TutorialProgress.FIRST_DAIMYO:
            if (speechLine == 1) {
                showBlockHighlight(BlockHighlight.Highlight.FIRST_LECTURE_REQUEST_BUTTON, "Item_28"); // 依頼授業メニュー
            }
            else if (speechLine >= 3) {
                showBlockHighlight(BlockHighlight.Highlight.FIRST_DAIMYO_BUTTON, "DaimyoBanner"); // 大名依頼メニュー
            }
            break;
            case TutorialProgress.FIRST_REQUEST:
            if (speechLine == 1) {
                showBlockHighlight(BlockHighlight.Highlight.FIRST_REQUEST_LIST, "DaimyoRequestList");
            }
            else if (speechLine == 2) {
                showBlockHighlight(BlockHighlight.Highlight.FIRST_REQUEST_MAP, "FriendShipMap");
            }
            else if (speechLine == 4) {
                showBlockHighlight(BlockHighlight.Highlight.FIRST_HOME_FULL);
                TutorialDaimyoReward.SetActive(true);

                if (ConstData.Instance.requestData[7].reward_type == (int)RewardTypeEnum.CARD) {
                    var item = new RewardItem(RewardTypeEnum.CARD, ConstData.Instance.requestData[7].reward_id);
                    highlightRewardText.text = string.Format(LocalizationManager.instance.GetLocalizedValue("MSG_DAIMYO_REWARD_FEATURED"), item.getCardNameWithRarity());
                }
                else {
                    highlightRewardText.text = string.Format(LocalizationManager.instance.GetLocalizedValue("MSG_DAIMYO_REWARD_FEATURED"), LocalizationManager.instance.GetLocalizedValue(GameDefine.GetRewardNameLabel((RewardTypeEnum)ConstData.Instance.requestData[7].reward_type, ConstData.Instance.requestData[7].reward_id)));
                }

                switch ((RewardTypeEnum)ConstData.Instance.requestData[7].reward_type) {
                    case RewardTypeEnum.CARD:
                    highlightRewardFace.faceID = ConstData.Instance.cardData[ConstData.Instance.requestData[7].reward_id].nImageId;
                    highlightRewardItem.gameObject.SetActive(false);
                    break;
                    default:
                    highlightRewardItem.gameObject.SetActive(true);
                    highlightRewardItem.sprite = SpriteCorrecter.GetReward(ConstData.Instance.requestData[7].reward_type, ConstData.Instance.requestData[7].reward_id);
                    break;
                }
            }
            else if (speechLine >= 5) {
                TutorialDaimyoReward.SetActive(false);
                showBlockHighlight(BlockHighlight.Highlight.FIRST_REQUEST_LIST, "DaimyoRequestList");
            }
            break;
            case TutorialProgress.FIRST_MANAGE_DECK:
            if (speechLine == 1) {
                showBlockHighlight(BlockHighlight.Highlight.FIRST_MANAGE_DECK, "Tab");
            }
            else if (speechLine >= 2) {
                hideBlockHighlight();
            }
            break;
            case TutorialProgress.FIRST_LOTTERY:
            if (speechLine == 1) {
                StartCoroutine(getLotteryBanner("exp_gacha_head_koban"));
            }
            else if (speechLine == 2) {
                StartCoroutine(getLotteryBanner("exp_gacha_head_nyapo"));
            }
            else if (speechLine >= 3) {
                TutorialLotteryBanner.gameObject.SetActive(false);
                hideBlockHighlight();
            }
            break;
            case TutorialProgress.FIRST_TRAINING_2:
            if (speechLine == 0) {
                showBlockHighlight(BlockHighlight.Highlight.FIRST_TRAINING_TARGET, "SelectCardBase");
            }
            else if (speechLine == 1) {
                showBlockHighlight(BlockHighlight.Highlight.FIRST_TRAINING_MATERIAL, "PleaseSelectMaterialHeaderBase");
            }
            else if (speechLine >= 3) {
                hideBlockHighlight();
            }
            break;
            case TutorialProgress.FIRST_SKILL:
            if (speechLine == 1) {
                showBlockHighlight(BlockHighlight.Highlight.FIRST_SKILL_LEARN, "NewSkillListPos");
            }
            else if (speechLine == 2) {
                showBlockHighlight(BlockHighlight.Highlight.FIRST_SKILL_OWN, "NewSkillListPos");
            }
            else if (speechLine >= 3) {
                hideBlockHighlight();
            }
            break;
            case TutorialProgress.FIRST_VILLAGE_03:
            if (speechLine == 2) {
                TutorialVillageInsitution_1.SetActive(true);
            }
            else if (speechLine == 3) {
                TutorialVillageInsitution_1.SetActive(false);
                TutorialVillageInsitution_3.SetActive(true);
            }
            else if (speechLine == 4) {
                TutorialVillageInsitution_3.SetActive(false);
                TutorialVillageInsitution_5.SetActive(true);
            }
            else if (speechLine == 5) {
                TutorialVillageInsitution_5.SetActive(false);
                TutorialGorin_5.SetActive(true);
            }
            else if (speechLine == 6) {
                TutorialGorin_5.SetActive(false);
            }
            else if (speechLine == 8) {
                TutorialVillageInsitution_1.SetActive(true);
            }
            else if (speechLine == 9) {
                TutorialVillageInsitution_1.SetActive(false);
            }
            else if (speechLine == 10) {
                TutorialVillageInsitution_1.SetActive(false);
                TutorialVillagEdit.SetActive(true);
            }
            else if (speechLine >= 11) {
                TutorialVillageInsitution_1.SetActive(false);
                TutorialVillageInsitution_3.SetActive(false);
                TutorialVillageInsitution_5.SetActive(false);
                TutorialGorin_5.SetActive(false);
                TutorialVillagEdit.SetActive(false);
            }
            break;
            case TutorialProgress.LECTURE_REQUEST_1:
            if (speechLine == 1) {
                showBlockHighlight(BlockHighlight.Highlight.LECTURE_REQUEST_LEFT, "CenterAlign");
			}
			else if (speechLine == 3) {
				TutorialLeaderIcon.SetActive(true);
			}
			else if (speechLine == 4) {
				TutorialLeaderIcon.SetActive(false);
			}
            else if (speechLine >= 6) {
                hideBlockHighlight();
            }
            break;
            case TutorialProgress.LECTURE_REQUEST_3:
            if (speechLine == 1) {
                showBlockHighlight(BlockHighlight.Highlight.FIRST_HOME_FULL);
                TutorialGorin_5.SetActive(true);
            }
            else if (speechLine >= 9) {
                hideBlockHighlight();
                TutorialGorin_5.SetActive(false);
            }
            break;
            case TutorialProgress.LECTURE_REQUEST_4:
            if (speechLine == 1) {
                showBlockHighlight(BlockHighlight.Highlight.FIRST_HOME_FULL);
                TutorialGorin_1.SetActive(true);
                // LECTURE_REQUEST_4 through LECTURE_REQUEST_8 share one overlay and differ only in
                // the sprite taken from spriteProperty, using indexes 0 to 4 in order.
                TutorialGorin_1.GetComponent<UnityEngine.UI.Image>().sprite = SpriteCorrecter.Instance.spriteProperty[0];
            }
            else if (speechLine >= 6) {
                hideBlockHighlight();
                TutorialGorin_1.SetActive(false);
            }
            break;
            case TutorialProgress.LECTURE_REQUEST_5:
            if (speechLine == 1) {
                showBlockHighlight(BlockHighlight.Highlight.FIRST_HOME_FULL);
                TutorialGorin_1.SetActive(true);
                TutorialGorin_1.GetComponent<UnityEngine.UI.Image>().sprite = SpriteCorrecter.Instance.spriteProperty[1];
            }
            else if (speechLine >= 7) {
                hideBlockHighlight();
                TutorialGorin_1.SetActive(false);
            }
            break;
            case TutorialProgress.LECTURE_REQUEST_6:
            if (speechLine == 1) {
                showBlockHighlight(BlockHighlight.Highlight.FIRST_HOME_FULL);
                TutorialGorin_1.SetActive(true);
                TutorialGorin_1.GetComponent<UnityEngine.UI.Image>().sprite = SpriteCorrecter.Instance.spriteProperty[2];
            }
            else if (speechLine >= 7) {
                hideBlockHighlight();
                TutorialGorin_1.SetActive(false);
            }
            break;
            case TutorialProgress.LECTURE_REQUEST_7:
            if (speechLine == 1) {
                showBlockHighlight(BlockHighlight.Highlight.FIRST_HOME_FULL);
                TutorialGorin_1.SetActive(true);
                TutorialGorin_1.GetComponent<UnityEngine.UI.Image>().sprite = SpriteCorrecter.Instance.spriteProperty[3];
            }
            else if (speechLine >= 6) {
                hideBlockHighlight();
                TutorialGorin_1.SetActive(false);
            }
            break;
            case TutorialProgress.LECTURE_REQUEST_8:
            if (speechLine == 1) {
                showBlockHighlight(BlockHighlight.Highlight.FIRST_HOME_FULL);
                TutorialGorin_1.SetActive(true);
                TutorialGorin_1.GetComponent<UnityEngine.UI.Image>().sprite = SpriteCorrecter.Instance.spriteProperty[4];
            }
            else if (speechLine >= 8) {
                hideBlockHighlight();
                TutorialGorin_1.SetActive(false);
            }
            break;
            case TutorialProgress.LECTURE_REQUEST_9:
            if (speechLine == 1) {
                showBlockHighlight(BlockHighlight.Highlight.FIRST_HOME_FULL);
                TutorialOugi_1.SetActive(true);
            }
            else if (speechLine == 2) {
                TutorialOugi_1.SetActive(false);
                TutorialOugiCharge.SetActive(true);
            }
            else if (speechLine == 5) {
                TutorialOugiCharge.SetActive(false);
                TutorialOugi_5.SetActive(true);
            }
            else if (speechLine >= 7) {
                hideBlockHighlight();
                TutorialOugi_1.SetActive(false);
                TutorialOugi_5.SetActive(false);
            }
            break;
            case TutorialProgress.LECTURE_REQUEST_10:
            if (speechLine == 4) {
                showBlockHighlight(BlockHighlight.Highlight.FIRST_HOME_FULL);
                TutorialFormation.SetActive(true);
                TutorialFormation.GetComponent<UnityEngine.UI.Image>().sprite = SpriteCorrecter.Instance.spriteFormationCard[6];
            }
            else if (speechLine == 6) {
                TutorialFormation.GetComponent<UnityEngine.UI.Image>().sprite = SpriteCorrecter.Instance.spriteFormationCard[7];
            }
            else if (speechLine >= 8) {
                hideBlockHighlight();
                TutorialFormation.SetActive(false);
            }
            break;
        }
    }

    /// <summary>
    /// Shows the GUI highlight, turns the blur off and makes the dialog's "block" image fully
    /// transparent, so the highlighted control is visible rather than dimmed.
    /// </summary>
    public void showGUIBlockHighlight(BlockHighlight.Highlight highlight, string parentObjectName="") {
        GUIBlockHighlightObject.SetActive(true);
        GUIBlockHighlightObject.GetComponent<BlockHighlight>().showBlockHighlight(highlight, parentObjectName);
        isBlurBG = false;

        if (currentTalkDialog != null && currentTalkDialog.FindFromNameInChild("block") != null) {
            currentTalkDialog.FindFromNameInChild("block").GetComponent<UnityEngine.UI.Image>().color = currentTalkDialog.FindFromNameInChild("block").GetComponent<UnityEngine.UI.Image>().color.SetAlpha(0f);
        }
    }

	/// <summary>
	/// Same as showGUIBlockHighlight but drives BlockHighlightObject; both stay hidden until
	/// hideBlockHighlight turns them off.
	/// </summary>
	public void showBlockHighlight(BlockHighlight.Highlight highlight, string parentObjectName="") {
        BlockHighlightObject.SetActive(true);
        BlockHighlightObject.GetComponent<BlockHighlight>().showBlockHighlight(highlight, parentObjectName);
        isBlurBG = false;

        if (currentTalkDialog != null && currentTalkDialog.FindFromNameInChild("block") != null) {
            currentTalkDialog.FindFromNameInChild("block").GetComponent<UnityEngine.UI.Image>().color = currentTalkDialog.FindFromNameInChild("block").GetComponent<UnityEngine.UI.Image>().color.SetAlpha(0f);
        }
    }

    /// <summary>
    /// Shows the arrow and turns the blur off; unlike the highlights it does not touch the dialog's
    /// block image, and hideBlockHighlight leaves it visible.
    /// </summary>
    public void showArrow(TutorialArrow.Highlight highlight, string parentName = "") {
        Arrow.SetActive(true);
        Arrow.GetComponent<TutorialArrow>().showArrow(highlight, parentName);
        isBlurBG = false;
    }

    /// <summary>
    /// Hides both highlight objects and brings the dialog's block back, active and at 0.7 alpha, to
    /// dim the screen again.
    /// </summary>
    public void hideBlockHighlight() {
        GUIBlockHighlightObject.SetActive(false);
        BlockHighlightObject.SetActive(false);

        if (currentTalkDialog != null && currentTalkDialog.FindFromNameInChild("block") != null) {
            currentTalkDialog.FindFromNameInChild("block").SetActive(true);
            currentTalkDialog.FindFromNameInChild("block").GetComponent<UnityEngine.UI.Image>().color = currentTalkDialog.FindFromNameInChild("block").GetComponent<UnityEngine.UI.Image>().color.SetAlpha(0.7f);
        }
    }

    public void hideArrow()
    {
        Arrow.SetActive(false);
    }

    /// <summary>
    /// Requests the first battle result with arguments 1 and 0, fills the result and replay statics
    /// from the reply, then opens the battle replay scene. A failed request shows the error and
    /// returns to title instead.
    /// </summary>
    public IEnumerator startTutorialBattle() {
		var yesno = new KTUIYesNo.Blocked();

		// 通信でデータを取得
		AsyncProcess asyncProcess = new AsyncProcess(new AsyncProcess_Network<NetworkSendData_GetDaimyoBattleResultData, NetworkRecieveData_GetDaimyoBattleResultData>(new NetworkSendData_GetDaimyoBattleResultData(1, 0)));
		// フェード指定
		asyncProcess.m_isFade = true;
		// プログレス指定
		asyncProcess.m_isShowProgress = true;
		// 通信待ち
		yield return asyncProcess.WaitEnd();
		// エラー表示
		if (asyncProcess.isSuccess == true) {
            // 現在の自プレイヤーステータスは通信によって変化するのでここで書き留めておく
            // 左上で表示している現在のプレイヤーレベルが、大名戦を終えて上がっていたらおかしいので
            CationDaimyoResultController.bPlayerLevel = (byte)GameData.Instance.playerData.nLevel;
            // These casts to byte keep only the low 8 bits, so a value of 300 would be stored as
            // 44.
            CationDaimyoResultController.bPlayerExp = (byte)GameData.Instance.playerData.nExp;
            CationDaimyoResultController.bPlayerFood = (byte)GameData.Instance.playerData.nMaxFood;
            // The tutorial battle always records deck 1, matching the first argument of the
            // request.
            CationDaimyoResultController.deckId = 1;

			var value = asyncProcess.GetResult(0) as AsyncProcess_ResultData_Network<NetworkRecieveData_GetDaimyoBattleResultData>;

			// プレイヤーデータ受信
			GameData.Instance.RecieveData(value.recieveData.gd);

            CationBattleReplayFactory.latestHeader = new CationBattleReplayFactory.Header();
            CationBattleReplayFactory.latestHeader.reportID = value.recieveData.rep.id;
            CationBattleReplayFactory.latestHeader.reportData.RecieveData(value.recieveData.rep);
            // Slashes in the report date are turned into dashes, so a/b/c becomes a-b-c.
            CationBattleReplayFactory.latestHeader.dateString = value.recieveData.rep.dt.Replace('/', '-');
            // The drop list is handed both to the replay factory and to the result controller.
            CationBattleReplayFactory.dl = value.recieveData.dl;

            CationDaimyoResultController.dropListData = value.recieveData.dl;
            CationDaimyoResultController.isClear = value.recieveData.cl;
			CationDaimyoResultController.affectionRewardId = value.recieveData.aid;

			// Changes scene only after every static above is filled, since the replay scene reads
			// them.
			cationGameController.ChangeScene(CationGameController.GameScene.BattleReplay);
        }
		else
		{
			CationGameController.Instance.SceneReply_Error_GotoTitle(asyncProcess.m_nErrorCode);
		}
    }

	/// <summary>
	/// Tells the server the given first view has been seen. On success the returned game data
	/// replaces the local copy; on failure the player is sent back to title.
	/// </summary>
	public IEnumerator clearFirstView(TutorialFirstView firstView) {
		AsyncProcess asyncProcess = new AsyncProcess(new AsyncProcess_Network<NetworkSendData_ViewSceneClear, NetworkReceiveData_ViewSceneClear>(new NetworkSendData_ViewSceneClear(firstView)));
		yield return asyncProcess.WaitEnd();
		if (asyncProcess.isSuccess == true) {
			var value = asyncProcess.GetResult(0) as AsyncProcess_ResultData_Network<NetworkReceiveData_ViewSceneClear>;
			GameData.Instance.RecieveData(value.recieveData.gd);
		}
		else {
			CationGameController.Instance.SceneReply_Error_GotoTitle(asyncProcess.m_nErrorCode);
		}
	}

	/// <summary>
	/// Waits for the asynchronous banner read and shows the image only if a sprite was loaded. If
	/// the reader is null or no sprite arrives, the banner stays as it was.
	/// </summary>
	IEnumerator getLotteryBanner (string bannerName) {
		ResourceManager<Texture2D, Sprite>.ResourceReadAsync reader = BannerLotteryReader.Instance.Get(bannerName);
		if (reader != null) {
			while (!reader.isFinish) {
				yield return null;
			}
			if (reader.resource != null) {
				TutorialLotteryBanner.gameObject.SetActive(true);
				TutorialLotteryBanner.sprite = reader.resource;
			}
		}
	}

	/// <summary>
	/// Runs the employment first view through the shared flow, then shows the receive confirmation
	/// and plays its sound effect once the dialog and the view clear have finished.
	/// </summary>
	IEnumerator showFirstViewEmployment() {
		yield return StartCoroutine(showFirstView(TutorialProgress.FIRST_EMPLOY));
		TutorialGorinReceiveConfirm.SetActive(true);
		SoundManager.Instance.PlaySE(SE_ID.G_062);
	}
}
