/*
 * Runs the home screen and hands off to the Village scene, which it loads additively on start.
 * GetReady starts GetLoginDataCoroutine, which calls CheckHome to fetch home data from the server,
 * caches it in fields, and then shows the cached login bonuses, rewards, announcements, ranking,
 * talks and phase notices one modal at a time. Each Show coroutine waits for its dialog object to
 * be destroyed before the next step. Most of them null or reset their cached field afterwards so a
 * later home entry skips them. Buttons report by object name to OnPushButton, which ignores
 * presses while canPushButton is false.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using TMPro;
using DG.Tweening;
using Spine.Unity;
using UnityEngine.SceneManagement;

public class CationHomeMain : SceneMainBase {

	/// <summary>
	/// When true, OnStart skips the home BGM and GetLoginDataCoroutine hides the home canvas and
	/// enters the Village directly instead of running the dialog sequence.
	/// </summary>
	public static bool VILLAGE_FIRST = false;

	/// <summary>
	/// The master fields are prefabs that get instantiated; the paired private fields hold the live
	/// instance so WaitUntil and WaitWhile lambdas can poll it against null, which a destroyed
	/// Unity object compares equal to.
	/// </summary>
	public LoginBonusController	masterLoginBonus;
	public HelperRewardController masterHelperReward;
	public TalkController masterTalk;
	private TalkController talk;
	public PrevRankingController masterPrevRanking;
	private	PrevRankingController prevRanking;
	public WrestlePhaseRewardController masterWrestlePhaseReward;
	private WrestlePhaseRewardController wrestlePhaseReward;
	public WarRewardController masterWarReward;
	private WarRewardController warReward;
	public WarPhaseRewardController masterWarPhaseReward;
	private WarPhaseRewardController warPhaseReward;

	/// <summary>
	/// These caches are filled by CheckHome only while empty, so a repeated CheckHome does not
	/// bring back something a Show coroutine has already shown and cleared.
	/// </summary>
	private LoginBonusData[] loginBonus = null;
	private int helperCount = 0;
	private RewardData helperReward = null;
	private int[] lotteryFeatureCardIds;
	private int[] announcementIds;
	/// <summary>
	/// 0 means wrestle registration, a positive id means an open phase, and -1 is the value before
	/// any server response.
	/// </summary>
	private int currWrestlePhaseId = -1;
	private int currWarPhaseId = -1;

	public GameObject canvas;
	public SpriteRenderer blocker;

	public CardCharaIcon masterCardCharaIcon;
	public UnityEngine.UI.Extensions.HorizontalScrollSnap charaScrollSnap;
	/// <summary>
	/// prevXPos is not read or written anywhere in this class.
	/// </summary>
	private float prevXPos;
	/// <summary>
	/// Filled in the same order as the carousel children, so a page index from
	/// charaScrollSnap.CurrentPage maps directly to a card id.
	/// </summary>
	private List<int> charaCardIdList;

	public TMP_Text displaySpeech;
	public CanvasGroup displaySpeechBalloon;
	private Tweener speechBalloonTween;
	public SkeletonAnimation skeletonAnimation;
	public ParticleAnime[] swipeParticles;

	public TextMeshProUGUI announceCount;
	public TextMeshProUGUI missionCount;
	public TextMeshProUGUI presentCount;

	[SerializeField] private Image bannerPrefab;
	[SerializeField] private KTUIToggle feedPagePrefab;
	[SerializeField] private HorizontalScrollSnap bannerScroll;
	[SerializeField] private GameObject transition;
	[SerializeField] private PlayerLevelController playerLevelController;
	[SerializeField] private GameObject villageButton;
	public GameObject wrestleEventButton;
	public GameObject wrestleReg;
	public GameObject wrestleOpen;
	public GameObject wrestleOpenTW;
	public GameObject warEventButton;
	public GameObject warOpen;
	public GameObject warOpenTW;
	public GameObject btnLocationReward;
	public LocationRewardDialogController LocationRewardDialogPrefab;
	private BannerData[] bannerData;
	/// <summary>
	/// Set false while GetLoginDataCoroutine runs its startup dialogs and set true again only in
	/// its non-tutorial branches.
	/// </summary>
	[HideInInspector] public bool canPushButton = true;

	/// <summary>
	/// 0 means no previous ranking to show; the three dates are parsed only when this is nonzero.
	/// </summary>
	private int prvRank;
	private DateTime prvRankStartDate;
	private DateTime rankStartDate;
	private DateTime rankEndDate;

	/// <summary>
	/// 0 means not yet received, a positive value queues the phase-change notice, and -1 marks it
	/// shown so CheckHome's == 0 guard will not reload it.
	/// </summary>
	private int wrestleChangePhase;
	private PhaseRewardData[] wrestleRewards;
	private LocationRewardData[]	locationRewardData;

	public static CationHomeMain instance;

	public GameObject TutorialButtonSortie;
	public GameObject TutorialButtonVillage;

	private GameObject tutorialBlock;

	protected override void OnAwake(){

		// The static instance is set before base.OnAwake so that anything it triggers can already
		// reach this object.
		instance = this;
		base.OnAwake ();

		// Walks five decks of five slots each, skipping a null deck, an empty slot (unique id 0)
		// and a unique id with no matching card.
		List<int> cardIdList = new List<int>();
		for(int i = 0; i < 5; i++){
			for(int j = 0; j < 5; j++){
				DeckData deckData = GameData.Instance.deckData[i];
				if (deckData != null) {
					uint cardUniqueID = deckData.GetCardUniqueID(j);
					if(cardUniqueID > 0){
						CardData cardData = GameData.Instance.cardData.GetCardFromUniqueID(cardUniqueID);
						if(cardData != null){
							cardIdList.Add(cardData.id);
						}
					}
				}
			}
		}
	}

	protected override void OnDestroyCalled() {
		instance = null;
		base.OnDestroyCalled ();
	}

	protected override void OnStart(){
		base.OnStart ();

		// With VILLAGE_FIRST the home BGM is left unstarted here; OnEnterHome starts it later when
		// the player comes back to home.
		if (!VILLAGE_FIRST) {
			SoundManager.Instance.PlayBGM (BGM_PACK_ID.G_05, float.MinValue);
		}
		// Level 7 is the same threshold GetLoginDataCoroutine and OnAnimateComplete use for the
		// village first-view tutorial.
		villageButton.SetActive(GameData.Instance.playerData.nLevel >= 7);
		playerLevelController.init(GameData.Instance.playerData.nLevel,GameData.Instance.playerData.nExp);
		// Additive loading keeps this scene alive next to Village, so Village.Instance() is
		// reachable from the coroutines below.
		SceneManager.LoadScene("Village",LoadSceneMode.Additive);
	}

	protected override void GetReady(){
		// All server loading and the startup dialog chain run from this single coroutine.
		StartCoroutine (GetLoginDataCoroutine ());
	}

	protected override void OnUpdate () {
		base.OnUpdate ();
		// Escape acts only when no back-cancel entry is registered. On the home view with no title
		// dialog open it asks about returning to title. Otherwise it sends "Home" to the Village.
		if(Input.GetKeyDown(KeyCode.Escape)){
			if(KTUIButton.backCancelCloseList is null || KTUIButton.backCancelCloseList.Count <= 0){
				if(toTitle == null && Village.Instance().isHome){
					StartCoroutine(returnTitle());
					return;
				}
				Village.Instance().OnPushButton("Home");
			}
		}
	}

	/// <summary>
	/// Non-null while the return-to-title dialog is open. It is cleared only on "No", so Escape can
	/// open the dialog again; after "Yes" the scene changes.
	/// </summary>
	private KTUIYesNo.Blocked toTitle;
	IEnumerator returnTitle(){
		toTitle = new KTUIYesNo.Blocked ();
		yield return StartCoroutine (toTitle.YesNo (LocalizationManager.instance.GetLocalizedValue ("MSG_GENERAL_TITLE_REDIRECT"), LocalizationManager.instance.GetLocalizedValue ("MSG_GENERAL_DIALOGBODY_TITLE_REDIRECT")));
		if (toTitle.isYes) {
			CationGameController.Instance.SceneReply_GotoTitle ();
		} else {
			toTitle=null;
		}
	}

	/// <summary>
	/// Builds the character carousel only when the snap has no children, so later calls from
	/// OnEnterHome only refresh the speech balloon.
	/// </summary>
	private void RefreshData(){

		if (charaScrollSnap.ChildObjects == null || charaScrollSnap.ChildObjects.Length == 0) {

			charaCardIdList = new List<int>();
			for(int j = 0; j < 5; j++){
				// The deck to show is the index stored under the PlayerPrefs key "mdid"; a slot
				// whose card or card definition is missing gets no icon and no list entry.
				uint cardUniqueID = GameData.Instance.deckData[PlayerPrefs.GetInt("mdid")].GetCardUniqueID(j);
				if(cardUniqueID > 0){
					CardData cardData = GameData.Instance.cardData.GetCardFromUniqueID(cardUniqueID);
					if(cardData != null && cardData.cardData != null){
						CardCharaIcon cardCharaIcon = Instantiate<CardCharaIcon>(masterCardCharaIcon);
						cardCharaIcon.messageReceiver = this.gameObject;
						charaScrollSnap.AddChild(cardCharaIcon.gameObject);
						cardCharaIcon.faceID = cardData.cardData.nImageId;
						charaCardIdList.Add(cardData.cardData.id);
					}
				}
			}
			// The infinite scroll is initialised after all icons are added so it sees the full
			// child set.
			charaScrollSnap.GetComponent<UI_InfiniteScroll>().Init();

			// The start page comes from GameMath.rand over the number of icons that were added.
			charaScrollSnap.GoToScreen(GameMath.rand(charaCardIdList.Count));
		}
		UpdateDisplaySpeech();
	}

	public void UpdateDisplaySpeech(){
		// Page index, then card id, then constant card data. The line key pads the id to four
		// digits, so id 12 gives "MSG_CARD_CHARACTER_LINES_0012".
		ConstCardData constCardData = ConstData.Instance.cardData[charaCardIdList[charaScrollSnap.CurrentPage]];
		displaySpeech.text = LocalizationManager.instance.GetLocalizedValue ("MSG_CARD_CHARACTER_LINES_" + constCardData.id.ToString ("0000"));
		displaySpeechBalloon.gameObject.SetActive(true);
		// A still-running fade is killed so a fresh fade-in does not fight an older fade-out.
		if(speechBalloonTween != null && !speechBalloonTween.IsComplete()){
			speechBalloonTween.Kill();
		}
		// Fades in over 0.3 s, then queues a 0.3 s fade-out after a 5 s delay. The reassignment in
		// OnComplete keeps the field pointing at the pending fade-out so a later call can kill it.
		speechBalloonTween = displaySpeechBalloon.DOFade (1f, 0.3f).OnComplete(() => {
			speechBalloonTween = displaySpeechBalloon.DOFade (0f, 0.3f).SetDelay(5f);
		});
		// One particle effect per card property, indexed by the enum value cast to int.
		swipeParticles[(int)constCardData.nProperty].restartAnime();
	}

	/// <summary>
	/// Runs as a coroutine so the location-reward branch can wait on each dialog in turn; every
	/// other branch finishes in one step.
	/// </summary>
	public IEnumerator OnPushButton(string name){
		if(!canPushButton){
			yield break;
		}

		if (name == "ShopButton") {
			CationGameController.Instance.SceneReply_ShopMain();
		} else if (name == "Notice") {
			WebViewWindow.Open (LocalizationManager.GetValue ("MSG_GENERAL_NOTICE"), WebAddress.getAnnouncementUrl (0,NetConf.PublishSession));
			announceCount.transform.parent.gameObject.SetActive (false);
		} else if (name == "Task") {
			CationTask.backScene = CationGameController.GameScene.CationHome;
			CationGameController.Instance.SceneReply_GoTask ();
		} else if (name == "Present") {
			CationGameController.Instance.SceneReply_Present ();
		} else if (name == "Village") {
			transition.FadeOutCanvas ();
			StartCoroutine (OnAnimateComplete ());
		} else if (name.SplitName(0,'_') == "Banner") {
			int type = name.SplitNameInt(1,'_');
			int idNo = name.SplitNameInt(2,'_');
			switch (type) {
			case (int)BannerType.LOTTERY:
				CationGameController.Instance.SceneReply_Lottery (idNo);
				break;
			case (int)BannerType.REQUEST:
				// With no current request and no war deck, the banner's id is stored under "crid"
				// and difficulty selection opens; otherwise the running event screen opens.
				if (GameData.Instance.playerRequestData.currRequestId <= 0 && GameData.Instance.playerRequestData.warDeckId <= 0) {
					PlayerPrefs.SetInt ("crid", idNo);
					GameWorkData.Instance.chosenEventType = CationEventType.NONDAIMYO;
					CationGameController.Instance.SceneReply_EventDiff ();
				} else {
					CationGameController.Instance.SceneReply_EventMain ();
				}
				break;
			case (int)BannerType.ANNOUNCEMENT:
				WebViewWindow.Open (LocalizationManager.GetValue ("MSG_GENERAL_NOTICE"), WebAddress.getAnnouncementUrl (idNo));
				break;
			case (int)BannerType.RANKING:
				CationRankingController.showRankingType = (RankingType)idNo;
				CationGameController.Instance.SceneReply_CationRanking ();
				break;
			case (int)BannerType.BUSHOU:
				CationGameController.Instance.SceneReply_CardMenu ();
				break;
			case (int)BannerType.SHOP:
				CationGameController.Instance.SceneReply_ShopMain ();
				break;
			case (int)BannerType.WRESTLE:
				// Phase id 0 goes to registration; any other value, -1 included, opens the wrestle
				// main screen.
				if(currWrestlePhaseId != 0){
					CationGameController.Instance.SceneReply_WrestleMain ();
				}else{
					CationGameController.Instance.SceneReply_WrestleRegist ();
				}
				break;
			case (int)BannerType.WAR:
				// An active request takes priority over the war screen.
				if (GameData.Instance.playerRequestData.currRequestId > 0) {
					CationGameController.Instance.SceneReply_EventMain ();
				} else {
					CationGameController.Instance.SceneReply_WarMain ();
				}
				break;
			}
		} else if (name.Contains ("CardCharaIcon")) {
			UpdateDisplaySpeech ();
		} else if (name == "eventBannerCanvasBasho") {
			GameWorkData.Instance.prevScene = CationGameController.GameScene.CationHome;
			// Only a positive phase id opens the wrestle main screen here; 0 and -1 both go to
			// registration.
			if(currWrestlePhaseId > 0){
				CationGameController.Instance.SceneReply_WrestleMain ();
			}else{
				CationGameController.Instance.SceneReply_WrestleRegist ();
			}
		} else if (name == "eventBannerCanvasKassen") {
			GameWorkData.Instance.prevScene = CationGameController.GameScene.CationHome;
			if (GameData.Instance.playerRequestData.currRequestId <= 0) {
				CationGameController.Instance.SceneReply_WarMain ();
			} else {
				CationGameController.Instance.SceneReply_EventMain ();
			}
		} else if (name == "LocationReward") {
			// The button is activated only after CheckHome fills locationRewardData. Dialogs open
			// one per entry, each waiting until the previous one is destroyed.
			foreach (LocationRewardData data in locationRewardData) {
				var dialog = Instantiate<LocationRewardDialogController> (LocationRewardDialogPrefab);
				dialog.init (data, btnLocationReward);
				yield return new WaitWhile (() => {
					return dialog != null;
				});
			}
		}
	}

	/// <summary>
	/// Reverses OnAnimateComplete: shows the home canvas, fades the blocker in over 0.5 s and
	/// starts the FadeInCanvas dialog chain.
	/// </summary>
	public void OnEnterHome(){
		RefreshData ();
		SoundManager.Instance.PlayBGM (BGM_PACK_ID.G_05, float.MinValue);
		canvas.SetActive (true);
		blocker.gameObject.SetActive(true);
		blocker.DOFade (1f, 0.5f);
		StartCoroutine (FadeInCanvas ());
	}

	/// <summary>
	/// Banners load one at a time, each waiting for its image, so they keep server order. Each
	/// banner also gets one pagination toggle.
	/// </summary>
	IEnumerator DisplayBanner(){
		for(int i=0; i<bannerData.Length; i++){
			Image banner = Instantiate<Image>(bannerPrefab);
			banner.name = "Banner_"+bannerData[i].nType+"_"+bannerData[i].nID;
			banner.GetComponent<KTUIButton>().messageReciever = this.gameObject;
			bannerScroll.AddChild(banner.gameObject);
			yield return StartCoroutine(SetBannerImage(banner, bannerData[i].bannerName));
			KTUIToggle feedPage = Instantiate<KTUIToggle>(feedPagePrefab,bannerScroll.Pagination.transform);
			feedPage.Group = bannerScroll.Pagination.GetComponent<KTUIToggleGroup>();
		}
		// Pagination appears only for two or more banners; with one or none, swiping and the
		// prev/next buttons are turned off.
		if(bannerData.Length > 1){
			bannerScroll.Pagination.gameObject.SetActive(true);
		}
		if(bannerData.Length <= 1){
			bannerScroll._scroll_rect.horizontal = false;
			bannerScroll.PrevButton.SetActive(false);
			bannerScroll.NextButton.SetActive(false);
		}
		// The infinite scroll is initialised only after every banner has been added.
		bannerScroll.GetComponent<UI_InfiniteScroll>().Init();
	}

	/// <summary>
	/// A null reader or a finished reader without a resource leaves the prefab's own sprite in
	/// place.
	/// </summary>
	IEnumerator SetBannerImage(Image banner, string bannerName){
		var reader = BannerImageReader.Instance.Get (bannerName);
		if (reader != null) {
			// Polls once per frame until the reader reports it is finished.
			while(!reader.isFinish){
				yield return null;
			}

			if (reader.resource != null) {
				banner.sprite = reader.resource;
			}
		}
	}

	/// <summary>
	/// Run on every return to home. The short delay lets the canvas activation from OnEnterHome
	/// settle before the transition fades in.
	/// </summary>
	IEnumerator FadeInCanvas(){
		yield return new WaitForSeconds (0.1f);
		transition.FadeInCanvas ();

		// Login bonus and helper reward run here only if GetLoginDataCoroutine has not already
		// shown them, which isShownLoginBonus records.
		if (!isShownLoginBonus && GameData.Instance.playerData.isTutorialComplete()) {
			yield return StartCoroutine (ShowLoginBonuses ());
			yield return StartCoroutine (ShowHelperReward ());
		}

		// These run on every entry but return at once when their cached data was already shown and
		// cleared.
		if (GameData.Instance.playerData.isTutorialComplete()) {
			yield return StartCoroutine (ShowAnnoucements ());
			yield return StartCoroutine (ShowDaimyoRelationRanking ());
			yield return StartCoroutine (ShowLotteryFeatureCardTalk ());
			yield return StartCoroutine (ShowWrestleChangePhase ());
			yield return StartCoroutine (ShowWarChangePhase ());
		}

		// The mock battle first view needs level 15 and the campaign flag. The tutorial block is
		// reused if one already exists.
		if(!GameData.Instance.playerData.hasFinishFirstView(TutorialFirstView.MOCK_BATTLE)) {
			if (GameData.Instance.playerData.nLevel >= 15) {
				if (GameData.Instance.checkCampaignFlag (CampaignFlag.MOCK_BATTLE)) {
					if (tutorialBlock == null) {
						tutorialBlock = Instantiate (KTUIRoot.Instance.tutorialBlockObject);
					}
					tutorialBlock.GetComponent<TutorialBlockController> ().addSetActiveAfterFirstViewObject (TutorialButtonSortie);
					GameWorkData.Instance.isStartMockFirstView = true;
					yield return StartCoroutine (tutorialBlock.GetComponent<TutorialBlockController> ().showFirstView (TutorialProgress.FIRST_MOCK_BATTLE_1));
				}
			}
		}
	}

	/// <summary>
	/// Waits the same 0.5 s as the blocker fade before hiding the home canvas, so the fade finishes
	/// before the Village takes over.
	/// </summary>
	IEnumerator OnAnimateComplete(){
		Village.Instance().AnimateVillageParent();
		blocker.DOFade (0f, 0.5f);
		yield return new WaitForSeconds(0.5f);
		canvas.SetActive (false);
		blocker.gameObject.SetActive (false);
		Village.Instance().OnEnterVillage(true);
		// If the village first view is pending at level 7 or above, its highlight and the village
		// tutorial button are hidden now that the player has entered the Village.
		if (!GameData.Instance.playerData.hasFinishFirstView(TutorialFirstView.VILLAGE)) {
			if (GameData.Instance.playerData.nLevel >= 7) {
				if (tutorialBlock != null) {
					tutorialBlock.GetComponent<TutorialBlockController> ().hideBlockHighlight ();
				}
				TutorialButtonVillage.SetActive (false);
			}
		}
	}

	/// <summary>
	/// Order matters: CheckHome fills GameData and the caches, then the Village readies, and only
	/// then is this scene's initial loading marked done.
	/// </summary>
	IEnumerator GetLoginDataCoroutine(){
		yield return StartCoroutine (CheckHome ());
		yield return StartCoroutine (Village.Instance ().GetReadyCoroutine ());
		isInitialLoading = false;

		if (VILLAGE_FIRST) {
			canvas.SetActive (false);
			blocker.gameObject.SetActive (false);
			Village.Instance ().DisableBlur ();
			yield return new WaitForSeconds (0.5f);
			Village.Instance ().OnEnterVillage (false);
		} else {
			RefreshData ();
			// Button input stays blocked during the dialog chain; the tutorial branches below
			// leave it false.
			this.canPushButton = false;
			SceneMainBase.SceneMainBaseList scripts = SceneMainBase.GetSceneList ();
			// Waits for every registered scene script to finish initial loading. The lambda reads
			// the shared loop variable, which keeps the current index while the coroutine is
			// suspended in that iteration.
			for (int i = 0; i < scripts.Length; i++) {
				if (scripts [i] != null) {
					yield return new WaitWhile (() => {
						return scripts [i].isInitialLoading;
					});
				}
			}
			transition.FadeInCanvas ();
			if (GameData.Instance.playerData.isTutorialComplete()) {
				yield return StartCoroutine (ShowLoginBonuses ());
				yield return StartCoroutine (ShowHelperReward ());

				yield return StartCoroutine (ShowAnnoucements ());
				yield return StartCoroutine (ShowDaimyoRelationRanking ());
				yield return StartCoroutine (ShowLotteryFeatureCardTalk ());
				yield return StartCoroutine (ShowWrestleChangePhase ());
				yield return StartCoroutine (ShowWarChangePhase ());	
			}

			// Tutorial checks in priority order: an unfinished tutorial or unseen home/daimyo
			// views, then the village unlock at level 7, then the mock battle at level 15 with the
			// campaign flag. Any other case re-enables buttons.
			if (!GameData.Instance.playerData.isTutorialComplete () || !GameData.Instance.playerData.hasFinishFirstView (TutorialFirstView.HOME) || !GameData.Instance.playerData.hasFinishFirstView (TutorialFirstView.DAIMYO_MAIN)) {
				if(tutorialBlock == null){
					tutorialBlock = Instantiate (KTUIRoot.Instance.tutorialBlockObject);
				}
				tutorialBlock.GetComponent<TutorialBlockController> ().addSetActiveAfterFirstViewObject (TutorialButtonSortie);
			}else if(!GameData.Instance.playerData.hasFinishFirstView(TutorialFirstView.VILLAGE) && GameData.Instance.playerData.nLevel >= 7){
				KTUIConfirm.Blocked confirmed = new KTUIConfirm.Blocked ();
				yield return StartCoroutine (confirmed.Confirm (LocalizationManager.GetValue ("MSG_VILLAGE_DIALOGBODY_VILLAGE_UNLOCKED"), LocalizationManager.GetValue ("MSG_GENERAL_VILLAGE")));
				if(tutorialBlock == null){
					tutorialBlock = Instantiate (KTUIRoot.Instance.tutorialBlockObject);
				}
				tutorialBlock.GetComponent<TutorialBlockController> ().addSetActiveAfterFirstViewObject (TutorialButtonVillage);
				yield return StartCoroutine (tutorialBlock.GetComponent<TutorialBlockController> ().showFirstView (TutorialProgress.FIRST_VILLAGE_01));
			}else if(!GameData.Instance.playerData.hasFinishFirstView(TutorialFirstView.MOCK_BATTLE)) {
				if (GameData.Instance.playerData.nLevel >= 15) {
					if (GameData.Instance.checkCampaignFlag (CampaignFlag.MOCK_BATTLE)) {
						if (tutorialBlock == null) {
							tutorialBlock = Instantiate (KTUIRoot.Instance.tutorialBlockObject);
						}
						tutorialBlock.GetComponent<TutorialBlockController> ().addSetActiveAfterFirstViewObject (TutorialButtonSortie);
						GameWorkData.Instance.isStartMockFirstView = true;
						yield return StartCoroutine (tutorialBlock.GetComponent<TutorialBlockController> ().showFirstView (TutorialProgress.FIRST_MOCK_BATTLE_1));
					} else {
						this.canPushButton = true;
					}
				} else {
					this.canPushButton = true;
				}
			}else{
				this.canPushButton = true;
			}
		}
	}
		
	// ログインボーナスを取得
	public IEnumerator CheckHome(){
		// Sends the home check request and waits for the network process to end.
		AsyncProcess process = new AsyncProcess (new AsyncProcess_Network<NetworkSendData_CheckHome, NetworkReceiveData_CheckHome> (new NetworkSendData_CheckHome ()));

		//processが終了するまでここで待機
		yield return process.WaitEnd ();

		//エラー処理
		if (!process.isSuccess) {
			// On failure the game returns to title with the error code, and none of the fields
			// below are touched.
			CationGameController.Instance.SceneReply_Error_GotoTitle (process.m_nErrorCode, true);
			yield break;
		}

		AsyncProcess_ResultData_Network<NetworkReceiveData_CheckHome> ret = process.GetResult (0) as AsyncProcess_ResultData_Network<NetworkReceiveData_CheckHome>;
		// General player data is pushed into GameData before any cache is filled, so later checks
		// such as level and tutorial state read the fresh values.
		GameData.Instance.RecieveData (ret.recieveData.gd);

		if (loginBonus == null) {
			loginBonus = new LoginBonusData[ret.recieveData.lgb.Length];
			loginBonus.RecieveData (ret.recieveData.lgb);
		}

		if (helperReward == null) {
			helperCount = ret.recieveData.hn;
			if(ret.recieveData.hlpr != null){
				helperReward = new RewardData();
				helperReward.RecieveData(ret.recieveData.hlpr);
			}else{
				helperReward = null;
			}
		}
		// Badge counts of 100 or more show "99+" (150 gives "99+", 42 gives "42"), and a count of
		// 0 hides the badge.
		if(ret.recieveData.prsn > 0){
			presentCount.transform.parent.gameObject.SetActive(true);
			if(ret.recieveData.prsn >= 100){
				presentCount.text = "99+";
			}else{
				presentCount.text = ret.recieveData.prsn.ToString();
			}
		}else{
			presentCount.transform.parent.gameObject.SetActive(false);
		}
		if (lotteryFeatureCardIds == null) {
			lotteryFeatureCardIds = ret.recieveData.lfid;
		}
		if (announcementIds == null) {
			announcementIds = ret.recieveData.anid;
		}
		if (bannerData == null) {
			bannerData = new BannerData[ret.recieveData.bnd.Length];
			bannerData.RecieveData (ret.recieveData.bnd);
			// Banner display starts here in parallel, without waiting, and runs only the first
			// time banner data arrives.
			StartCoroutine (DisplayBanner ());
		}
		if (prvRank == 0) {
			prvRank = ret.recieveData.prv_rnk;
		}
		// Dates must match "yyyy/MM/dd HH:mm:ss" exactly; DateTime.ParseExact throws on any other
		// format.
		if (prvRank != 0) {
			prvRankStartDate = DateTime.ParseExact (ret.recieveData.prv_rnk_st, "yyyy/MM/dd HH:mm:ss", CultureInfo.InvariantCulture);
			rankStartDate = DateTime.ParseExact (ret.recieveData.rnk_st, "yyyy/MM/dd HH:mm:ss", CultureInfo.InvariantCulture);
			rankEndDate = DateTime.ParseExact (ret.recieveData.rnk_ed, "yyyy/MM/dd HH:mm:ss", CultureInfo.InvariantCulture);
		}
		if (wrestleChangePhase == 0) {
			wrestleChangePhase = ret.recieveData.wrpn;
		}
		// Phase ids are overwritten on every call, unlike the cached data above. The wrestle
		// button shows for any id of 0 or more, with the registration or language-specific open
		// badge chosen by id and language.
		currWrestlePhaseId = ret.recieveData.wrpid;
		if (ret.recieveData.wrpid >= 0) {
			wrestleEventButton.SetActive (true);
			wrestleReg.SetActive (currWrestlePhaseId == 0);
			wrestleOpen.SetActive (currWrestlePhaseId > 0 && LocalizationManager.GetLanguage () == Language.JP);
			wrestleOpenTW.SetActive (currWrestlePhaseId > 0 && LocalizationManager.GetLanguage () == Language.ZH_TW);
		}
		if (wrestleRewards == null) {
			if (ret.recieveData.wrrd != null && ret.recieveData.wrrd.Length > 0) {
				wrestleRewards = new PhaseRewardData[ret.recieveData.wrrd.Length];
				wrestleRewards.RecieveData (ret.recieveData.wrrd);
			}
		}
		// War phase and reward data live on GameWorkData rather than on this object, with the same
		// fill-only-while-empty rule.
		if (GameWorkData.Instance.warChangePhase == 0) {
			GameWorkData.Instance.warChangePhase = ret.recieveData.wapn;
		}
		currWarPhaseId = ret.recieveData.wapid;
		// The war button shows only for a positive phase id.
		if (ret.recieveData.wapid > 0) {
			warEventButton.SetActive (true);
			warOpen.SetActive (currWarPhaseId > 0 && LocalizationManager.GetLanguage () == Language.JP);
			warOpenTW.SetActive (currWarPhaseId > 0 && LocalizationManager.GetLanguage () == Language.ZH_TW);
		}
		if (GameWorkData.Instance.warRewardData == null) {
			if (ret.recieveData.warrd != null) {
				GameWorkData.Instance.warRewardData = new WarRewardData ();
				GameWorkData.Instance.warRewardData.RecieveData (ret.recieveData.warrd);
			}
		}
		if (GameWorkData.Instance.warPhaseRewards == null) {
			if (ret.recieveData.warprd != null && ret.recieveData.warprd.Length > 0) {
				GameWorkData.Instance.warPhaseRewards = new WarPhaseRewardData[ret.recieveData.warprd.Length];
				GameWorkData.Instance.warPhaseRewards.RecieveData (ret.recieveData.warprd);
			}
		}

		int mission = ret.recieveData.msn;
		if(mission == 0){
			missionCount.transform.parent.gameObject.SetActive(false);
		}else if(mission >= 100){
			missionCount.transform.parent.gameObject.SetActive(true);
			missionCount.text = "99+";
		}else{
			missionCount.transform.parent.gameObject.SetActive(true);
			missionCount.text = mission.ToString();
		}

		int announcement = ret.recieveData.ann;
		if(announcement == 0){
			announceCount.transform.parent.gameObject.SetActive(false);
		}else if(announcement >= 100){
			announceCount.transform.parent.gameObject.SetActive(true);
			announceCount.text = "99+";
		}else{
			announceCount.transform.parent.gameObject.SetActive(true);
			announceCount.text = announcement.ToString();
		}
		// Location rewards are copied only once, and the button that opens them is switched on at
		// the same moment.
		if(ret.recieveData.lrd != null && ret.recieveData.lrd.Length > 0){
			if(this.locationRewardData == null){
				this.locationRewardData = new LocationRewardData[ret.recieveData.lrd.Length];
				this.locationRewardData.RecieveData (ret.recieveData.lrd);
				btnLocationReward.SetActive (true);
			}
		}
	}

	private bool isShownLoginBonus = false;
	/// <summary>
	/// An un-initialised instance is created first and stays up behind the per-bonus dialogs until
	/// the end. Each bonus dialog waits to be destroyed before the next one opens.
	/// </summary>
	IEnumerator ShowLoginBonuses(){
		if (loginBonus != null && loginBonus.Length > 0) {
			LoginBonusController loginBonusDialogBG = Instantiate<LoginBonusController>(masterLoginBonus);
			for(int i = 0; i < loginBonus.Length; i++){
				LoginBonusController loginBonusDialogNext = Instantiate<LoginBonusController>(masterLoginBonus);
				loginBonusDialogNext.Init(loginBonus[i]);

				yield return new WaitUntil(()=>null == loginBonusDialogNext);
			}
			Destroy(loginBonusDialogBG.gameObject);
		}
		// Cleared and flagged even when there were no bonuses, so FadeInCanvas never repeats this
		// step.
		loginBonus = null;
		isShownLoginBonus = true;
	}

	/// <summary>
	/// Shown only when data exists and the client setting allows it. The data is cleared only after
	/// it is shown, so with the setting off it stays cached.
	/// </summary>
	IEnumerator ShowHelperReward(){
		if(helperReward != null && ClientSettingData.Instance.helperRewardLoginShow){
			HelperRewardController helperRewardDialog = Instantiate<HelperRewardController>(masterHelperReward);
			helperRewardDialog.Init(helperCount, helperReward);
			yield return new WaitUntil(()=>null == helperRewardDialog);
		}else{
			yield break;
		}

		helperReward = null;
	}

	/// <summary>
	/// Announcements open one web view at a time. The ids are cleared whether or not the setting
	/// allowed them to show.
	/// </summary>
	IEnumerator ShowAnnoucements(){
		if(ClientSettingData.Instance.announcementPush && announcementIds != null && announcementIds.Length > 0){
			foreach(int id in announcementIds){
				GameObject webView = WebViewWindow.Open (LocalizationManager.GetValue ("MSG_GENERAL_NOTICE"), WebAddress.getAnnouncementUrl (id));
				yield return new WaitWhile (() => {
					return webView != null;
				});
			}
		}
		announcementIds = null;
	}

	/// <summary>
	/// Feature card ids without talk data are skipped. Each talk is destroyed once it reports
	/// isEnd, followed by a 0.5 s pause.
	/// </summary>
	IEnumerator ShowLotteryFeatureCardTalk(){
		if(lotteryFeatureCardIds != null && lotteryFeatureCardIds.Length > 0){
			foreach(int lfid in lotteryFeatureCardIds){
				ConstTalkLotteryData[] talkLotteryData = ConstTalkLotteryData.getTalkLotteryDataByFeatureCardId(lfid);
				if(talkLotteryData != null && talkLotteryData.Length>0){
					talk = Instantiate<TalkController>(masterTalk);
					StartCoroutine(talk.showDialog(talkLotteryData));
					yield return new WaitWhile(()=>{return !talk.isEnd;});
					Destroy(talk.gameObject);
					yield return new WaitForSeconds(0.5f);
				}
			}
		}
		lotteryFeatureCardIds = null;
	}

	/// <summary>
	/// Resetting to 0 rather than a sentinel means a later CheckHome call will copy prv_rnk again.
	/// </summary>
	IEnumerator ShowDaimyoRelationRanking(){
		if(prvRank > 0){
			prevRanking = Instantiate<PrevRankingController>(masterPrevRanking);
			prevRanking.Init(prvRank, prvRankStartDate, rankStartDate, rankEndDate);
			yield return new WaitWhile(()=>{return prevRanking != null;});
		}
		prvRank = 0;
	}

	IEnumerator ShowWrestleChangePhase(){
		if (wrestleChangePhase > 0) {
				KTUIConfirm.Blocked confirm = new KTUIConfirm.Blocked ();
				yield return StartCoroutine (confirm.Confirm (LocalizationManager.instance.GetLocalizedValue ("MSG_WRESTLE_PHASE_CHANGE"), LocalizationManager.instance.GetLocalizedValue ("MSG_GENERAL_WRESTLE")));
				// Set to -1 so the > 0 check skips the notice and CheckHome's == 0 guard does not
				// reload it.
				wrestleChangePhase = -1;
		}

		// Phase reward dialogs open one at a time, and the list is cleared only when it had
		// entries.
		if (wrestleRewards != null && wrestleRewards.Length > 0) {
			foreach (PhaseRewardData phrd in wrestleRewards) {
				wrestlePhaseReward = Instantiate<WrestlePhaseRewardController> (masterWrestlePhaseReward);
				wrestlePhaseReward.Init (phrd);
				yield return new WaitUntil (() => {
					return null == wrestlePhaseReward;
				});
			}
			wrestleRewards = null;
		}
	}

	IEnumerator ShowWarChangePhase(){
		if (GameWorkData.Instance.warChangePhase > 0) {
			KTUIConfirm.Blocked confirm = new KTUIConfirm.Blocked ();
			yield return StartCoroutine (confirm.Confirm (LocalizationManager.instance.GetLocalizedValue ("MSG_WAR_PHASE_CHANGE"), LocalizationManager.instance.GetLocalizedValue ("MSG_GENERAL_WAR")));
			// Same -1 marker as the wrestle notice, stored on GameWorkData.
			GameWorkData.Instance.warChangePhase = -1;
		}

		if (GameWorkData.Instance.warPhaseRewards != null && GameWorkData.Instance.warPhaseRewards.Length > 0) {
			foreach (WarPhaseRewardData wprd in GameWorkData.Instance.warPhaseRewards) {
				warPhaseReward = Instantiate<WarPhaseRewardController> (masterWarPhaseReward);
				warPhaseReward.Init (wprd);
				yield return new WaitUntil (() => {
					return null == warPhaseReward;
				});
			}
			GameWorkData.Instance.warPhaseRewards = null;
		}

		// The war result dialog opens only if at least one of its three reward parts exists;
		// otherwise warRewardData is left in place.
		if (GameWorkData.Instance.warRewardData != null) {
			if (GameWorkData.Instance.warRewardData.warDaimyoWinReward != null
			   || GameWorkData.Instance.warRewardData.warOccupyReward != null
			   || GameWorkData.Instance.warRewardData.warRankReward != null) {
				warReward = Instantiate<WarRewardController> (masterWarReward);
				warReward.Init (GameWorkData.Instance.warRewardData);
				yield return new WaitUntil (() => {
					return null == warReward;
				});
				GameWorkData.Instance.warRewardData = null;
			}
		}
	}

}
