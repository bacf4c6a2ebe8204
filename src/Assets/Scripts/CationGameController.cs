/*
 * Runs the game's scene flow from one lasting object: it starts up, moves between scenes with
 * fades, shows the shared menus, and reads and writes local files. Scene requests go to
 * ChangeScene, which starts ChangeSceneCoroutine. That coroutine asks the scene hooks for leave,
 * fades out, loads the scene and fades back in. Requests that come in during a change are dropped
 * or held in the one pendingScene slot. The SceneReply_ methods are thin entry points that set
 * static data for the next scene before they call ChangeScene. Awake must run before anything
 * reads Instance.
 */
using System.Collections;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

// ゲーム全体の進行管理 (CationMainScene常駐)
//  シーン遷移 / フェード / 共通メニュー / ローカルデータ
public class CationGameController : MonoBehaviour
{
	// シーン (PlayerPrefs "ps" に数値で保存されるため番号固定)
	public enum GameScene
	{
		/// <summary>
		/// None and NONE share the value 0, so they compare equal, and ChangeScene turns this value
		/// into CationHome.
		/// </summary>
		None = 0,
		NONE = 0,
		Title = 1,
		GameDataLoad = 2,
		CationHome = 3,
		CardMenu = 4,
		ManageDeck = 5,
		ManageCard = 6,
		DeleteCard = 7,
		BattleReplay = 8,
		ShrineBattle = 9,			// BattleResult (ViewReplay) の "ps"
		EventMain = 10,
		EventQuest = 11,
		EventDiff = 12,
		EventPrep = 13,
		DaimyoMain = 14,
		DaimyoPrep = 15,
		DaimyoResult = 16,
		TrainingMain = 17,
		TrainingSelectTargetCard = 18,
		TrainingSelectMaterialCard = 19,
		TrainingResult = 20,
		LevelUp = 21,
		SkillUpMain = 22,
		SkillTransferMain = 23,
		Lottery = 24,
		LotteryResult = 25,
		ShrineFriendSelect = 26,
		CationBattleResult = 27,
		Story = 28,
		Village = 29,
		Menu = 30,
		Employment = 31,
		ShopMain = 32,
		ItemMain = 33,
		Present = 34,
		Profile = 35,
		Friend = 36,
		CationRanking = 37,
		CationTask = 38,
		CationReward = 39,
		Collection = 40,
		WrestleMain = 41,
		WrestleRegist = 42,
		WarMain = 43,
		WarResult = 44,
		SCN_CARD = 45,
		WarPrep = 46,
		// 開発用 (__DebugSceneExecuter から起動)
		DebugMain = 47,
		DebugView = 48,
		DebugZenvelio = 49,
		DebugSoundMain = 50,
		FontViewer = 51,
		CardCharaSpineViewer = 52,
		AssetLoader = 53,
		BattleDebug = 54,
		DebugFunctions = 55,
		ReportMain = 56,			// 対戦譜 (メニューは未実装: __DebugSceneExecuter から起動)
	}

	// ログイン結果の特殊エラーコード
	public enum UserBatchStatus
	{
		Ok = 0,
		Batch = 9001,	// サーバーバッチ処理中
		Ng = 9002,		// プレイヤーID不一致
	}

	// アセットバンドルの取得方法
	public enum AssetDebugMode
	{
		Disable,
		Enable,			// 確認してからダウンロード
		BackDownload,	// バックグラウンドでダウンロード
	}

	// 遷移先シーンへ渡す情報
	public class LoadingInfo
	{
		// GameDataLoad用
		public class InitGameData : LoadingInfo
		{
			/// <summary>
			/// The parameterless form goes to CationHome as a login; ChangeScene uses that form,
			/// with the login flag set to !isLogin, when GameDataLoad is asked for without this
			/// info.
			/// </summary>
			public GameScene m_cNextScene = GameScene.CationHome;
			public bool m_isLogin = true;

			public InitGameData() { }
			public InitGameData(GameScene nextScene, bool isLogin)
			{
				m_cNextScene = nextScene;
				m_isLogin = isLogin;
			}
		}
	}

	/// <summary>
	/// Set in Awake by the first instance. OnDestroy clears it only if it still points at that
	/// instance, so a destroyed duplicate can't clear it.
	/// </summary>
	public static CationGameController Instance { get; private set; }

	// 起動フラグ
	public static bool isLoadResourceManager = false;
	/// <summary>
	/// StartGame waits each frame until isReadyLoadResourceManager and isEnableStartGame are both
	/// true, so other code can hold the start by setting either one false.
	/// </summary>
	public static bool isReadyLoadResourceManager = true;
	public static bool isEnableStartGame = true;
	public static bool isDebugMode = false;
	public static bool debugExecScene = false;
	public static GameScene debugStartScene = GameScene.Title;

	private const float fFadeTime = 0.3f;

	public KTUIFadeOut fadeOut;
	public GameObject commonMenu;
	public GameObject commonMenu_TopBar;

	/// <summary>
	/// scene is the loaded scene and sceneWithNext the target of the running change. After a
	/// finished or refused change the two are equal again.
	/// </summary>
	public GameScene scene { get; private set; }
	public GameScene sceneWithNext { get; private set; }
	public bool isChangingScene { get; private set; }

	[HideInInspector] public LoadingInfo loadingInfo;
	[HideInInspector] public bool isLogin = false;
	[HideInInspector] public bool isEnableReadResource = false;
	public AssetDebugMode assetDebugMode = AssetDebugMode.Disable;

	// デバッグ
	public bool debugMode = false;
	public float debugWriteDataTime = 0.0f;
	public float debugWriteFailerRate = 0.0f;

	private BackDownloader backDownloader;
	private RenderTexture defaultTargetTexture;
	private bool isBackButtonProcessing = false;
	private bool isErrorProcessing = false;
	/// <summary>
	/// One slot: a later request made during the same change overwrites an earlier one.
	/// </summary>
	private GameScene? pendingScene = null;	// 遷移中に来た次の要求
	private bool pendingReload = false;

	//---------------------------------------------------------------------------
	void Awake()
	{
		// A second copy, for example when CationMainScene loads again, destroys itself so the
		// first copy keeps running.
		if (Instance != null && Instance != this)
		{
			Destroy(gameObject);
			return;
		}
		Instance = this;
		DontDestroyOnLoad(gameObject);

		scene = GameScene.None;
		sceneWithNext = GameScene.None;

		NetConf.Instance.Init();
		CachedData.InitInstance();
		ClientSettingData.CreateInstance();

		// 計測 (F.O.X) : 起動時にインストール計測
		Galtavex.Fox.activate(new Galtavex.FoxConfig { androidAppId = FOX_APP_ID, androidAppKey = "FOX_APP_KEY", androidAppSalt = "FOX_APP_SALT" });
		Galtavex.Fox.trackInstall();
	}

	private const int FOX_APP_ID = 1;	// F.O.X のアプリID・キー・ソルトはリリース時の値に置き換える

	void Start()
	{
		// CationMainScene の常駐物 (UI, サウンド, カメラ, フェード) はシーンを切り替えても残す
		foreach (GameObject root in SceneManager.GetActiveScene().GetRootGameObjects())
		{
			// Each root object of the starting scene is kept across loads, not only this object.
			DontDestroyOnLoad(root);
		}
		StartCoroutine(StartGame());
	}

	private IEnumerator StartGame()
	{
		if (commonMenu != null) commonMenu.SetActive(false);
		if (commonMenu_TopBar != null) commonMenu_TopBar.SetActive(false);

		// ロゴを経由しない起動ではリソースマネージャーをここでロードする
		if (!isLoadResourceManager)
		{
			isLoadResourceManager = true;
			// Waits for the additive load to finish before the start flags are checked.
			yield return SceneManager.LoadSceneAsync("MainSceneResources", LoadSceneMode.Additive);
		}

		while (!isReadyLoadResourceManager || !isEnableStartGame)
		{
			yield return null;
		}

		// ログインしてゲームデータ (開発用シーンもマスターデータを使う) を読んでから
		if (debugExecScene)
		{
			// Debug starts also pass through GameDataLoad, which goes on to debugStartScene once
			// the data has loaded.
			loadingInfo = new LoadingInfo.InitGameData(debugStartScene, true);
			ChangeScene(GameScene.GameDataLoad);
			yield break;
		}
		ChangeScene(GameScene.Title);
	}

	void OnDestroy()
	{
		if (Instance == this) Instance = null;
	}

	void Update()
	{
		// Escape is what Unity reports for the Android back key. A press during a scene change or
		// while a back press is still running is ignored.
		if (Input.GetKeyDown(KeyCode.Escape) && !isChangingScene && !isBackButtonProcessing)
		{
			ExMonoBehaviour hook = FindBackButtonHook();
			if (hook != null) StartCoroutine(PushBackButton(hook));
		}
	}

	// バックボタン : ボタン側で処理されないフックの最後のものに通知
	private ExMonoBehaviour FindBackButtonHook()
	{
		// While any button is in ZENNEDEXButton.backCancelCloseList, the buttons handle the key
		// and no hook is told.
		if (ZENNEDEXButton.backCancelCloseList.Count > 0) return null;	// ボタン側で処理される

		ExMonoBehaviourList list = ExMonoBehaviour.GetBackButtonHookList();
		// Searches from the end of the list, so the last enabled and active hook that is not a
		// button gets the press.
		for (int i = list.Length - 1; i >= 0; i--)
		{
			ExMonoBehaviour hook = list[i];
			if (hook == null || hook is ZENNEDEXButton) continue;
			if (hook.enabled && hook.gameObject.activeInHierarchy && list.IsEnabled(i) && !hook.IsDisableKey()) return hook;
		}
		return null;
	}

	private IEnumerator PushBackButton(ExMonoBehaviour hook)
	{
		// The flag stays set until the hook's coroutine ends, and Update checks it, so holding or
		// repeating the key can't start a second handler.
		isBackButtonProcessing = true;
		yield return StartCoroutine(hook.OnPushBackButton());
		isBackButtonProcessing = false;
	}

	//---------------------------------------------------------------------------
	// シーン遷移
	public bool IsSceneNow(GameScene _scene)
	{
		return scene == _scene;
	}

	public void ChangeScene(GameScene next)
	{
		ChangeScene(next, false);
	}

	// isReload : 同じシーンでも読み直す
	public void ChangeScene(GameScene next, bool isReload)
	{
		if (next == GameScene.None) next = GameScene.CationHome;	// 戻り先が無い
		if (isChangingScene)
		{
			// During a change, sceneWithNext differs from scene until the load finishes. A request
			// made while the old scene is leaving is dropped unless it is Title. After the load,
			// for example from the new scene's Start, the two are equal and the request is held in
			// pendingScene. It is held only if it targets another scene or asks for a reload.
			if (scene != sceneWithNext && next != GameScene.Title) return;	// 離れるシーンからの二度目の要求: 最初のものが通る (タイトルは別)
			if (next != sceneWithNext || isReload)
			{
				pendingScene = next;
				pendingReload = isReload;
			}
			return;
		}
		// Asking for the current scene does nothing unless it is a reload.
		if (next == scene && !isReload) return;

		if (next == GameScene.GameDataLoad && !(loadingInfo is LoadingInfo.InitGameData))
		{
			loadingInfo = new LoadingInfo.InitGameData(GameScene.CationHome, !isLogin);
		}
		StartCoroutine(ChangeSceneCoroutine(next));
	}

	private IEnumerator ChangeSceneCoroutine(GameScene next)
	{
		isChangingScene = true;
		sceneWithNext = next;

		// フックに問い合わせ (NGで中断)
		ExMonoBehaviour.ChangeSceneResult[] result = new ExMonoBehaviour.ChangeSceneResult[1];
		yield return StartCoroutine(CallChangeSceneHooks(result));
		if (result[0] is ExMonoBehaviour.ChangeSceneResult_NG)
		{
			// If a hook refuses, the change is rolled back before any fade-out or load, and any
			// held request is thrown away.
			sceneWithNext = scene;
			isChangingScene = false;
			pendingScene = null;
			FadeIn(fFadeTime);
			yield break;
		}

		if (MouseManager_InputPlane.Instance != null)
		{
			// Input stays off under the SwitchScene reason until it is turned back on after the
			// new scene's first frame.
			MouseManager_InputPlane.Instance.DisableKey(MouseManager_InputPlane.KeyDisableReason.SwitchScene);
		}

		FadeOut(fFadeTime);
		yield return WaitFadeOut();

		if (commonMenu != null) commonMenu.SetActive(false);
		if (commonMenu_TopBar != null) commonMenu_TopBar.SetActive(false);

		// prevScene is left as it is for reloads and for the first scene after startup.
		if (scene != next && scene != GameScene.None && GameWorkData.Instance != null)
		{
			GameWorkData.Instance.prevScene = scene;
		}

		ResourceManagerList.ClearUseFlag();

		// Village has no scene file of its own; GetSceneName loads CationHome for it.
		AsyncOperation op = SceneManager.LoadSceneAsync(GetSceneName(next));
		while (op != null && !op.isDone)
		{
			yield return null;
		}
		scene = next;
		// GameDataLoad keeps its InitGameData. Info is also kept while a request is held, so the
		// next scene can still read it.
		if (next != GameScene.GameDataLoad && !pendingScene.HasValue) loadingInfo = null;

		ResourceManagerList.ReleaseRequest();

		// 新しいシーンのStartを待つ
		yield return null;

		if (MouseManager_InputPlane.Instance != null)
		{
			MouseManager_InputPlane.Instance.EnableKey(MouseManager_InputPlane.KeyDisableReason.SwitchScene);
		}

		isChangingScene = false;
		// A held request is started with no fade-in, so the screen stays dark until that next
		// change has finished.
		if (pendingScene.HasValue)
		{
			GameScene pending = pendingScene.Value;
			pendingScene = null;
			ChangeScene(pending, pendingReload);
			yield break;
		}
		FadeIn(fFadeTime);
	}

	private IEnumerator CallChangeSceneHooks(ExMonoBehaviour.ChangeSceneResult[] final)
	{
		final[0] = ExMonoBehaviour.ChangeSceneResult.OK;

		ExMonoBehaviourList list = ExMonoBehaviour.GetChangeSceneHookList();
		// The hooks are copied first, so hooks that are added or removed while a hook runs don't
		// change this pass.
		ExMonoBehaviour[] hooks = new ExMonoBehaviour[list.Length];
		for (int i = 0; i < hooks.Length; i++) hooks[i] = list[i];

		foreach (ExMonoBehaviour hook in hooks)
		{
			if (hook == null) continue;

			ExMonoBehaviour.ChangeSceneResult result = hook.OnChangeScene();
			// A hook may answer Wait, which asks again next frame. It may answer WaitCoroutine,
			// which waits for its coroutine and then uses its result, or OK if that is null.
			// CallScriptFunc calls the named script and takes its answer. Any other answer ends
			// the loop.
			while (true)
			{
				if (result is ExMonoBehaviour.ChangeSceneResult_Wait)
				{
					yield return null;
					// A hook destroyed while waiting counts as OK.
					result = hook != null ? hook.OnChangeScene() : ExMonoBehaviour.ChangeSceneResult.OK;
				}
				else if (result is ExMonoBehaviour.ChangeSceneResult_WaitCoroutine)
				{
					var wait = (ExMonoBehaviour.ChangeSceneResult_WaitCoroutine)result;
					yield return wait.coroutine;
					result = wait.result != null ? wait.result : ExMonoBehaviour.ChangeSceneResult.OK;
				}
				else if (result is ExMonoBehaviour.ChangeSceneResult_CallScriptFunc)
				{
					var call = (ExMonoBehaviour.ChangeSceneResult_CallScriptFunc)result;
					result = call.script != null ? call.script.OnChangeScene_CallFunc(call.param) : ExMonoBehaviour.ChangeSceneResult.OK;
				}
				else
				{
					break;
				}
			}

			// The first NG wins, and the hooks after it are not asked.
			if (result is ExMonoBehaviour.ChangeSceneResult_NG)
			{
				final[0] = result;
				yield break;
			}
		}
	}

	// シーンファイル名 (村はホームの中に読み込まれる)
	public static string GetSceneName(GameScene _scene)
	{
		if (_scene == GameScene.Village) return GameScene.CationHome.ToString();
		return _scene.ToString();
	}

	// 戦闘リプレイを重ねて読み込み、再生が終わるまで待つ
	public IEnumerator SceneLoad_BattleReplay(string fromScene)
	{
		// The loop below runs until CationBattleReplayController.replayingBattle is false. The
		// scene that came before stays loaded underneath the replay.
		CationBattleReplayController.replayingBattle = true;
		SceneManager.LoadScene("BattleReplay", LoadSceneMode.Additive);
		// LoadScene finishes on the next frame, so the scene can only be made active after one
		// yield.
		yield return null;
		SceneManager.SetActiveScene(SceneManager.GetSceneByName("BattleReplay"));

		while (CationBattleReplayController.replayingBattle)
		{
			yield return null;
		}

		SceneManager.UnloadSceneAsync("BattleReplay");
		// With an empty fromScene the active scene is not set back here.
		if (!string.IsNullOrEmpty(fromScene))
		{
			SceneManager.SetActiveScene(SceneManager.GetSceneByName(fromScene));
		}
	}

	//---------------------------------------------------------------------------
	// 遷移要求
	public void SceneReply_Title_GoNext()
	{
		loadingInfo = new LoadingInfo.InitGameData(GameScene.CationHome, true);
		ChangeScene(GameScene.GameDataLoad);
	}

	public void SceneReply_GotoTitle()
	{
		// Going to the title stops any background download and logs out. If the title is already
		// showing, it is reloaded.
		if (backDownloader != null)
		{
			backDownloader.Cancel();
			backDownloader = null;
		}
		isLogin = false;
		ChangeScene(GameScene.Title, scene == GameScene.Title);
	}

	public void SceneReply_Error_GotoTitle(E_ERROR errorCode, bool isDispMessage = false)
	{
		SceneReply_Error_GotoTitle((int)errorCode, isDispMessage);
	}

	// エラー : 必要ならエラーコードを表示してからタイトルへ
	public void SceneReply_Error_GotoTitle(int nErrorCode, bool isDispMessage = false)
	{
		Debug.LogError("SceneReply_Error_GotoTitle : " + nErrorCode);
		// Only one error return runs at a time: a second error is ignored while the message is
		// open or while the move to Title is under way.
		if (isErrorProcessing || (isChangingScene && sceneWithNext == GameScene.Title)) return;

		if (isDispMessage)
		{
			StartCoroutine(ErrorMessageAndGotoTitle(nErrorCode));
		}
		else
		{
			SceneReply_GotoTitle();
		}
	}

	private IEnumerator ErrorMessageAndGotoTitle(int nErrorCode)
	{
		string message = "エラーが発生しました。タイトルに戻ります。".Localize() + "\n(" + nErrorCode + ")";
		// The message is blocking, and the move to Title starts only once the player has closed
		// it.
		isErrorProcessing = true;
		var dialog = new KTUIYesNo.Blocked();
		yield return StartCoroutine(dialog.Message(message));
		isErrorProcessing = false;
		SceneReply_GotoTitle();
	}

	public void SceneReply_CationHome()
	{
		// CationHome and Village share one scene file, and VILLAGE_FIRST tells that scene which of
		// the two to show first.
		CationHomeMain.VILLAGE_FIRST = false;
		ChangeScene(GameScene.CationHome);
	}

	public void SceneReply_Village()
	{
		// An empty uid means the player's own village.
		Village.OTHER_PLAYER_UID = string.Empty;
		CationHomeMain.VILLAGE_FIRST = true;
		ChangeScene(GameScene.Village);
	}

	public void SceneReply_VillageOthers(string uid, string name, int level)
	{
		Village.OTHER_PLAYER_UID = uid;
		Village.OTHER_PLAYER_NAME = name;
		Village.OTHER_PLAYER_LEVEL = level;
		CationHomeMain.VILLAGE_FIRST = true;
		// A reload, so going from one village to another player's village still loads the scene
		// again.
		ChangeScene(GameScene.Village, true);
	}

	public void SceneReply_GoMenu()
	{
		// Opening Menu from Menu keeps the earlier backScene, so the return target isn't lost.
		if (scene != GameScene.Menu) MainMenu.backScene = scene;
		ChangeScene(GameScene.Menu);
	}

	public void SceneReply_Lottery(int gachaId)
	{
		Lottery.START_SCREEN = gachaId;
		ChangeScene(GameScene.Lottery);
	}

	public void SceneReply_GoTask() { ChangeScene(GameScene.CationTask); }
	public void SceneReply_GoShrineBattle() { ChangeScene(GameScene.ShrineBattle); }
	public void SceneReply_BattleReplay() { ChangeScene(GameScene.BattleReplay); }
	public void SceneReply_CationBattleResult() { ChangeScene(GameScene.CationBattleResult); }
	public void SceneReply_CationReward() { ChangeScene(GameScene.CationReward); }
	public void SceneReply_Collection() { ChangeScene(GameScene.Collection); }
	public void SceneReply_CationRanking() { ChangeScene(GameScene.CationRanking); }
	public void SceneReply_Present() { ChangeScene(GameScene.Present); }
	public void SceneReply_Profile() { ChangeScene(GameScene.Profile); }
	public void SceneReply_ShopMain() { ChangeScene(GameScene.ShopMain); }
	public void SceneReply_Employment() { ChangeScene(GameScene.Employment); }
	public void SceneReply_LotteryResult() { ChangeScene(GameScene.LotteryResult, true); }	// "again" and the tutorial redraw reload the result
	public void SceneReply_CardMenu() { ChangeScene(GameScene.CardMenu); }
	public void SceneReply_ManageDeck() { ChangeScene(GameScene.ManageDeck); }
	public void SceneReply_ManageCard() { ChangeScene(GameScene.ManageCard); }
	public void SceneReply_DeleteCard() { ChangeScene(GameScene.DeleteCard); }
	public void SceneReply_LevelUp() { ChangeScene(GameScene.LevelUp); }
	public void SceneReply_TrainingMain() { ChangeScene(GameScene.TrainingMain); }
	public void SceneReply_TrainingSelectTargetCard() { ChangeScene(GameScene.TrainingSelectTargetCard); }
	public void SceneReply_TrainingSelectMaterialCard() { ChangeScene(GameScene.TrainingSelectMaterialCard); }
	public void SceneReply_SkillUpMain() { ChangeScene(GameScene.SkillUpMain); }
	public void SceneReply_SkillTransferMain() { ChangeScene(GameScene.SkillTransferMain); }
	public void SceneReply_EventMain() { ChangeScene(GameScene.EventMain); }
	public void SceneReply_EventQuest() { ChangeScene(GameScene.EventQuest); }
	public void SceneReply_EventDiff() { ChangeScene(GameScene.EventDiff); }
	public void SceneReply_EventPrep() { ChangeScene(GameScene.EventPrep); }
	public void SceneReply_ShrineFriendSelect() { ChangeScene(GameScene.ShrineFriendSelect); }
	public void SceneReply_DaimyoMain() { ChangeScene(GameScene.DaimyoMain); }
	public void SceneReply_DaimyoPrep() { ChangeScene(GameScene.DaimyoPrep); }
	public void SceneReply_DaimyoResult() { ChangeScene(GameScene.DaimyoResult); }
	public void SceneReply_WarMain() { ChangeScene(GameScene.WarMain); }
	public void SceneReply_WarPrep() { ChangeScene(GameScene.WarPrep); }
	public void SceneReply_WarResult() { ChangeScene(GameScene.WarResult); }
	public void SceneReply_WrestleMain() { ChangeScene(GameScene.WrestleMain); }
	public void SceneReply_WrestleRegist() { ChangeScene(GameScene.WrestleRegist); }

	//---------------------------------------------------------------------------
	// フェード
	public void FadeIn(float fTime)
	{
		if (fadeOut != null) fadeOut.FadeIn(fTime);
	}

	public void FadeOut(float fTime, KTUIFadeOut.Type type = KTUIFadeOut.Type.Default)
	{
		if (fadeOut != null) fadeOut.FadeOut(fTime, type);
	}

	public IEnumerator WaitFadeIn()
	{
		while (fadeOut != null && !fadeOut.isFinish) yield return null;
	}

	public IEnumerator WaitFadeOut()
	{
		while (fadeOut != null && !fadeOut.isFinish) yield return null;
	}

	//---------------------------------------------------------------------------
	// 共通メニュー (シーン側の CommonMenu_Disp / CommonTopBar_Disp から呼ばれる)
	public void ShowCommonMenu()
	{
		if (commonMenu != null) commonMenu.SetActive(true);
	}

	public void ShowCommonTopBar(bool showCoupon, bool showProperty, bool showNyapo, bool showZeni, bool showKoban, bool showKobanPaid, bool showFood, bool showFoodRecover, bool showStew, bool showStewRecover, bool showRiceball, bool showRiceballRecover)
	{
		// The twelve flags are passed on to LeftBar.init, which chooses what the bar shows.
		if (commonMenu_TopBar == null) return;
		commonMenu_TopBar.SetActive(true);
		LeftBar leftBar = commonMenu_TopBar.GetComponent<LeftBar>();
		if (leftBar != null)
		{
			leftBar.init(showCoupon, showProperty, showNyapo, showZeni, showKoban, showKobanPaid, showFood, showFoodRecover, showStew, showStewRecover, showRiceball, showRiceballRecover);
		}
	}

	//---------------------------------------------------------------------------
	// 描画先
	public RenderTexture CreateRenderTexture(int nDiv)
	{
		// nDiv is at least 1 and each side at least 1 pixel; for example 1920x1080 with nDiv 2
		// gives 960x540, with a 24-bit depth buffer.
		if (nDiv < 1) nDiv = 1;
		return new RenderTexture(Mathf.Max(1, Screen.width / nDiv), Mathf.Max(1, Screen.height / nDiv), 24);
	}

	// ポストエフェクト使用時の画面全体の描画先 (未使用ならnull : 画面へ直接)
	public RenderTexture GetDefaultTargetTexture()
	{
		// The full-screen texture is made once, on first use, at the screen size of that moment.
		if (!LocalSettingData.Instance.isUsePostEffect) return null;
		if (defaultTargetTexture == null) defaultTargetTexture = CreateRenderTexture(1);
		return defaultTargetTexture;
	}

	//---------------------------------------------------------------------------
	// ローカルデータ (persistentDataPath/lcrep/<key>.dat : キャッシュ削除の対象外)
	private static string GetLocalDataPath(string key)
	{
		// For example the key "abc" gives persistentDataPath/lcrep/abc.dat.
		return Path.Combine(Application.persistentDataPath, "lcrep", key + ".dat");
	}

	public byte[] ReadLocalData(string key)
	{
		string path = GetLocalDataPath(key);
		try
		{
			// A missing file and a read error both return null, and callers can't tell the two
			// apart.
			return File.Exists(path) ? File.ReadAllBytes(path) : null;
		}
		catch (System.Exception e)
		{
			Debug.LogError("ReadLocalData " + key + " : " + e.Message);
			return null;
		}
	}

	public bool WriteLocalData(string key, byte[] data)
	{
		// Null data writes nothing and reports failure.
		if (data == null) return false;
		string path = GetLocalDataPath(key);
		try
		{
			Directory.CreateDirectory(Path.GetDirectoryName(path));
			// The data goes to a .tmp file first and is then copied over the target. A failed
			// write leaves the old file in place, and the error is logged and reported as false.
			File.WriteAllBytes(path + ".tmp", data);
			File.Copy(path + ".tmp", path, true);
			File.Delete(path + ".tmp");
			return true;
		}
		catch (System.Exception e)
		{
			Debug.LogError("WriteLocalData " + key + " : " + e.Message);
			return false;
		}
	}

	//---------------------------------------------------------------------------
	// 兵糧回復のローカル通知 : バックグラウンドに入るとき満タンになる時刻に予約し、戻ったら取り消す
	void OnApplicationPause(bool isPause)
	{
		if (!isLogin || GameData.Instance == null) return;
		// Any old notice is always cleared first, so coming back from the background cancels the
		// one set when the app left.
		LocalNotification.ClearNotification(LocalNotification.eNotificationType.RiceRecover);

		SelfData self = GameData.Instance.playerData;
		if (!isPause || !ClientSettingData.Instance.isRiceNotify || self.nFood >= self.nMaxFood || self.nAutoRecoverFood <= 0) return;

		const int nRecoverCount = 360;	// SyncFoodRecover と同じ周期
		// Counts the recovery cycles needed, rounded up. For example, with max 100, food 73 and 10
		// per cycle: (27 + 9) / 10 = 3 cycles.
		int nTimes = (self.nMaxFood - self.nFood + self.nAutoRecoverFood - 1) / self.nAutoRecoverFood;
		// Seconds already spent in the current 360-second cycle. With 3 cycles and 100 seconds
		// spent, the notice is set 3 * 360 - 100 = 980 seconds from now.
		int nPassed = (self.nFoodRecoverStarted + (int)Time.time - GameWorkData.Instance.nClientCountStarted) % nRecoverCount;
		string title = LocalizationManager.GetValue("MSG_GENERAL_RICE_RECOVER");
		LocalNotification.SendNotification(LocalNotification.eNotificationType.RiceRecover,
			System.DateTime.Now.AddSeconds(nTimes * nRecoverCount - nPassed), title, title);
	}

	//---------------------------------------------------------------------------
	// リソース
	public void StartBackDownload(byte[] filenames)
	{
		// Only one background download runs, and a new list cancels the one before it.
		if (backDownloader != null) backDownloader.Cancel();
		backDownloader = new BackDownloader(filenames);
		StartCoroutine(backDownloader.Start());
	}

	public void EnableReadResource()
	{
		isEnableReadResource = true;
	}

	// WebViewからの機種変更連携 ("backup:<プレイヤーID>")
	public bool RecieveDeviceChange(string playerId)
	{
		// An empty ID is turned down and nothing is saved.
		if (string.IsNullOrEmpty(playerId)) return false;
		NetConf.Instance.SavePlayerID(playerId);
		return true;
	}
}
