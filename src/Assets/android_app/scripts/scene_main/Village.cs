/*
 * Drives the village scene, for either the player's own village or another player's read-only one,
 * chosen by whether OTHER_PLAYER_UID is empty. Server responses pass through SaveAvatarData and
 * SaveBuildingData, then RebuildVillage clears a 12 by 14 occupancy grid. It locks cells outside
 * the unlocked area with trees and spawns one object per visible building, each taking a 2 by 2
 * block. Edits change buildingDataList, commandList and backgroundID in place.
 * SetVillageDataIfChanged compares them with the server copies kept in originalBuildingDataList
 * and originalBackground and sends them when they differ. UI buttons reach OnPushButton by name,
 * while building objects call the public On* methods.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;

using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using DG.Tweening;

public class Village : SceneMainBase {
	/// <summary>
	/// Scale and offset applied to villageParent by ToggleBuildMode while the institution panel is
	/// open, so the village shrinks and moves aside for the panel.
	/// </summary>
	public static readonly Vector3 BUILD_SCALE = new Vector3(0.86f, 0.86f, 1);
	public static readonly Vector3 BUILD_OFFSET = new Vector3(-2.8f, 0, 0);
	/// <summary>
	/// An empty value means the local player's own village; OnAwake reads it into isSelf,
	/// GetVillageData sends it with the request, and OnDestroyCalled resets it.
	/// </summary>
	public static string OTHER_PLAYER_UID = string.Empty;
	public static string OTHER_PLAYER_NAME = string.Empty;
	/// <summary>
	/// Level used by PopulateTrees to size the unlocked area when showing another player's village.
	/// </summary>
	public static int OTHER_PLAYER_LEVEL = 0;

	public bool isSelf { get; private set; }
	public bool isBuildMode { get; private set; }
	/// <summary>
	/// True only while a resource or visitor collection request is waiting for the server.
	/// </summary>
	public bool isCollecting { get; private set; }

	/// <summary>
	/// Per-cell occupancy: EMPTY cells are free, LOCKED cells lie under a tree placed by
	/// PopulateTrees, BUILDING cells are covered by a building or builder.
	/// </summary>
	private enum GridState {
		EMPTY,
		LOCKED,
		BUILDING
	}

	/// <summary>
	/// Steps of the first village tutorial. OnPushButton uses the current step to filter which
	/// buttons respond while the tutorial is pending.
	/// </summary>
	private enum TutorialStep {
		NONE = 0,
		BUILD = 1,
		INSTITUTE = 2,
		CLOSE = 3,
		END = 4,
	}

	[SerializeField] private GameObject canvas;
	[SerializeField] private GameObject zoom;

	[Header("Common")]
	[SerializeField] private TextMeshProUGUI villageLevelText;
	[SerializeField] private TextMeshProUGUI villageNameText;
	[SerializeField] private TextMeshProUGUI builderText;

	[Header("Mobile Prefabs")]
	[SerializeField] private GameObject builderPrefab;
	[SerializeField] private VillageInstitution treePrefab;
	[SerializeField] private GameObject buildingPrefab;
	[SerializeField] private GameObject resourceBuildingPrefab;
	[SerializeField] private GameObject spaBuildingPrefab;
	[SerializeField] private BuildingStillGroup buildingStillGroupPrefab;
	[SerializeField] private AvatarStill avatarStillPrefab;
	[SerializeField] private VisitorPopup visitorPopupPrefab;
	[SerializeField] private LevelUpPopup levelUpPopupPrefab;

	[Header("Mobile UI")]
	[SerializeField] private GameObject addBuilder;
	[SerializeField] private GameObject backgroundOption;
	[SerializeField] private GameObject institutionOption;
	[SerializeField] private GameObject singleAvatarOption;
	[SerializeField] private GameObject multiAvatarOption;
	[SerializeField] private GameObject fullScreenButton;
	[SerializeField] private BuildingOption buildingOption;
	[SerializeField] private GameObject homeButton;
	[SerializeField] private Transform villageParent;
	[SerializeField] private VillageBackgroundSky backgroundSky;
	[SerializeField] private Transform backgroundContent;
	[SerializeField] private GameObject backgroundStill;
	[SerializeField] private Transform buildingParent;
	[SerializeField] private GameObject grid;
	[SerializeField] private Transform buildingOptionContent;
	[SerializeField] private TextMeshProUGUI singleAvatarName;
	[SerializeField] private Transform singleAvatarOptionContent;
	[SerializeField] private Transform multiAvatarOptionContent;
	[SerializeField] private GameObject resource;
	[SerializeField] private GameObject menu;
	[SerializeField] private GameObject back;
	[SerializeField] private GameObject transition;
	[SerializeField] private CardSplash cardSplash;
	[SerializeField] private RectTransform title;

	/// <summary>
	/// Set when a building is added, re-shown or hidden locally, so SetVillageDataIfChanged sends
	/// even if the data lists still compare equal; RebuildVillage clears it.
	/// </summary>
	private bool isRequireUpdate = false;

	/// <summary>
	/// The highlight object of the building currently being moved; shown together with the grid and
	/// hidden by Home, Zoom and closing build mode.
	/// </summary>
	private GameObject movingBuilding;
	/// <summary>
	/// Indexed [x, y] with x in 0..11 and y in 0..13; every building and tree occupies a 2 by 2
	/// block starting at its stored corner.
	/// </summary>
	private GridState[,] gridState = new GridState[12, 14];
	/// <summary>
	/// Local positions of grid corners, filled in OnAwake and looked up with a building's nPosX as
	/// the first index and nPosY as the second.
	/// </summary>
	public Vector3[][] gridPos { get; private set; }
	/// <summary>
	/// Local clock minus the server clock, measured when village data arrives.
	/// </summary>
	public System.TimeSpan serverTimeDiff { get; private set; }

	/// <summary>
	/// Price per building type for buying an extra slot, indexed by type in OnBuildingAddSlot.
	/// </summary>
	public int[] kobanPrice { get; private set; }

	/// <summary>
	/// Commands waiting to go out with the next SetVillageData; RebuildVillage empties it after
	/// each server response.
	/// </summary>
	private List<VillageCommandData> commandList = new List<VillageCommandData>();
	private List<VillageInstitution> treeList = new List<VillageInstitution>();
	private List<Building> buildingList = new List<Building>();
	private List<ResourceBuilding> resourceBuildingList = new List<ResourceBuilding>();
	private List<Builder> builderList = new List<Builder>();
	/// <summary>
	/// Unique IDs of resource buildings queued for collection; CollectResource sends and then
	/// clears them.
	/// </summary>
	private List<int> resourceCollectedBuilding = new List<int>();

	/// <summary>
	/// Filled only for the player's own village by GetKobanCommandData using Dictionary.Add, so
	/// each id must arrive only once; the builder prompts index it directly.
	/// </summary>
	private Dictionary<KobanCommandType, KobanCommandData> kobanCommandLookup = new Dictionary<KobanCommandType, KobanCommandData>();

	/// <summary>
	/// Background confirmed by the server; OnResetVillage restores it and SetVillageDataIfChanged
	/// compares against it.
	/// </summary>
	private int originalBackground = 0;
	/// <summary>
	/// Background active when the picker opened, restored if the picker is closed without deciding.
	/// </summary>
	private int beforeSelectBackground = 0;

	private int backgroundID = 0;
	private int villageLevel = 0;
	private int resourceRecoveryBonus = 0;

	/// <summary>
	/// Background IDs shown as choices in the picker by DisplayBackgroundStill.
	/// </summary>
	private int[] backgroundInventory;

	/// <summary>
	/// Deep clone of the last server building list; edits change buildingDataList only, so the two
	/// can be compared or the clone used to reset.
	/// </summary>
	private List<VillageBuildingData> originalBuildingDataList;
	private List<VillageBuildingData> buildingDataList;

	public List<VillageBuildingData> BuildingDataList { get { return buildingDataList; } }

	/// <summary>
	/// buildingMaxNum holds slots per building type from the server; placedBuildingNum counts
	/// placed buildings of each type. Both are indexed by type number.
	/// </summary>
	private int[] buildingMaxNum;
	private int[] placedBuildingNum;

	public int[] BuildingMaxNum { get { return buildingMaxNum; } }

	/// <summary>
	/// commandCount is the number of buildings with an active command, each using one builder;
	/// commandLimit is the total number of builders.
	/// </summary>
	private int commandCount;
	private int commandLimit;

	/// <summary>
	/// True when the single avatar picker was opened for one building, which makes closing it zoom
	/// the village back instead of reopening the institution panel.
	/// </summary>
	private bool isSingleAvatar = false;

	/// <summary>
	/// avatarSetLookup maps an avatar set id to its entries; avatarTypeLookup maps a building type
	/// to every entry usable on it. Both are rebuilt by SaveAvatarData.
	/// </summary>
	private Dictionary<int, List<VillageAvatar>> avatarSetLookup = new Dictionary<int, List<VillageAvatar>>();
	private Dictionary<int, List<VillageAvatar>> avatarTypeLookup = new Dictionary<int, List<VillageAvatar>>();

	/// <summary>
	/// True while the village is hidden behind the home screen; OnEnterVillage clears it and
	/// OnAnimateComplete sets it again.
	/// </summary>
	[HideInInspector]
	public bool isHome = true;

	/// <summary>
	/// Display mode cycled 0, 1, 2 by ToggleDisplay.
	/// </summary>
	private int display = 0;

	/// <summary>
	/// Tutorial overlay created by OnEnterVillage only while the village tutorial is pending.
	/// </summary>
	private GameObject tutorialBlock;
	private TutorialStep tutorialStep = TutorialStep.NONE;
	public GameObject TutorialInstitutionButton;
	public GameObject TutorialInstitutionCloseButton;

	public bool IsMultiAvatar { get { return multiAvatarOption.activeSelf; } }
	public bool IsBackground { get { return backgroundOption.activeSelf; } }
	public bool IsGridActive { get { return grid.activeSelf; } }
	public int ResourceRecoveryBonus { get { return resourceRecoveryBonus; } }
	public Dictionary<KobanCommandType, KobanCommandData> KobanCommandLookup { get { return kobanCommandLookup; } }
	public Dictionary<int, List<VillageAvatar>> AvatarSetLookup { get { return avatarSetLookup; } }
	public Dictionary<int, List<VillageAvatar>> AvatarTypeLookup { get { return avatarTypeLookup; } }

	private static Village village;

	/// <summary>
	/// Caches the first Village found in the scene; logs an error and returns null when there is
	/// none, and searches again on the next call.
	/// </summary>
	public static Village Instance() {
		if (!village) {
			village = FindObjectOfType(typeof(Village)) as Village;

			if (!village) {
				Debug.LogError("There needs to be one active Village script on a GameObject in your scene.");
			}
		}

		return village;
	}

	/// <summary>
	/// Clearing the static UID makes the next load default to the own village, and clearing the
	/// cache stops Instance returning a destroyed object.
	/// </summary>
	protected override void OnDestroyCalled() {
		OTHER_PLAYER_UID = string.Empty;
		village = null;

		base.OnDestroyCalled();
	}

	protected override void OnAwake() {
		base.OnAwake();

		// Any non-empty UID puts the scene into visiting mode.
		isSelf = OTHER_PLAYER_UID == string.Empty;

		// Only the own village starts blurred behind the home screen; OnEnterVillage later fades
		// the blur out.
		GetComponent<BlurOptimized>().enabled = isSelf;
		zoom.SetActive(false);
		canvas.SetActive(false);
		isHome = true;
		isBuildMode = false;

		for (int i = 0; i < 12; ++i) {
			for (int j = 0; j < 14; ++j) {
				gridState[i, j] = GridState.EMPTY;
			}
		}

		// Example corners: [0][0] is (0.79, 2.54, 0), [1][0] is (1.185, 2.31, -0.1) and [0][1] is
		// (0.395, 2.31, -0.1); each index step moves down 0.23 and back 0.1 in z.
		gridPos = new Vector3[11][];

		for (int y = 0; y < 11; ++y) {
			gridPos[y] = new Vector3[13];
			for (int x = 0; x < 13; ++x) {
				gridPos[y][x] = y * new Vector3(0.395f, -0.23f, -0.1f) + x * new Vector3(-0.395f, -0.23f, -0.1f) + new Vector3(0.79f, 2.54f, 0.0f);
			}
		}

		// The shared top bar stays hidden on a first visit and when visiting another player.
		if (CationHomeMain.VILLAGE_FIRST || !isSelf) {
			CationGameController.Instance.commonMenu_TopBar.SetActive(false);
		}
	}

	protected override void OnStart() {
		base.OnStart();

		if (isSelf) {
			villageNameText.text = GameData.Instance.playerData.name + LocalizationManager.GetValue("MSG_GENERAL_VILLAGE_OF");

			// When this is not the first visit, the village starts lowered by 2 units, the same
			// spot OnAnimateComplete moves it to when returning home.
			if (!CationHomeMain.VILLAGE_FIRST) {
				villageParent.localPosition = new Vector3(0, -2);
			}
		} else {
			// Visiting mode shows the village at once and hides the resource and menu panels in
			// favour of a back button.
			villageNameText.text = OTHER_PLAYER_NAME + LocalizationManager.GetValue("MSG_GENERAL_VILLAGE_OF");

			CationGameController.Instance.ShowCommonMenu();

			resource.SetActive(false);
			menu.SetActive(false);
			back.SetActive(true);

			title.anchoredPosition = new Vector2(60, title.anchoredPosition.y);

			zoom.SetActive(true);
			canvas.SetActive(true);
			isHome = false;

			SoundManager.Instance.PlayBGM(BGM_PACK_ID.N_03);
			StartCoroutine(AnimateCanvas());

			// On the first visit to another player's village, players below level 7 get an unlock
			// notice, and the first view is marked cleared either way.
			if (!GameData.Instance.playerData.hasFinishFirstView(TutorialFirstView.VILLAGE_OTHERS)) {
				if (GameData.Instance.playerData.nLevel < 7) {
					KTUIRoot.Confirm(LocalizationManager.GetValue("MSG_GENERAL_VILLAGE"), LocalizationManager.GetValue("MSG_VILLAGE_DIALOGBODY_VILLAGE_UNLOCK_CONDITION"), "MSG_GENERAL_CLOSE", TextAlignmentOptions.Center, SE_ID.Default);
				}
				StartCoroutine(ClearFirstView(TutorialFirstView.VILLAGE_OTHERS));
			}
		}
	}

	/// <summary>
	/// Only the visiting mode starts loading here; the own village loads its data when entered.
	/// </summary>
	protected override void GetReady() {
		if (!isSelf) {
			StartCoroutine(GetReadyCoroutine());
		}
	}

	/// <summary>
	/// Routes UI presses by name: the text before the first underscore is the key and the number
	/// after it is the index, so "BackgroundStill_3" gives key BackgroundStill and index 3. "Help"
	/// is compared against the whole name.
	/// </summary>
	public void OnPushButton(string name) {
		string key = name.SplitName(0, '_');
		int index = name.SplitNameInt(1, '_');

		// While the village tutorial is pending for players at level 7 or above, presses are
		// dropped in steps NONE and BUILD. INSTITUTE lets only InstitutionButton through, and
		// CLOSE lets only InstitutionClose through.
		if (!GameData.Instance.playerData.hasFinishFirstView(TutorialFirstView.VILLAGE) && GameData.Instance.playerData.nLevel >= 7) {
			switch(tutorialStep) {
				case TutorialStep.NONE:
				case TutorialStep.BUILD:
					return;
				case TutorialStep.INSTITUTE:
					if(key != "InstitutionButton")
						return;
					break;
				case TutorialStep.CLOSE:
					if(key != "InstitutionClose")
						return;
					break;
			}
		}

		// Leaving hides any move highlight and the grid, fades the canvas out, and lets
		// OnAnimateComplete return to the home screen.
		if (key == "Home") {
			if (movingBuilding != null) {
				movingBuilding.SetActive(false);
				grid.SetActive(false);
			}
			transition.FadeOutCanvas();
			StartCoroutine(OnAnimateComplete());
		} else if (key == "AddBuilder") {
			// Choosing yes sends the "OnAddBuilder" message back to this object, where the coin
			// balance is checked.
			KTUIRoot.YesNo(LocalizationManager.GetValue("MSG_VILLAGE_DIALOGHEADER_BUILDER_INCREASE"), string.Format(LocalizationManager.GetValue("MSG_VILLAGE_DIALOGBODY_BUILDER_INCREASE_YN"), kobanCommandLookup[KobanCommandType.INCREASE_BUILD_CAT].nPrice), gameObject, "OnAddBuilder");
		} else if (key == "DisplayButton") {
			ToggleDisplay();
		} else if (key == "BackgroundButton") {
			backgroundOption.SetActive(true);
			homeButton.SetActive(false);
			// Remembered so BackgroundClose can undo the previews.
			beforeSelectBackground = backgroundID;
		} else if (key == "BackgroundStill") {
			// Only a preview: the choice is saved by BackgroundDecide through
			// SetVillageDataIfChanged.
			backgroundID = index;
			StartCoroutine(ReadBackground(index));
			backgroundSky.resourceID = index;
		} else if (key == "BackgroundClose") {
			backgroundID = beforeSelectBackground;
			StartCoroutine(ReadBackground(beforeSelectBackground));
			backgroundSky.resourceID = beforeSelectBackground;
			// Re-selects the restored background's toggle so the picker matches the reverted
			// state.
			backgroundContent.Find("BackgroundStill_" + beforeSelectBackground).GetComponent<KTUIToggle>().isOn = true;
			backgroundOption.SetActive(false);
			homeButton.SetActive(true);
		} else if (key == "BackgroundDecide") {
			SetVillageDataIfChanged();
			backgroundOption.SetActive(false);
			homeButton.SetActive(true);
		} else if (key == "InstitutionButton") {
			// In the tutorial, opening the panel moves the step to BUILD and highlights the
			// institution panel.
			ToggleBuildMode(true);
			if(!GameData.Instance.playerData.hasFinishFirstView(TutorialFirstView.VILLAGE) && GameData.Instance.playerData.nLevel >= 7){
				tutorialStep = TutorialStep.BUILD;
				TutorialInstitutionButton.SetActive(false);
				tutorialBlock.GetComponent<TutorialBlockController>().showGUIBlockHighlight	(BlockHighlight.Highlight.TUTORIAL_VILLAGE_BUILD_1, "InstitutionOption");
			}
		} else if (key == "InstitutionAvatar") {
			DisplayMultiAvatar();
		} else if (key == "Institution") {
			// DisplayBuildable names entries "Institution_" plus the type, so the index is the
			// building type to place.
			AddNewBuilding(index);
		} else if (key == "InstitutionClose") {
			// Closing build mode saves through ToggleBuildMode; in the tutorial it also removes
			// the highlight, undoes the panel dimming from OnEnterVillage and shows the next
			// tutorial view.
			ToggleBuildMode(false);
			if (!GameData.Instance.playerData.hasFinishFirstView(TutorialFirstView.VILLAGE) && GameData.Instance.playerData.nLevel >= 7)
			{
				TutorialInstitutionCloseButton.SetActive(false);
				tutorialBlock.GetComponent<TutorialBlockController>().hideBlockHighlight();
				institutionOption.GetComponent<Image>().color = new Color(1, 1, 1, 1);
				StartCoroutine(tutorialBlock.GetComponent<TutorialBlockController>().showFirstView(TutorialProgress.FIRST_VILLAGE_03));
			}
		} else if (key == "SingleAvatarClose") {
			singleAvatarOption.SetActive(false);

			if (!isSingleAvatar) {
				institutionOption.SetActive(true);
			} else {
				villageParent.DOScale(1, 1);
				villageParent.DOMove(Vector3.zero, 1);
			}

			// Undoes the avatar previews, pairing with the SaveAvatar calls made in
			// DisplaySingleAvatar.
			buildingList.ForEach(x => { x.ResetAvatar(); });
		} else if (key == "SingleAvatarDecide") {
			singleAvatarOption.SetActive(false);

			if (!isSingleAvatar) {
				institutionOption.SetActive(true);
			} else {
				villageParent.DOScale(1, 1);
				villageParent.DOMove(Vector3.zero, 1);
			}

			// Keeps the previewed avatars and sends them if anything changed.
			SetVillageDataIfChanged();
		} else if (key == "MultiAvatarClose") {
			multiAvatarOption.SetActive(false);
			institutionOption.SetActive(true);
		} else if (key == "ResetButton") {
			KTUIRoot.YesNo(LocalizationManager.GetValue("MSG_VILLAGE_EDIT_RETURN"), LocalizationManager.GetValue("MSG_VILLAGE_DIALOGBODY_RETURN_YN"), gameObject, "OnResetVillage");
		} else if (key == "CollectButton") {
			// Each resource building is asked to collect without sending; any IDs then in the
			// queue go out as one request with isCollectAll true.
			foreach (ResourceBuilding rb in resourceBuildingList) {
				rb.CollectResource(false);
			}
			if (resourceCollectedBuilding.Count > 0) {
				StartCoroutine(CollectResource(true));
			}
		} else if (key == "Zoom") {
			// Outside build mode, a tap on the zoom area dismisses a pending move highlight and
			// the grid.
			if (!isBuildMode && movingBuilding != null) {
				movingBuilding.SetActive(false);
				grid.SetActive(false);

			}
		} else if (key == "Back") {
			CationGameController.Instance.SceneReply_Profile();
		} else if (name == "Help") {
			WebViewWindow.Open(LocalizationManager.GetValue("MSG_GENERAL_HOW_TO_PLAY"), WebAddress.getHelpUrl(WebAddress.HelpPages.Village), null, false, false);
		}
	}

	/// <summary>
	/// On resume, reloads the own village from the server if it is being shown, so timers and
	/// resources match the server.
	/// </summary>
	void OnApplicationPause(bool pauseStatus) {
		if (!pauseStatus && !isHome && isSelf) {
			StartCoroutine(GetVillageData());
		}
	}
	#region 村の表示のアニメーション

	/// <summary>
	/// Brings the village up from its lowered home position to the centre.
	/// </summary>
	public void AnimateVillageParent() {
		villageParent.DOMove(Vector3.zero, 1).SetEase(Ease.OutCubic);
	}

	/// <summary>
	/// With reloadData the blur fades from its current size to 0 over 0.5 s and is then switched
	/// off, and fresh data is fetched. It also starts the village tutorial for players at level 7
	/// or above who have not finished it.
	/// </summary>
	public void OnEnterVillage(bool reloadData) {
		BlurOptimized blur = GetComponent<BlurOptimized>();

		if (reloadData) {
			DOTween.To(() => blur.blurSize, x => blur.blurSize = x, 0, 0.5f).OnComplete(() => {
				blur.enabled = false;
			});
		}

		zoom.SetActive(true);
		canvas.SetActive(true);
		isHome = false;

		CationGameController.Instance.commonMenu_TopBar.SetActive(false);

		SoundManager.Instance.PlayBGM(BGM_PACK_ID.N_03);
		StartCoroutine(AnimateCanvas());

		if (reloadData) {
			StartCoroutine(GetVillageData());
		}

		if (!GameData.Instance.playerData.hasFinishFirstView(TutorialFirstView.VILLAGE) && GameData.Instance.playerData.nLevel >= 7) {
			tutorialBlock = Instantiate(KTUIRoot.Instance.tutorialBlockObject);
			// Dims the institution panel during the tutorial; the InstitutionClose branch of
			// OnPushButton restores white.
			institutionOption.GetComponent<Image>().color = new Color(0.8f, 0.8f, 0.8f, 1);
			StartCoroutine(tutorialBuild());
		}
	}

	/// <summary>
	/// Waits for the FIRST_VILLAGE_02 view to finish, then moves to step INSTITUTE, so only the
	/// institution button responds, and blocks other input.
	/// </summary>
	private IEnumerator tutorialBuild() {
		yield return StartCoroutine(tutorialBlock.GetComponent<TutorialBlockController>().showFirstView(TutorialProgress.FIRST_VILLAGE_02));
		tutorialStep = TutorialStep.INSTITUTE;
		TutorialInstitutionButton.SetActive(true);
		tutorialBlock.GetComponent<TutorialBlockController>().forceBlock(TutorialProgress.FIRST_VILLAGE_02);
		yield return null;
	}

	public void DisableBlur() {
		GetComponent<BlurOptimized>().enabled = false;
	}

	private IEnumerator AnimateCanvas() {
		// Short delay before fading the canvas in.
		yield return new WaitForSeconds(0.1f);
		transition.FadeInCanvas();
	}

	/// <summary>
	/// Waits for the home check, then restores the blur, moves the village down to (0, -2) and
	/// raises the blur to 5. After 0.5 s it hides the village UI, marks isHome and hands control to
	/// the home screen.
	/// </summary>
	private IEnumerator OnAnimateComplete() {
		yield return StartCoroutine(CationHomeMain.instance.CheckHome());

		BlurOptimized blur = GetComponent<BlurOptimized>();
		blur.enabled = true;

		villageParent.DOScale(1, 1).SetEase(Ease.OutCubic);
		villageParent.DOMove(new Vector3(0, -2), 1).SetEase(Ease.OutCubic);
		DOTween.To(() => blur.blurSize, x => blur.blurSize = x, 5, 0.5f);

		yield return new WaitForSeconds(0.5f);

		zoom.SetActive(false);
		canvas.SetActive(false);
		isHome = true;

		CationGameController.Instance.commonMenu_TopBar.SetActive(true);
		CationHomeMain.instance.OnEnterHome();
	}

	#endregion
	#region 村のパブリックメソッド

	/// <summary>
	/// Ignored while the village is hidden behind the home screen.
	/// </summary>
	public void OnRefreshData() {
		if (!isHome) {
			StartCoroutine(GetVillageData());
		}
	}

	public void OnInsufficientBuilder() {
		KTUIRoot.YesNo(LocalizationManager.GetValue("MSG_VILLAGE_DIALOGHEADER_BUILDER_INCREASE"), string.Format(LocalizationManager.GetValue("MSG_VILLAGE_DIALOGBODY_BUILDER_INCREASE_YN"), kobanCommandLookup[KobanCommandType.INCREASE_BUILD_CAT].nPrice), gameObject, "OnAddBuilder");
	}

	/// <summary>
	/// Checks the coin balance locally before the request; a shortfall opens the purchase prompt.
	/// </summary>
	public void OnAddBuilder() {
		if (GameData.Instance.playerData.nKoban >= kobanCommandLookup[KobanCommandType.INCREASE_BUILD_CAT].nPrice) {
			StartCoroutine(VillageIncreaseBuildCat());
		} else {
			KTUIRoot.KobanLackConfirmYesNo();
		}
	}

	public Building OnBuildingBuild(int buildingType) {
		return AddNewBuilding(buildingType);
	}

	/// <summary>
	/// Reverses a placement by AddNewBuilding: drops the data and object, frees the 2 by 2 cells
	/// and lowers the type's placed count.
	/// </summary>
	public void OnBuildingBuildCancel(Building building) {
		buildingDataList.Remove(building.BuildingData);
		buildingList.Remove(building);
		SetGridState(building.BuildingData.nPosX, building.BuildingData.nPosY, 2, 2, GridState.EMPTY);
		placedBuildingNum[building.BuildingData.nType]--;
		Destroy(building.gameObject);
	}

	/// <summary>
	/// Places a hidden building again at the first free 2 by 2 block if its type is below its slot
	/// limit. It returns false with no dialog when the type is full, and with a no-space dialog
	/// when no block fits. The change is only sent later, flagged by isRequireUpdate.
	/// </summary>
	public bool OnBuildingShow(VillageBuildingData buildingData) {
		if (placedBuildingNum[buildingData.nType] < buildingMaxNum[buildingData.nType]) {
			int x, y;

			if (GetAvailableGrid(out x, out y, 2, 2)) {
				buildingData.bIsHide = false;
				buildingData.nPosX = x;
				buildingData.nPosY = y;

				GameObject building = Instantiate(buildingPrefab, buildingParent);
				building.name = "Building_" + buildingData.nUniqueID;
				Building b = building.GetComponent<Building>();
				b.Init(buildingData);
				buildingList.Add(b);
				building.transform.localPosition = gridPos[buildingData.nPosX][buildingData.nPosY];

				SetGridState(buildingData.nPosX, buildingData.nPosY, 2, 2, GridState.BUILDING);
				placedBuildingNum[buildingData.nType]++;
				isRequireUpdate = true;

				return true;
			} else {
				KTUIRoot.Confirm(LocalizationManager.GetValue("MSG_VILLAGE_DIALOGHEADER_NOSPACE"), LocalizationManager.GetValue("MSG_VILLAGE_DIALOGBODY_NOSPACE"), "MSG_GENERAL_CLOSE", TextAlignmentOptions.Center, SE_ID.Default);
			}
		}

		return false;
	}

	/// <summary>
	/// With a free builder it queues an UPGRADE command and sends at once. With none free, five or
	/// more builders shows a maxed notice; otherwise yes goes to OnInsufficientBuilder. For
	/// example, commandCount 2 and commandLimit 2 with a limit below 5 gives the offer.
	/// </summary>
	public void OnBuildingUpgrade(VillageBuildingData buildingData) {
		if (commandCount < commandLimit) {
			VillageCommandData command = new VillageCommandData();
			command.nCommandType = (int)VillageCommandData.CommandType.UPGRADE;
			command.nBuildingUniqueID = buildingData.nUniqueID;
			command.nBuildingType = buildingData.nType;
			command.nParam1 = 0;
			command.nParam2 = 0;
			commandList.Add(command);

			StartCoroutine(SetVillageData());
		} else if (commandLimit >= 5) {
			KTUIRoot.Confirm(LocalizationManager.GetValue("MSG_VILLAGE_DIALOGHEADER_BUILDER_MAXED"), LocalizationManager.GetValue("MSG_VILLAGE_DIALOGBODY_BUILDER_INCREASE_YN_REJECTED"), "MSG_GENERAL_CLOSE", TextAlignmentOptions.Center, SE_ID.Default);
		} else {
			KTUIRoot.YesNo(LocalizationManager.GetValue("MSG_VILLAGE_DIALOGHEADER_BUILDER_INCREASE"), string.Format(LocalizationManager.GetValue("MSG_VILLAGE_DIALOGBODY_BUILDER_LACKING"), kobanCommandLookup[KobanCommandType.INCREASE_BUILD_CAT].nPrice), gameObject, "OnInsufficientBuilder");
		}
	}

	/// <summary>
	/// With immediateSend only the hide flag is set and HideBuilding sends and rebuilds from the
	/// response. Otherwise the object is removed locally by its "Building_" name, its cells are
	/// freed and isRequireUpdate marks the change for the next save.
	/// </summary>
	public void OnBuildingHide(VillageBuildingData buildingData, bool immediateSend) {
		buildingData.bIsHide = true;
		if (immediateSend) {
			StartCoroutine(HideBuilding(buildingData));
		} else {
			SetGridState(buildingData.nPosX, buildingData.nPosY, 2, 2, GridState.EMPTY);
			resourceBuildingList.RemoveAll(x => x.name == "Building_" + buildingData.nUniqueID);
			buildingList.RemoveAll(x => x.name == "Building_" + buildingData.nUniqueID);
			Destroy(buildingParent.Find("Building_" + buildingData.nUniqueID).gameObject);
			placedBuildingNum[buildingData.nType]--;
			isRequireUpdate = true;
		}
	}

	/// <summary>
	/// Frees the building's own cells during a drag so drop checks through CheckIsGridEmpty do not
	/// count them as occupied.
	/// </summary>
	public void OnBuildingBeginDrag(VillageBuildingData buildingData) {
		SetGridState(buildingData.nPosX, buildingData.nPosY, 2, 2, GridState.EMPTY);
	}

	/// <summary>
	/// Sends the new position without rebuilding, then moves the matching original entry too, so
	/// the move is not seen as a pending change and sent again.
	/// </summary>
	public void OnBuildingEndDrag(VillageBuildingData buildingData, int gridX, int gridY) {
		buildingData.nPosX = gridX;
		buildingData.nPosY = gridY;
		SetGridState(gridX, gridY, 2, 2, GridState.BUILDING);

		StartCoroutine(SetVillageData(false));

		foreach (VillageBuildingData oldData in originalBuildingDataList) {
			if (oldData.nUniqueID == buildingData.nUniqueID) {
				oldData.nPosX = gridX;
				oldData.nPosY = gridY;
			}
		}
	}

	/// <summary>
	/// Re-occupies the cells freed by OnBuildingBeginDrag at the building's stored position.
	/// </summary>
	public void OnResetGridState(VillageBuildingData buildingData) {
		SetGridState(buildingData.nPosX, buildingData.nPosY, 2, 2, GridState.BUILDING);
	}

	public void OnBuildingEdit(int buildingType) {
		DisplaySingleAvatar(buildingType);
	}

	/// <summary>
	/// Applies an avatar set. With a building, only that building changes. In the single picker
	/// without a building, the type's allowance nm minus entries already using the set limits how
	/// many buildings and builders switch. The multi picker does the same per type with counts
	/// taken from every entry in the set.
	/// </summary>
	public void OnBuildingAvatar(int avatarSetID, int buildingType, Building building) {
		if (singleAvatarOption.activeSelf || buildingOption.gameObject.activeSelf) {
			if (building != null) {
				building.SetAvatar(avatarSetID);

			} else {

				// Example: nm 3 with one building of this type already on the set leaves 2 more to
				// switch.
				int sample = avatarSetLookup[avatarSetID].Find(x => x.tp == buildingType).nm;

				foreach (VillageBuildingData buildingData in buildingDataList) {
					if (buildingData.nType == buildingType && buildingData.nAvatarID == avatarSetID) {
						sample--;
					}
				}

				foreach (Building obj in buildingList) {
					if (sample <= 0) {
						break;
					}
					if (obj.GetBuildingType() == buildingType && obj.BuildingData.nAvatarID != avatarSetID) {
						obj.SetAvatar(avatarSetID);
						sample--;
					}
				}

				// Builders only get their data changed; they have no avatar to redraw.
				foreach (Builder builder in builderList) {
					if (sample <= 0) {
						break;
					}
					if (builder.BuildingData.nType == buildingType && builder.BuildingData.nAvatarID != avatarSetID) {
						builder.BuildingData.nAvatarID = avatarSetID;
						sample--;
					}
				}
			}
		} else {
			// Per-type allowance for the chosen set, counted down by entries already using it and
			// by each switch.
			Dictionary<int, int> typeCount = new Dictionary<int, int>();

			foreach (VillageAvatar type in avatarSetLookup[avatarSetID]) {
				typeCount.Add(type.tp, type.nm);
			}

			foreach (VillageBuildingData buildingData in buildingDataList) {
				if (buildingData.nAvatarID == avatarSetID) {
					typeCount[buildingData.nType]--;
				}
			}

			foreach (Building obj in buildingList) {
				if (typeCount.ContainsKey(obj.BuildingData.nType) && typeCount[obj.BuildingData.nType] > 0) {
					if (obj.BuildingData.nAvatarID != avatarSetID) {
						typeCount[obj.BuildingData.nType]--;
						obj.SetAvatar(avatarSetID);
					}
				}
			}

			foreach (Builder builder in builderList) {
				if (typeCount.ContainsKey(builder.BuildingData.nType) && typeCount[builder.BuildingData.nType] > 0) {
					if (builder.BuildingData.nAvatarID != avatarSetID) {
						typeCount[builder.BuildingData.nType]--;
						builder.BuildingData.nAvatarID = avatarSetID;
					}
				}
			}
		}
	}

	/// <summary>
	/// Ignored while a move highlight is showing. It zooms to 2x and centres the building.
	/// Buildings under construction sit inside a builder, so the parent's position is used.
	/// Example: a position of (1, 0.5) doubles to (2, 1) and the village moves to (-4, -1, 0).
	/// </summary>
	public void OnBuildingSelect(Building building, VillageBuildingData buildingData) {
		if (movingBuilding == null || !movingBuilding.activeSelf) {
			buildingOption.Init(buildingData, building);
			homeButton.SetActive(false);

			Vector3 buildingTransform;
			if (buildingData.command.nCommandType == (int)VillageCommandData.CommandType.BUILD || buildingData.command.nCommandType == (int)VillageCommandData.CommandType.UPGRADE) {
				buildingTransform = building.transform.parent.localPosition * 2;
			} else {
				buildingTransform = building.transform.localPosition * 2;
			}
			villageParent.DOScale(new Vector3(2.0f, 2.0f, 1.0f), 1.0f);
			villageParent.DOMove(new Vector3(-buildingTransform.x - 2, -buildingTransform.y, 0), 1.0f);
		}
	}

	public void OnBuildingSelectMove(Building building, GameObject buildingDrag) {
		// A different building's highlight is hidden so only one move is pending at a time.
		if (movingBuilding != null && movingBuilding != buildingDrag) {
			movingBuilding.SetActive(false);
		}

		movingBuilding = buildingDrag;
		movingBuilding.SetActive(true);
		grid.SetActive(true);
	}

	/// <summary>
	/// Looks up the building by its data object and uses its "Selected" child as the highlight; in
	/// the tutorial this moves the step to CLOSE and highlights the close button.
	/// </summary>
	public void OnBuildingSelectMove(VillageBuildingData buildingData) {
		Building building = buildingList.Find(x => x.BuildingData == buildingData);

		if (movingBuilding != null) {
			movingBuilding.SetActive(false);
		}

		movingBuilding = building.transform.Find("Selected").gameObject;
		movingBuilding.SetActive(true);
		grid.SetActive(true);
		if (!GameData.Instance.playerData.hasFinishFirstView(TutorialFirstView.VILLAGE) && GameData.Instance.playerData.nLevel >= 7)
		{
			tutorialStep = TutorialStep.CLOSE;
			TutorialInstitutionCloseButton.SetActive(true);
			tutorialBlock.GetComponent<TutorialBlockController>().showGUIBlockHighlight(BlockHighlight.Highlight.TUTORIAL_VILLAGE_CLOSE, "InstitutionClose");
		}
	}

	/// <summary>
	/// Checks the coin balance locally against the type's slot price before sending the request.
	/// </summary>
	public void OnBuildingAddSlot(int buildingType) {
		int price = kobanPrice[buildingType];
		if (GameData.Instance.playerData.nKoban >= price) {
			StartCoroutine(VillageIncreaseBuilding(buildingType));
		} else {
			KTUIRoot.KobanLackConfirmYesNo();
		}
	}

	public void OnBuilderFinish(VillageBuildingData buildingData) {
		if (GameData.Instance.playerData.nKoban >= kobanCommandLookup[KobanCommandType.FINISH_BUILD].nPrice) {
			StartCoroutine(VillageFinishCommand(buildingData));
		} else {
			KTUIRoot.KobanLackConfirmYesNo();
		}
	}

	public void OnBuilderCancel(VillageBuildingData buildingData) {
		StartCoroutine(VillageCancelCommand(buildingData));
	}

	/// <summary>
	/// Queues the building; immediateSend sends the queue at once as a single collection, which
	/// stops at a full resource.
	/// </summary>
	public void OnCollectResource(int buildingUniqueID, bool immediateSend) {
		resourceCollectedBuilding.Add(buildingUniqueID);
		if (immediateSend) {
			StartCoroutine(CollectResource(false));
		}
	}

	public void OnCollectVisitorResource(int buildingUniqueID) {
		StartCoroutine(CollectVisitorResource(buildingUniqueID));
	}

	/// <summary>
	/// Restores the confirmed background and a fresh clone of the original buildings, so later
	/// edits cannot touch the originals, then rebuilds everything.
	/// </summary>
	public void OnResetVillage() {
		backgroundID = originalBackground;
		StartCoroutine(ReadBackground(originalBackground));
		backgroundSky.resourceID = originalBackground;
		backgroundOption.SetActive(true);
		backgroundContent.Find("BackgroundStill_" + originalBackground).GetComponent<KTUIToggle>().isOn = true;
		backgroundOption.SetActive(false);

		buildingDataList = originalBuildingDataList.ConvertAll(x => x.Clone());
		RebuildVillage();

		KTUIRoot.Confirm(LocalizationManager.GetValue("MSG_VILLAGE_EDIT_RETURN"), LocalizationManager.GetValue("MSG_VILLAGE_DIALOGBODY_RETURN_YN_YES"), "MSG_GENERAL_CLOSE", TextAlignmentOptions.Center, SE_ID.Default);
	}

	/// <summary>
	/// Expects gridX in 0..11 and gridY in 0..13; there is no bounds check.
	/// </summary>
	public bool CheckIsGridEmpty(int gridX, int gridY) {
		return gridState[gridX, gridY] == GridState.EMPTY;
	}

	/// <summary>
	/// Zooms back out after the building panel closes and, when asked, saves any changes.
	/// </summary>
	public void OnBuildingOption(bool isSave = false) {
		villageParent.DOScale(1, 1);
		villageParent.DOMove(Vector3.zero, 1);
		if (isSave) {
			SetVillageDataIfChanged();
		}
		homeButton.SetActive(true);
	}

	public Building GetBuilding(int buildingID) {
		return buildingList.Find(x => x.BuildingData.nUniqueID == buildingID);
	}

	#endregion
	#region 村のプライベートメソッド

	/// <summary>
	/// Cycles display 0 to 1 to 2 and back. Step 1 flips every level label. Step 2 hides the zoom
	/// and the canvas and the resource bubbles. Returning to 0 restores them and flips the labels
	/// back.
	/// </summary>
	private void ToggleDisplay() {
		display++;
		if (display > 2) {
			display = 0;
		}
		if (display == 0 || display == 1) {
			if (display == 0) {
				fullScreenButton.SetActive(false);
				zoom.SetActive(true);
				GameObjectExtension.FadeInCanvas(null);
				foreach (ResourceBuilding rb in resourceBuildingList) {
					rb.isShowResource = true;
				}
			}
			foreach (Transform child in buildingParent) {
				Transform level = child.Find("Level");
				if (level != null) {
					level.gameObject.SetActive(!level.gameObject.activeSelf);
				}
			}

			foreach (Builder b in builderList) {
				GameObject level = b.transform.Find("Building").Find("Level").gameObject;
				level.SetActive(!level.activeSelf);
			}
		} else {
			fullScreenButton.SetActive(true);
			zoom.SetActive(false);
			GameObjectExtension.FadeOutCanvas(null);
			foreach (ResourceBuilding rb in resourceBuildingList) {
				rb.isShowResource = false;
			}
		}
	}

	/// <summary>
	/// Entering shrinks and offsets the village for the panel. Leaving saves any changes, zooms
	/// back and hides the move highlight.
	/// </summary>
	private void ToggleBuildMode(bool isBuildMode) {
		this.isBuildMode = isBuildMode;
		if (isBuildMode) {
			villageParent.DOScale(BUILD_SCALE, 1);
			villageParent.DOMove(BUILD_OFFSET, 1);
		} else {
			SetVillageDataIfChanged();
			villageParent.DOScale(1, 1);
			villageParent.DOMove(Vector3.zero, 1);
			if (movingBuilding != null) {
				movingBuilding.SetActive(false);
			}
		}

		institutionOption.SetActive(isBuildMode);
		homeButton.SetActive(!isBuildMode);
		grid.SetActive(isBuildMode);
	}

	/// <summary>
	/// Rebuilds the background picker; the "BackgroundStill_" names match what OnPushButton parses,
	/// the toggles share one group, and the current background starts selected.
	/// </summary>
	private void DisplayBackgroundStill() {
		foreach (Transform child in backgroundContent) {
			Destroy(child.gameObject);
		}

		foreach (int id in backgroundInventory) {
			GameObject bs = Instantiate(backgroundStill);
			bs.transform.SetParent(backgroundContent, false);
			bs.name = "BackgroundStill_" + id;
			bs.GetComponent<KTUIButton>().messageReciever = gameObject;

			bs.GetComponentInChildren<TextMeshProUGUI>().text = LocalizationManager.GetValue("MSG_VILLAGE_BG_" + id.ToString("000"));
			bs.transform.Find("Selected").GetComponentInChildren<TextMeshProUGUI>().text = LocalizationManager.GetValue("MSG_VILLAGE_BG_" + id.ToString("000"));

			bs.GetComponentInChildren<VillageStill>().resourceID = id;

			KTUIToggle toggle = bs.GetComponent<KTUIToggle>();
			toggle.Group = backgroundContent.GetComponent<KTUIToggleGroup>() ;

			if (id == backgroundID) {
				toggle.isOn = true;
			}
		}
	}

	/// <summary>
	/// Lists building types from 1 upward that have at least one slot, stopping at the first null
	/// entry in the constant table.
	/// </summary>
	private void DisplayBuildable() {
		foreach (Transform child in buildingOptionContent) {
			Destroy(child.gameObject);
		}

		for (int i = 1; i < ConstData.Instance.buildingData.Length; ++i) {
			ConstBuildingData b = ConstData.Instance.buildingData[i];
			if (b == null) {
				return;
			}

			if(buildingMaxNum[i] > 0) {
				BuildingStillGroup bsg = Instantiate(buildingStillGroupPrefab);
				bsg.name = "Institution_" + i;
				bsg.Init(i);
				bsg.transform.SetParent(buildingOptionContent, false);
			}
		}
	}

	/// <summary>
	/// Opens the avatar picker for one building type; building is null when it was opened for the
	/// whole type.
	/// </summary>
	private void DisplaySingleAvatar(int buildingType, Building building = null) {
		isSingleAvatar = building != null;

		institutionOption.SetActive(false);
		singleAvatarOption.SetActive(true);

		buildingList.ForEach(x => { x.SaveAvatar(); });

		singleAvatarName.text = LocalizationManager.GetValue("MSG_VILLAGE_FACILITY_" + buildingType.ToString("00"));

		foreach (Transform child in singleAvatarOptionContent) {
			Destroy(child.gameObject);
		}

		foreach (VillageAvatar avatar in avatarTypeLookup[buildingType]) {
			AvatarStill avatarStill = Instantiate(avatarStillPrefab, singleAvatarOptionContent);
			avatarStill.Init(avatar.id, buildingType, building);
		}
	}

	/// <summary>
	/// Lists every avatar set; each entry is set up with building type 1.
	/// </summary>
	private void DisplayMultiAvatar() {
		institutionOption.SetActive(false);
		multiAvatarOption.SetActive(true);

		foreach (Transform child in multiAvatarOptionContent) {
			Destroy(child.gameObject);
		}

		foreach (var avatarSet in avatarSetLookup) {
			AvatarStill avatarStill = Instantiate(avatarStillPrefab, multiAvatarOptionContent);
			avatarStill.Init(avatarSet.Key, 1, null);
		}
	}

	/// <summary>
	/// nStartPos is a cell index laid out as y * 12 + x. Example: 26 with width 6 and height 4
	/// gives startX 2, startY 2, endX 7 and endY 5. A tree goes on every even-aligned 2 by 2 block
	/// whose corner lies outside that rectangle, and its cells are locked.
	/// </summary>
	private void PopulateTrees() {
		int level;
		if (isSelf)
			level = GameData.Instance.playerData.nLevel;
		else
			level = OTHER_PLAYER_LEVEL;
		ConstPlayerLevelData cd = ConstData.Instance.playerLevelData[level];
		int startX = cd.nStartPos % 12;
		int startY = cd.nStartPos / 12;
		int endX = startX + cd.nWidth - 1;
		int endY = startY + cd.nHeight - 1;

		for (int y = 0; y < 14; y += 2) {
			for (int x = 0; x < 12; x += 2) {
				if (x < startX || x > endX || y < startY || y > endY) {
					VillageInstitution tree = Instantiate(treePrefab);
					tree.name = "Tree_" + (y * 6 + x);
					tree.SetResource(ConstData.Instance.backgroundData[backgroundID].nSetID, 12);
					// Corners reach at most (10, 12), inside the 11 by 13 gridPos table.
					tree.transform.localPosition = gridPos[x][y];
					tree.transform.SetParent(buildingParent, false);
					treeList.Add(tree);
					SetGridState(x, y, 2, 2, GridState.LOCKED);
				}
			}
		}
	}

	/// <summary>
	/// The first pass takes the recovery bonus from the type 1 building; if there are several, the
	/// last one wins. The second pass skips hidden entries and gives buildings under construction
	/// in the own village a builder. All others become a spa, resource or plain building by type.
	/// Both passes stop at the first null entry.
	/// </summary>
	private void AddExistingBuilding() {
		builderList.Clear();
		resourceBuildingList.Clear();

		for (int i = 0; i < buildingDataList.Count; ++i) {
			if (buildingDataList[i] == null) {
				break;
			}

			VillageBuildingData buildingData = buildingDataList[i];
			if (buildingData.nType == 1)
				resourceRecoveryBonus = ConstData.Instance.buildingLevelData.GetBuildingLevelData(1, buildingData.nLevel).nRecoverRate;
		}
		BuilderPopup builderPopup = FindObjectOfType<BuilderPopup>();

		for (int i = 0; i < buildingDataList.Count; ++i) {
			VillageBuildingData buildingData = buildingDataList[i];

			if (buildingData == null) {
				break;
			} else if (buildingData.bIsHide) {
				continue;
			}
			GameObject buildingObj;
			// Builders are kept apart from buildingList, so building lookups and load checks skip
			// them.
			if ((buildingData.command.nCommandType == (int)VillageCommandData.CommandType.BUILD || buildingData.command.nCommandType == (int)VillageCommandData.CommandType.UPGRADE) && isSelf) {
				buildingObj = Instantiate(builderPrefab, buildingParent);
				buildingObj.name = "Builder_" + buildingData.nUniqueID;
				Builder builder = buildingObj.GetComponent<Builder>();
				builder.Init(buildingData, gameObject);
				builderList.Add(builder);
			} else {
				// A builder popup for this building is closed together with any yes/no dialogs,
				// since the building no longer has an active command.
				if (builderPopup != null && builderPopup.buildingData.nUniqueID == buildingData.nUniqueID) {
					KTUIYesNo[] popups = FindObjectsOfType<KTUIYesNo>();
					foreach (KTUIYesNo popup in popups) {
						popup.Exit();
					}
					builderPopup.Exit();
				}

				if (buildingData.nType == 11 && isSelf) {
					buildingObj = Instantiate(spaBuildingPrefab, buildingParent);
					SpaBuilding spaBuilding = buildingObj.GetComponent<SpaBuilding>();
					spaBuilding.Init(buildingData.nUniqueID, buildingData.nType, buildingData.nLevel, resourceRecoveryBonus, buildingData.resourceCollected, buildingData.nVisitingCardID);
				} else if (buildingData.nType != 1 && !(ConstData.Instance.buildingData[buildingData.nType].bDecorFlag) && isSelf) {
					buildingObj = Instantiate(resourceBuildingPrefab, buildingParent);
					ResourceBuilding resourceBuilding = buildingObj.GetComponent<ResourceBuilding>();
					resourceBuilding.Init(buildingData.nUniqueID, buildingData.nType, buildingData.nLevel, resourceRecoveryBonus, buildingData.resourceCollected);
					resourceBuildingList.Add(resourceBuilding);
				} else {
					buildingObj = Instantiate(buildingPrefab, buildingParent);
				}

				buildingObj.name = "Building_" + buildingData.nUniqueID;

				// Data with avatar 0 falls back to the default set 1.
				if (buildingData.nAvatarID == 0)
					buildingData.nAvatarID = 1;

				Building building = buildingObj.GetComponent<Building>();
				building.Init(buildingData);
				buildingList.Add(building);
			}

			buildingObj.transform.localPosition = gridPos[buildingData.nPosX][buildingData.nPosY];
			SetGridState(buildingData.nPosX, buildingData.nPosY, 2, 2, GridState.BUILDING);
			placedBuildingNum[buildingData.nType]++;
		}
	}

	/// <summary>
	/// Returns null when the type has no free slot or no 2 by 2 block is free. nUniqueID is not
	/// assigned here, and SetVillageDataIfChanged turns entries whose ID is 0 into BUILD commands.
	/// </summary>
	private Building AddNewBuilding(int buildingType) {
		if (placedBuildingNum[buildingType] < buildingMaxNum[buildingType]) {
			int x, y;

			if (GetAvailableGrid(out x, out y, 2, 2)) {
				VillageBuildingData buildingData = new VillageBuildingData();
				buildingData.nType = buildingType;
				buildingData.nPosX = x;
				buildingData.nPosY = y;
				buildingData.nAvatarID = 1;
				buildingData.nLevel = 1;
				buildingDataList.Add(buildingData);

				GameObject building = Instantiate(buildingPrefab);
				building.name = "Building";
				Building b = building.GetComponent<Building>();
				b.Init(buildingData);
				buildingList.Add(b);
				building.transform.localPosition = gridPos[x][y];
				building.transform.SetParent(buildingParent, false);

				SetGridState(x, y, 2, 2, GridState.BUILDING);
				placedBuildingNum[buildingType]++;
				isRequireUpdate = true;

				return b;
			} else {
				KTUIRoot.Confirm(LocalizationManager.GetValue("MSG_VILLAGE_DIALOGHEADER_NOSPACE"), LocalizationManager.GetValue("MSG_VILLAGE_DIALOGBODY_NOSPACE"), "MSG_GENERAL_CLOSE", TextAlignmentOptions.Center, SE_ID.Default);
			}
		}

		return null;
	}

	/// <summary>
	/// Marks a width by height block from (x, y) with no bounds check; callers pass in-range
	/// corners.
	/// </summary>
	private void SetGridState(int x, int y, int width, int height, GridState state) {
		for (int i = x; i < x + width; ++i) {
			for (int j = y; j < y + height; ++j) {
				gridState[i, j] = state;
			}
		}
	}

	/// <summary>
	/// Scans row by row, y outer and x inner, and returns the first corner whose block fits. The
	/// out values are only meaningful when it returns true.
	/// </summary>
	private bool GetAvailableGrid(out int x, out int y, int width, int height) {
		x = 0;
		y = 0;
		for (y = 0; y < 14; ++y) {
			for (x = 0; x < 12; ++x) {
				if (gridState[x, y] == GridState.EMPTY && IsGridAreaEmpty(x, y, width, height)) {
					return true;
				}
			}
		}

		return false;
	}

	/// <summary>
	/// Cells past the edge count as occupied; for example x 11 with width 2 reaches column 12 and
	/// fails.
	/// </summary>
	private bool IsGridAreaEmpty(int x, int y, int width, int height) {
		for (int i = x; i < x + width; ++i) {
			for (int j = y; j < y + height; ++j) {
				if (i >= 12 || j >= 14 || gridState[i, j] != GridState.EMPTY) {
					return false;
				}
			}
		}

		return true;
	}

	private void ClearGridState() {
		for (int i = 0; i < 12; ++i) {
			for (int j = 0; j < 14; ++j) {
				gridState[i, j] = GridState.EMPTY;
			}
		}
	}

	/// <summary>
	/// The grid is cleared before trees and buildings mark it again. DisplayBuildable reads
	/// buildingMaxNum, so SaveBuildingData must have run first. Example for the builder text: limit
	/// 3 with one active command shows "2/3".
	/// </summary>
	private void RebuildVillage() {
		grid.SetActive(false);
		commandList.Clear();
		buildingList.Clear();
		treeList.Clear();
		isRequireUpdate = false;

		placedBuildingNum = new int[buildingMaxNum.Length];

		foreach (Transform child in buildingParent) {
			Destroy(child.gameObject);
		}

		commandCount = 0;
		foreach (VillageBuildingData data in buildingDataList) {
			if (data.command.nCommandType != (int)VillageCommandData.CommandType.NONE) {
				commandCount++;
			}
		}
		builderText.text = (commandLimit - commandCount).ToString() + "/" + commandLimit;

		DisplayBuildable();
		ClearGridState();
		PopulateTrees();
		AddExistingBuilding();
	}

	/// <summary>
	/// Set 1 is built from the constant table for every type, allowing 20 uses for ALBUM and 3 for
	/// other types. Sets sent by the server are appended to both lookups, and the table scan stops
	/// at the first null.
	/// </summary>
	private void SaveAvatarData(VillageAvatar[] va) {
		avatarSetLookup.Clear();
		avatarTypeLookup.Clear();

		for (int i = 0; i < ConstData.Instance.villageAvatarData.Length; ++i) {
			ConstVillageAvatarData avatarData = ConstData.Instance.villageAvatarData[i];

			if (avatarData == null) {
				break;
			}

			if (avatarData.nSetID == 1) {
				VillageAvatar villageAvatar = new VillageAvatar();
				villageAvatar.id = 1;
				villageAvatar.tp = avatarData.nTypeID;
				villageAvatar.nm = (avatarData.nTypeID == (int)BuildingType.ALBUM) ? 20 : 3;

				if (avatarSetLookup.ContainsKey(villageAvatar.id)) {
					avatarSetLookup[villageAvatar.id].Add(villageAvatar);
				} else {
					avatarSetLookup.Add(villageAvatar.id, new List<VillageAvatar> { villageAvatar });
				}

				if (avatarTypeLookup.ContainsKey(villageAvatar.tp)) {
					avatarTypeLookup[villageAvatar.tp].Add(villageAvatar);
				} else {
					avatarTypeLookup.Add(villageAvatar.tp, new List<VillageAvatar> { villageAvatar });
				}
			}
		}

		foreach (VillageAvatar avatar in va) {
			if (avatarSetLookup.ContainsKey(avatar.id)) {
				avatarSetLookup[avatar.id].Add(avatar);
			} else {
				avatarSetLookup.Add(avatar.id, new List<VillageAvatar> { avatar });
			}

			if (avatarTypeLookup.ContainsKey(avatar.tp)) {
				avatarTypeLookup[avatar.tp].Add(avatar);
			} else {
				avatarTypeLookup.Add(avatar.tp, new List<VillageAvatar> { avatar });
			}
		}
	}

	/// <summary>
	/// Keeps a deep clone beside the working list so changes can be detected and undone.
	/// </summary>
	private void SaveBuildingData(VillageBuildingData.ReceiveData[] bd, int[] bnu) {
		VillageBuildingData[] temp = new VillageBuildingData[bd.Length];
		temp.RecieveData(bd);

		buildingDataList = new List<VillageBuildingData>(temp);
		originalBuildingDataList = buildingDataList.ConvertAll(x => x.Clone());

		buildingMaxNum = bnu;
	}

	/// <summary>
	/// When islv is non-zero, every level from prevLv + 1 to lv gets a popup for the first avatar
	/// reward and then the first background reward at that level. It waits until the last popup
	/// created is destroyed. Example: prevLv 3 and lv 5 go through levels 4 and 5.
	/// </summary>
	private IEnumerator CheckLevelUp(int lv, int prevLv, int islv) {
		villageLevel = lv;
		villageLevelText.text = villageLevel.ToString();

		if (islv != 0) {
			for (int i = prevLv + 1; i <= villageLevel; i++) {
				LevelUpPopup levelUpPopup = null;

				for (int ii = 1; ii < ConstData.Instance.villageAvatarData.Length; ii++) {
					ConstVillageAvatarData avatarbg = ConstData.Instance.villageAvatarData[ii];

					if (avatarbg == null) {
						break;
					}

					if (avatarbg.nReqLevel == i && avatarbg.nRewardFlag == 0) {
						levelUpPopup = Instantiate(levelUpPopupPrefab);
						levelUpPopup.Init(villageLevel, i, avatarbg);
						break;
					}

				}

				for (int ii = 1; ii < ConstData.Instance.backgroundData.Length; ii++) {
					ConstBackgroundData avatarbg = ConstData.Instance.backgroundData[ii];

					if (avatarbg == null) {
						break;
					}

					if (avatarbg.nReqLevel == i && avatarbg.nRewardFlag == 0) {
						levelUpPopup = Instantiate(levelUpPopupPrefab);
						levelUpPopup.Init(villageLevel, i, avatarbg);
						break;
					}
				}

				yield return new WaitWhile(() => levelUpPopup != null);
			}
		}
	}

	/// <summary>
	/// Sends nothing unless something changed. Before sending, every entry with unique ID 0 becomes
	/// a BUILD command carrying its type, position and avatar set.
	/// </summary>
	private void SetVillageDataIfChanged() {
		bool isChanged = isRequireUpdate || originalBackground != backgroundID || !buildingDataList.SequenceEqual(originalBuildingDataList);
		if (!isChanged) {
			return;
		}

		foreach (VillageBuildingData buildingData in buildingDataList) {
			if (buildingData.nUniqueID == 0) {
				VillageCommandData command = new VillageCommandData();
				command.nCommandType = (int)VillageCommandData.CommandType.BUILD;
				command.nBuildingType = buildingData.nType;
				command.nParam1 = buildingData.nPosX;
				command.nParam2 = buildingData.nPosY;
				command.nAvatarSetID = buildingData.nAvatarID;
				commandList.Add(command);
			}
		}

		StartCoroutine(SetVillageData());
	}

	/// <summary>
	/// Every entry in buildingList is expected to carry a VillageInstitution component.
	/// </summary>
	private bool IsBuildingFinishLoading() {
		foreach (Building building in buildingList) {
			if (!building.GetComponent<VillageInstitution>().isFinish) {
				return false;
			}
		}

		return true;
	}

	#endregion
	#region APIのコルーチン処理

	/// <summary>
	/// Koban prices are fetched only for the own village. Afterwards the coroutine checks each
	/// frame until the sky and every building finish loading, then ends the initial loading state.
	/// </summary>
	public IEnumerator GetReadyCoroutine() {
		if (isSelf) {
			yield return StartCoroutine(GetKobanCommandData());
			yield return StartCoroutine(GetVillageData());
		} else {
			yield return StartCoroutine(GetVillageData());
		}

		bool isFinish = false;

		do {
			yield return null;

			if (!backgroundSky.isFinish) {
				continue;
			}

			isFinish = IsBuildingFinishLoading();
		} while (!isFinish);

		isInitialLoading = false;
	}

	/// <summary>
	/// Trees are reskinned from the backgroundID field, so callers set it before starting this. The
	/// old background child is replaced and the new one is made the first sibling.
	/// </summary>
	private IEnumerator ReadBackground(int id) {
		foreach (VillageInstitution tree in treeList) {
			tree.SetResource(ConstData.Instance.backgroundData[backgroundID].nSetID, 12);
		}

		ResourceManager<GameObject, GameObject>.ResourceReadAsync reader = VillageBackgroundReader.Instance.Get(id);

		while (!reader.IsFinish()) {
			yield return null;
		}

		foreach (Transform child in villageParent) {
			if (child.name.Contains("bg_village_")) {
				Destroy(child.gameObject);
				break;
			}
		}

		GameObject background = Instantiate(reader.resource, villageParent);
		background.transform.SetSiblingIndex(0);
	}

	private IEnumerator GetKobanCommandData() {
		int[] kobanRequest = { 11, 12 };

		AsyncProcess process = new AsyncProcess(new AsyncProcess_Network<NetworkSendData_GetKobanCommand, NetworkReceiveData_GetKobanCommand>(new NetworkSendData_GetKobanCommand(kobanRequest)));

		yield return process.WaitEnd();

		if (!process.isSuccess) {
			CationGameController.Instance.SceneReply_Error_GotoTitle(process.m_nErrorCode);
		} else {
			AsyncProcess_ResultData_Network<NetworkReceiveData_GetKobanCommand> resultData = process.GetResult(0) as AsyncProcess_ResultData_Network<NetworkReceiveData_GetKobanCommand>;

			foreach (KobanCommandData.NetworkData data in resultData.recieveData.cd) {
				KobanCommandData kobanCommand = new KobanCommandData();
				kobanCommand.RecieveData(data);
				kobanCommandLookup.Add((KobanCommandType)kobanCommand.nId, kobanCommand);
			}
		}
	}

	/// <summary>
	/// Full refresh from the server. The prices, slots and builder limit must be stored before
	/// RebuildVillage reads them. Example for serverTimeDiff: local 12:00:05 against a server time
	/// of 12:00:00 gives +5 s.
	/// </summary>
	private IEnumerator GetVillageData() {
		AsyncProcess process = new AsyncProcess(new AsyncProcess_Network<NetworkSendData_GetVillageData, NetworkReceiveData_GetVillageData>(new NetworkSendData_GetVillageData(OTHER_PLAYER_UID)));

		yield return process.WaitEnd();

		if (!process.isSuccess) {
			CationGameController.Instance.SceneReply_Error_GotoTitle(process.m_nErrorCode);
		} else {
			AsyncProcess_ResultData_Network<NetworkReceiveData_GetVillageData> resultData = process.GetResult(0) as AsyncProcess_ResultData_Network<NetworkReceiveData_GetVillageData>;

			avatarSetLookup.Clear();
			avatarTypeLookup.Clear();

			SaveAvatarData(resultData.recieveData.va);
			backgroundInventory = resultData.recieveData.bg;
			backgroundID = resultData.recieveData.bid;
			commandLimit = resultData.recieveData.cl;

			kobanPrice = resultData.recieveData.kbp;

			SaveBuildingData(resultData.recieveData.bd, resultData.recieveData.bnu);
			RebuildVillage();

			DisplayBackgroundStill();
			if (commandLimit >= 5) {
				addBuilder.SetActive(false);
			}

			StartCoroutine(ReadBackground(backgroundID));
			backgroundSky.resourceID = backgroundID;
			originalBackground = backgroundID;
			// Parsed with the invariant culture so the fixed "yyyy/MM/dd HH:mm:ss" format reads
			// the same on every device locale.
			serverTimeDiff = System.DateTime.Now - System.DateTime.ParseExact(resultData.recieveData.str_now, "yyyy/MM/dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);

			StartCoroutine(CheckLevelUp(resultData.recieveData.lv, resultData.recieveData.prlv, resultData.recieveData.islv));
		}
	}

	/// <summary>
	/// Sends the background, the pending commands and the full building list. With isRebuild false
	/// the fade and progress display are skipped and the response is not applied. Otherwise the
	/// village is rebuilt from the response, much as in GetVillageData.
	/// </summary>
	private IEnumerator SetVillageData(bool isRebuild = true) {
		VillageCommandData.SendData[] commandSendData = commandList.ToArray().CreateSendData<VillageCommandData, VillageCommandData.SendData>();
		VillageBuildingData.SendData[] buildingSendData = buildingDataList.ToArray().CreateSendData<VillageBuildingData, VillageBuildingData.SendData>();

		AsyncProcess process = new AsyncProcess(new AsyncProcess_Network<NetworkSendData_SetVillageData, NetworkReceiveData_GetVillageData>(new NetworkSendData_SetVillageData(backgroundID, commandSendData, buildingSendData)));
		process.m_isFade = isRebuild;
		process.m_isShowProgress = isRebuild;

		yield return process.WaitEnd();

		if (!process.isSuccess) {
			CationGameController.Instance.SceneReply_Error_GotoTitle(process.m_nErrorCode);
		} else if (isRebuild) {
			AsyncProcess_ResultData_Network<NetworkReceiveData_GetVillageData> resultData = process.GetResult(0) as AsyncProcess_ResultData_Network<NetworkReceiveData_GetVillageData>;

			avatarSetLookup.Clear();
			avatarTypeLookup.Clear();

			SaveAvatarData(resultData.recieveData.va);
			backgroundInventory = resultData.recieveData.bg;
			backgroundID = resultData.recieveData.bid;
			originalBackground = backgroundID;
			commandLimit = resultData.recieveData.cl;

			SaveBuildingData(resultData.recieveData.bd, resultData.recieveData.bnu);
			RebuildVillage();

			DisplayBackgroundStill();

			StartCoroutine(CheckLevelUp(resultData.recieveData.lv, villageLevel, resultData.recieveData.islv));
		}
	}

	/// <summary>
	/// Sends and rebuilds first, then confirms the demolition by name.
	/// </summary>
	private IEnumerator HideBuilding(VillageBuildingData buildingData) {
		yield return StartCoroutine(SetVillageData());
		KTUIRoot.Confirm(LocalizationManager.GetValue("MSG_VILLAGE_DEMOLISH"), string.Format(LocalizationManager.GetValue("MSG_VILLAGE_DIALOGBODY_FACILITY_DEMOLISH_YN_YES"), buildingData.GetName()), "MSG_GENERAL_CLOSE", TextAlignmentOptions.Center, SE_ID.Default);
	}

	/// <summary>
	/// Drops queued buildings whose resource is already at its cap. For resource IDs 1 to 5 that
	/// means the matching player property is at 99999 or more; for ID 8 zeni, and ID 7 lottery
	/// points, at 9999999 or more. The notice is shown once. A single collect instead focuses the
	/// building and abandons the queue.
	/// </summary>
	private IEnumerator CollectResource(bool isCollectAll) {
		bool shown = false;
		for (int i = 0; i < resourceCollectedBuilding.Count; ) {
			ResourceBuilding resourceBuilding = resourceBuildingList.Find(x => x.uniqueID == resourceCollectedBuilding[i]);
			if ((resourceBuilding.resourceID >= 1 && resourceBuilding.resourceID <= 5 && GameData.Instance.playerData.GetProperty(resourceBuilding.resourceID - 1) >= 99999) || (resourceBuilding.resourceID == 8 && GameData.Instance.playerData.nZeni >= 9999999) || (resourceBuilding.resourceID == 7 && GameData.Instance.playerData.nLotteryPoint >= 9999999)) {
				Building building = resourceBuilding.GetComponent<Building>();
				if (!shown) {
					KTUIConfirm.Blocked confirm = new KTUIConfirm.Blocked();
					yield return confirm.Confirm(LocalizationManager.GetValue("MSG_VILLAGE_DIALOGBODY_RESOURCE_MAXED"), building.BuildingData.GetName(), null, KTUIYesNo.ButtonID.Yes);
					shown = true;
				}
				if (!isCollectAll) {
					OnBuildingSelect(building, building.BuildingData);
					resourceCollectedBuilding.Clear();
					yield break;
				} else {
					// The index is not advanced after a removal, because the next ID shifts into
					// this slot.
					resourceCollectedBuilding.RemoveAt(i);
				}
			} else {
				i++;
			}
		}

		// Nothing is sent when every queued building was full.
		if (resourceCollectedBuilding.Count == 0) {
			yield break;
		}

		isCollecting = true;
		NetworkSendData_CollectResource sendData = new NetworkSendData_CollectResource(resourceCollectedBuilding.ToArray());
		AsyncProcess process = new AsyncProcess(new AsyncProcess_Network<NetworkSendData_CollectResource, NetworkReceiveData_CollectResource>(sendData));
		process.m_isFade = false;
		process.m_isShowProgress = false;

		yield return process.WaitEnd();

		if (!process.isSuccess) {
			CationGameController.Instance.SceneReply_Error_GotoTitle(process.m_nErrorCode);
		} else {
			AsyncProcess_ResultData_Network<NetworkReceiveData_CollectResource> resultData = process.GetResult(0) as AsyncProcess_ResultData_Network<NetworkReceiveData_CollectResource>;
			// The bid, ra and rc arrays of the response are parallel, one entry per collected
			// building.
			for (int i = 0; i < resultData.recieveData.bid.Length; i++) {
				ResourceBuilding resourceBuilding = resourceBuildingList.Find(x => x.uniqueID == resultData.recieveData.bid[i]);
				resourceBuilding.UpdateResource(resultData.recieveData.ra[i], resultData.recieveData.rc[i]);
			}
			GameData.Instance.RecieveData(resultData.recieveData.gd);

			resourceCollectedBuilding.Clear();
		}
		isCollecting = false;
	}

	/// <summary>
	/// Collects a spa visitor: refreshes that building from the returned data, then plays the card
	/// splash and shows the visitor popup when it ends.
	/// </summary>
	private IEnumerator CollectVisitorResource(int buildingUniqueID) {
		isCollecting = true;
		NetworkSendData_CollectVisitorResource sendData = new NetworkSendData_CollectVisitorResource(buildingUniqueID);
		AsyncProcess process = new AsyncProcess(new AsyncProcess_Network<NetworkSendData_CollectVisitorResource, NetworkReceiveData_CollectVisitorResource>(sendData));
		process.m_isFade = false;
		process.m_isShowProgress = false;

		yield return process.WaitEnd();

		if (!process.isSuccess) {
			CationGameController.Instance.SceneReply_Error_GotoTitle(process.m_nErrorCode);
		} else {
			AsyncProcess_ResultData_Network<NetworkReceiveData_CollectVisitorResource> resultData = process.GetResult(0) as AsyncProcess_ResultData_Network<NetworkReceiveData_CollectVisitorResource>;

			cardSplash.Init(resultData.recieveData.cid, false);
			Building spaBuilding = buildingList.Find(x => x.BuildingData.nUniqueID == buildingUniqueID);
			spaBuilding.BuildingData.RecieveData(resultData.recieveData.vb);
			spaBuilding.GetComponent<SpaBuilding>().UpdateResource(spaBuilding.BuildingData.resourceCollected, spaBuilding.BuildingData.nVisitingCardID);
			GameData.Instance.RecieveData(resultData.recieveData.gd);

			string catName = ConstData.Instance.cardData[resultData.recieveData.cid].GetCatName();
			StartCoroutine(cardSplash.StartAnimation(
				() => {
					Instantiate(visitorPopupPrefab).Init(spaBuilding.BuildingData, catName, resultData.recieveData.rt, resultData.recieveData.ra);
				}
			));
		}
		isCollecting = false;
	}

	/// <summary>
	/// Pays to finish the building's command at once, then rebuilds from the returned data. The
	/// confirmation shows the passed data's nLevel and nLevel + 1 before checking for village
	/// level-ups.
	/// </summary>
	private IEnumerator VillageFinishCommand(VillageBuildingData buildingData) {
		AsyncProcess process = new AsyncProcess(new AsyncProcess_Network<NetworkSendData_VillageFinishCommand, NetworkReceiveData_VillageFinishCommand>(new NetworkSendData_VillageFinishCommand(buildingData.command.nCommandID)));

		yield return process.WaitEnd();

		if (!process.isSuccess) {
			CationGameController.Instance.SceneReply_Error_GotoTitle(process.m_nErrorCode);
		} else {
			AsyncProcess_ResultData_Network<NetworkReceiveData_VillageFinishCommand> resultData = process.GetResult(0) as AsyncProcess_ResultData_Network<NetworkReceiveData_VillageFinishCommand>;

			avatarSetLookup.Clear();
			avatarTypeLookup.Clear();

			SaveAvatarData(resultData.recieveData.va);
			backgroundInventory = resultData.recieveData.bl;
			SaveBuildingData(resultData.recieveData.bd, resultData.recieveData.bnu);

			RebuildVillage();

			DisplayBackgroundStill();

			GameData.Instance.RecieveData(resultData.recieveData.gd);

			KTUIConfirm.Blocked confirm = new KTUIConfirm.Blocked();
			yield return confirm.Confirm(string.Format(LocalizationManager.GetValue("MSG_VILLAGE_DIALOGBODY_FACILITY_INSTANT_YN_YES"), buildingData.GetName(), buildingData.nLevel, buildingData.nLevel + 1), LocalizationManager.GetValue("MSG_VILLAGE_DIALOGHEADER_FACILITY_INSTANT"), null, KTUIYesNo.ButtonID.Yes);

			StartCoroutine(CheckLevelUp(resultData.recieveData.lv, villageLevel, resultData.recieveData.islv));
		}
	}

	/// <summary>
	/// The village is reverted only when sc is non-zero; clearing the command lets RebuildVillage
	/// free its builder in the count.
	/// </summary>
	private IEnumerator VillageCancelCommand(VillageBuildingData buildingData) {
		AsyncProcess process = new AsyncProcess(new AsyncProcess_Network<NetworkSendData_VillageCancelCommand, NetworkReceiveData_VillageCancelCommand>(new NetworkSendData_VillageCancelCommand(buildingData.command.nCommandID)));

		yield return process.WaitEnd();

		if (!process.isSuccess) {
			CationGameController.Instance.SceneReply_Error_GotoTitle(process.m_nErrorCode);
		} else {
			AsyncProcess_ResultData_Network<NetworkReceiveData_VillageCancelCommand> resultData = process.GetResult(0) as AsyncProcess_ResultData_Network<NetworkReceiveData_VillageCancelCommand>;

			if (resultData.recieveData.sc != 0) {
				buildingData.command.nCommandType = 0;
				RebuildVillage();

				KTUIRoot.Confirm(LocalizationManager.GetValue("MSG_VILLAGE_DIALOGHEADER_FACILITY_STOP"), LocalizationManager.GetValue("MSG_VILLAGE_DIALOGBODY_FACILITY_STOP_YN_YES"), "MSG_GENERAL_CLOSE", TextAlignmentOptions.Center, SE_ID.Default);
			}
		}
	}

	/// <summary>
	/// Stores the new slot counts and refreshes the buildable list. The dialog shows the increase
	/// as the new maximum minus one and the maximum, so a maximum of 3 reads 2 to 3.
	/// </summary>
	private IEnumerator VillageIncreaseBuilding(int buildingType) {
		AsyncProcess process = new AsyncProcess(new AsyncProcess_Network<NetworkSendData_VillageIncreaseBuilding, NetworkReceiveData_VillageIncreaseBuilding>(new NetworkSendData_VillageIncreaseBuilding(buildingType)));

		yield return process.WaitEnd();

		if (!process.isSuccess) {
			CationGameController.Instance.SceneReply_Error_GotoTitle(process.m_nErrorCode);
		} else {
			AsyncProcess_ResultData_Network<NetworkReceiveData_VillageIncreaseBuilding> resultData = process.GetResult(0) as AsyncProcess_ResultData_Network<NetworkReceiveData_VillageIncreaseBuilding>;

			buildingMaxNum = resultData.recieveData.bnu;
			GameData.Instance.RecieveData(resultData.recieveData.gd);
			DisplayBuildable();

			string name = LocalizationManager.GetValue("MSG_VILLAGE_FACILITY_" + buildingType.ToString("00"));
			KTUIRoot.Confirm(LocalizationManager.GetValue("MSG_VILLAGE_DIALOGHEADER_FACILITY_INCREASE"),
				string.Format(LocalizationManager.GetValue("MSG_VILLAGE_DIALOGBODY_FACILITY_INCREASE_YN_YES"), name, name, buildingMaxNum[buildingType] - 1, buildingMaxNum[buildingType]),
				"MSG_GENERAL_CLOSE", TextAlignmentOptions.Center, SE_ID.Default);
		}
	}

	/// <summary>
	/// Stores the new builder count, refreshes the free/total text, and hides the add button at
	/// five or more.
	/// </summary>
	private IEnumerator VillageIncreaseBuildCat() {
		AsyncProcess process = new AsyncProcess(new AsyncProcess_Network<NetworkSendData_VillageIncreaseBuildCat, NetworkReceiveData_VillageIncreaseBuildCat>(new NetworkSendData_VillageIncreaseBuildCat()));

		yield return process.WaitEnd();

		if (!process.isSuccess) {
			CationGameController.Instance.SceneReply_Error_GotoTitle(process.m_nErrorCode);
		} else {
			AsyncProcess_ResultData_Network<NetworkReceiveData_VillageIncreaseBuildCat> resultData = process.GetResult(0) as AsyncProcess_ResultData_Network<NetworkReceiveData_VillageIncreaseBuildCat>;

			commandLimit = resultData.recieveData.cl;
			builderText.text = (commandLimit - commandCount).ToString() + "/" + commandLimit;

			GameData.Instance.RecieveData(resultData.recieveData.gd);

			if (commandLimit >= 5) {
				addBuilder.SetActive(false);
			}

			KTUIRoot.Confirm(LocalizationManager.GetValue("MSG_VILLAGE_DIALOGHEADER_BUILDER_INCREASE"), string.Format(LocalizationManager.GetValue("MSG_VILLAGE_DIALOGBODY_BUILDER_INCREASE_YN_YES"), commandLimit - 1, commandLimit), "MSG_GENERAL_CLOSE", TextAlignmentOptions.Center, SE_ID.Default);
		}
	}
	/// <summary>
	/// Marks a first-view tutorial as seen on the server and stores the updated game data.
	/// </summary>
	private IEnumerator ClearFirstView(TutorialFirstView firstView)
	{
		AsyncProcess process = new AsyncProcess(new AsyncProcess_Network<NetworkSendData_ViewSceneClear, NetworkReceiveData_ViewSceneClear>(new NetworkSendData_ViewSceneClear(firstView)));

		yield return process.WaitEnd();

		if (process.isSuccess)
		{
			AsyncProcess_ResultData_Network<NetworkReceiveData_ViewSceneClear> resultData = process.GetResult(0) as AsyncProcess_ResultData_Network<NetworkReceiveData_ViewSceneClear>;
			GameData.Instance.RecieveData(resultData.recieveData.gd);
		}
		else
		{
			CationGameController.Instance.SceneReply_Error_GotoTitle(process.m_nErrorCode);
		}
	}
	#endregion

}
