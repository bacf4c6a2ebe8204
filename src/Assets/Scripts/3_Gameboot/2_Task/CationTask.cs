/*
 * Drives the mission screen. After the scene starts, it fetches mission data from the server and
 * copies the five category lists out of GameData into missionLists. It derives per-tab counts into
 * missionStats and draws the selected tab by reusing or creating MissionCard children under
 * content. Button presses arrive through OnPushButton by object name, and switch tabs, flip the
 * sort order, claim one or all rewards, or leave via the static backScene. Each claim sends a
 * request, shows the claimed missions in a MissionClaimDialog, then reloads GameData and refreshes
 * the lists, badges and visible tab. All per-tab arrays are indexed by MissionType values 0 to 4.
 */
using System;
using System.Collections;
using System.Linq;
using UnityEngine;
using UnityEngine.UI.Extensions;

public class CationTask : global::SceneMainBase {
	/// <summary>
	/// Back routes on this static value, with None handled like CationHome and any unlisted scene
	/// passed straight to ChangeScene.
	/// </summary>
	public static CationGameController.GameScene backScene;

	private const int NUMTABS = 5;
	/// <summary>
	/// Starts as STARTDASH (0), the enum default, until a tab is changed; getMissions moves to
	/// NORMAL if that tab has no missions.
	/// </summary>
	private MissionType displayMissionType;
	private MissionData[][] missionLists;
	private MissionStats[] missionStats;
	/// <summary>
	/// When true, the sort in renderMissionList inverts both the claimed and cleared orderings.
	/// </summary>
	private bool shouldFlipOrder;
	/// <summary>
	/// This and the other per-tab serialized arrays are indexed by MissionType value, so each needs
	/// NUMTABS entries in enum order.
	/// </summary>
	[SerializeField] private TMPro.TMP_Text[] unclaimedCounts;
	[SerializeField] private TMPro.TMP_Text completionText;
	[SerializeField] private UnityEngine.UI.Image[] unclaimedBadges;
	[SerializeField] private UnityEngine.UI.Image[] claimedBadges;
	[SerializeField] private GameObject[] missionTabs;
	[SerializeField] private GameObject[] selectedTabs;
	[SerializeField] private GameObject toggledButtonImage;
	[SerializeField] private MissionClaimDialog rewardClaimDialog;
	[SerializeField] private KTUIButton claimAllButton;
	[SerializeField] private UnityEngine.UI.ScrollRect scrollRect;
	public Transform content;
	public MissionCard mission_prefab;

	/// <summary>
	/// Values double as array indexes, and requests send the value plus one as the category.
	/// </summary>
	private enum MissionType {
		STARTDASH = 0,
		NORMAL = 1,
		DAILY = 2,
		WEEKLY = 3,
		LIMITED = 4,
	}

	/// <summary>
	/// Counts for one tab; a null list gives all zeros and null entries are skipped, so numMissions
	/// can be less than the array length.
	/// </summary>
	class MissionStats {
		public int numMissions;
		public int numCompleted;
		public int numClaimed;

		public MissionStats(MissionData[] missions) {
			numMissions = numCompleted = numClaimed = 0;

			if (missions == null) return;

			foreach (var m in missions) {
				if (m == null) continue;

				numMissions++;
				if (m.isRewardCollected) numClaimed++;
				if (m.isCleared) numCompleted++;
			}
		}
	}

	override protected void OnStart() {
		base.OnStart();

		shouldFlipOrder = false;

		// Allocated here so getMissions, started from GetReady, can fill the slots by index.
		missionLists = new MissionData[NUMTABS][];
		missionStats = new MissionStats[NUMTABS];
	}

	override protected void GetReady() {
		StartCoroutine(getMissions());
	}


	/// <summary>
	/// Dispatches on the pressed object's name; mission cards and their claim buttons are both
	/// named Claim_Mission_ plus the id, so a tap on either claims through the default branch for
	/// the tab on display.
	/// </summary>
	public void OnPushButton(string name) {
		switch (name) {
		case "Back":
			switch (backScene) {
			case CationGameController.GameScene.WrestleRegist:
				CationGameController.Instance.SceneReply_WrestleRegist();
				break;

			case CationGameController.GameScene.WrestleMain:
				CationGameController.Instance.SceneReply_WrestleMain();
				break;

			case CationGameController.GameScene.EventDiff:
				CationGameController.Instance.SceneReply_EventDiff();
				break;

			case CationGameController.GameScene.DaimyoMain:
				CationGameController.Instance.SceneReply_DaimyoMain();
				break;

			case CationGameController.GameScene.EventMain:
				CationGameController.Instance.SceneReply_EventMain();
				break;

			case CationGameController.GameScene.CationHome:
			case CationGameController.GameScene.None:
				CationGameController.Instance.SceneReply_CationHome();
                    break;
                default:
				CationGameController.Instance.ChangeScene(backScene);
				break;
			}
			break;

		case "SDButton":
			changeMissionTab(MissionType.STARTDASH);
			break;

		case "NButton":
			changeMissionTab(MissionType.NORMAL);
			break;

		case "DButton":
			changeMissionTab(MissionType.DAILY);
			break;

		case "WButton":
			changeMissionTab(MissionType.WEEKLY);
			break;

		case "LButton":
			changeMissionTab(MissionType.LIMITED);
			break;

		case "ToggleButton":
			shouldFlipOrder = !shouldFlipOrder;
			toggledButtonImage.SetActive(shouldFlipOrder);
			renderMissionList();
			break;

		case "ClaimAllButton":
			StartCoroutine(claimAllRewardsForCategory(displayMissionType));
			break;

		default:
			// Mission Claim buttons are named Claim_Mission_%d where %d is the mission ID
			if (name.StartsWith("Claim_Mission_")) {
				int id;
				// Strips the prefix and parses the rest, e.g. Claim_Mission_42 gives 42; names
				// that don't parse do nothing.
				if (int.TryParse(name.Replace("Claim_Mission_", string.Empty), out id)) {
					StartCoroutine(claimMissionReward(displayMissionType, id));
					break;
				}
			}
			else {
				break;
			}
			break;
		}
	}


	/// <summary>
	/// On failure the error handler sends the player back to the title instead of drawing anything.
	/// </summary>
	private IEnumerator getMissions() {
		var loadProc = new AsyncProcess(new AsyncProcess_Network<NetworkSendData_GetData_MissionData, NetworkRecieveData_GetData>(new NetworkSendData_GetData_MissionData()));
		yield return loadProc.WaitEnd();

		if (loadProc.isSuccess) {
			var res = loadProc.GetResult(0) as AsyncProcess_ResultData_Network<NetworkRecieveData_GetData>;
			GameData.Instance.RecieveData(res.recieveData.gd);

			updateMissionListsFromGameData();

			// An empty LIMITED or STARTDASH tab falls back to NORMAL; changeMissionTab redraws, so
			// only one branch renders.
			if ((displayMissionType == MissionType.LIMITED || displayMissionType == MissionType.STARTDASH)
				&& missionLists[(int)displayMissionType].Length == 0) {
				changeMissionTab(MissionType.NORMAL);
			}
			else {
				renderMissionList();
			}
		}
		else {
			CationGameController.Instance.SceneReply_Error_GotoTitle(loadProc.m_nErrorCode, true);
		}

		// Cleared once the request finishes, whether or not it succeeded.
		isInitialLoading = false;
	}


	private IEnumerator claimMissionReward(MissionType missionType, int missionId) {
		// The request takes the category as tab index plus one, e.g. DAILY (2) is sent as 3, with
		// fade and progress display covering the wait.
		var loadProc = new AsyncProcess(new AsyncProcess_Network<NetworkSendData_ClaimMissionRewards, NetworkReceiveData_ClaimMissionRewards>(NetworkSendData_ClaimMissionRewards.ClaimReward((int)missionType + 1, missionId)));
		loadProc.m_isFade = true;
		loadProc.m_isShowProgress = true;
		yield return loadProc.WaitEnd();

		if (loadProc.isSuccess) {
			var res = loadProc.GetResult(0) as AsyncProcess_ResultData_Network<NetworkReceiveData_ClaimMissionRewards>;

			// A missing or empty id set means nothing was claimed, so no dialog is shown and
			// GameData is left as is.
			if (res.recieveData.id != null && res.recieveData.id.Length > 0) {
				updateMissions(missionType, res.recieveData);
			}
		}
		else {
			CationGameController.Instance.SceneReply_Error_GotoTitle(loadProc.m_nErrorCode, true);
		}
	}


	private IEnumerator claimAllRewardsForCategory(MissionType missionType) {
		// Same flow as claimMissionReward, but asks for every claimable reward in the category.
		var loadProc = new AsyncProcess(new AsyncProcess_Network<NetworkSendData_ClaimMissionRewards, NetworkReceiveData_ClaimMissionRewards>(NetworkSendData_ClaimMissionRewards.ClaimAll((int)missionType + 1)));
		loadProc.m_isFade = true;
		loadProc.m_isShowProgress = true;
		yield return loadProc.WaitEnd();

		if (loadProc.isSuccess) {
			var res = loadProc.GetResult(0) as AsyncProcess_ResultData_Network<NetworkReceiveData_ClaimMissionRewards>;

			if (res.recieveData.id != null && res.recieveData.id.Length > 0) {
				updateMissions(missionType, res.recieveData);
			}
		}
		else {
			CationGameController.Instance.SceneReply_Error_GotoTitle(loadProc.m_nErrorCode, true);
		}
	}




	void updateMissions(MissionType missionType, NetworkReceiveData_ClaimMissionRewards res) {
		// res.id carries one id array per tab, lined up by index with missionLists. A mission
		// counts as claimed when its bit is set, and the range checks skip ids below 1 or beyond
		// the flag array (id 0 gives (0-1)>>5 = -1).
		var claimedIdFlags = generateMissionIdFlags(res.id);

		// Get the rewards that were just claimed. id is a 1-based index so have to offset that off.
		// From our id set, get all missions whose IDs are present there
		var rewards = missionLists.Select((ml, i) => ml.Where(m => (m.id - 1) >> 5 >= 0 && (m.id - 1) >> 5 < claimedIdFlags[i].Length
			&& (claimedIdFlags[i][(m.id - 1) >> 5] & (1 << ((m.id-1) & 0x1f))) != 0)).Aggregate(Enumerable.Concat).ToArray();

		SoundManager.Instance.PlaySE(SE_ID.G_062);
		Instantiate(rewardClaimDialog).Init(rewards);

		// The claimed missions were picked out above, from the lists as they stood when the claim
		// was made, before this refresh.
		GameData.Instance.RecieveData(res.gd);
		updateMissionListsFromGameData();
		// Badges for every tab were refreshed above; the card list is redrawn only when the claim
		// was for the tab on screen.
		if (missionType == displayMissionType) {
			// A STARTDASH or LIMITED tab left empty or fully claimed gives way to NORMAL.
			if ((displayMissionType == MissionType.STARTDASH || displayMissionType == MissionType.LIMITED)
				&& (missionStats[(int)missionType].numMissions == 0
					|| missionStats[(int)missionType].numClaimed == missionStats[(int)missionType].numMissions)) {
				changeMissionTab(MissionType.NORMAL);
			}
			else {
				renderMissionList();
			}
		}
	}

	/// <summary>
	/// Generate series of bit flags for each missionId in each category.
	/// </summary>
	/// <returns>int[NUMTABS][]</returns>
	/// <param name="missionIds">Mission identifiers.</param>
	int[][] generateMissionIdFlags(int[][] missionIds) {
		// Convert mission id sets to bit flags for fast id matches
		var claimedIdFlags = missionIds.Select((ids) => {
			// Null or empty sets give an empty array, which makes every lookup for that tab miss.
			if (ids == null || ids.Length == 0) return new int[0];

			// Word count is ceil(max/32): ids {1, 33} give (33+31)>>5 = 2 words, with id 1 setting
			// bit 0 of word 0 and id 33 setting bit 0 of word 1.
			var idFlags = Enumerable.Repeat(0, ( ids.Max() + 0x1f ) >> 5).ToArray();
			foreach (var id in ids) {
				idFlags[(id-1) >> 5] |= 1 << ((id-1) & 0x1f);
			}

			return idFlags;
		}).ToArray();

		return claimedIdFlags;
	}

	void updateMissionListsFromGameData() {
		missionLists[(int)MissionType.STARTDASH] = GameData.Instance.startDashMissionList;
		missionLists[(int)MissionType.NORMAL] = GameData.Instance.missionList;
		missionLists[(int)MissionType.DAILY] = GameData.Instance.dailyMissionList;
		missionLists[(int)MissionType.WEEKLY] = GameData.Instance.weeklyMissionList;
		missionLists[(int)MissionType.LIMITED] = GameData.Instance.limitedMissionList;

		// Stats are rebuilt from the fresh lists before the badges, which read them.
		missionStats = missionLists.Select(ml => new MissionStats(ml)).ToArray();

		foreach (var missionType in Enum.GetValues(typeof(MissionType))) {
			updateCategoryButtonBadge((MissionType)missionType);
		}
	}

	void changeMissionTab(MissionType missionType) {
		// Turns off the old tab highlight before switching, so only one selected marker stays on.
		selectedTabs[(int)displayMissionType].SetActive(false);
		displayMissionType = missionType;
		selectedTabs[(int)displayMissionType].SetActive(true);
		renderMissionList();
	}

	void updateCategoryButtonBadge(MissionType missionType) {
		var stats = missionStats[(int)missionType];
		// STARTDASH hides once empty or fully claimed, LIMITED only when empty; a hidden tab also
		// hides both of its badges.
		if ((missionType == MissionType.STARTDASH && (stats.numMissions == 0 || stats.numClaimed == stats.numMissions))
			|| (missionType == MissionType.LIMITED && stats.numMissions == 0)) {
			missionTabs[(int)missionType].SetActive(false);
			unclaimedBadges[(int)missionType].gameObject.SetActive(false);
			claimedBadges[(int)missionType].gameObject.SetActive(false);
			return;
		}
		else {
			missionTabs[(int)missionType].SetActive(true);
		}

		// The unclaimed count is completed minus claimed, e.g. 5 completed and 3 claimed show 2
		// with the badge on; the claimed badge needs every mission claimed.
		unclaimedCounts[(int)missionType].text = (stats.numCompleted - stats.numClaimed).ToString();
		unclaimedBadges[(int)missionType].gameObject.SetActive(stats.numClaimed < stats.numCompleted);
		claimedBadges[(int)missionType].gameObject.SetActive(stats.numMissions > 0 && stats.numClaimed == stats.numMissions);
	}

	/// <summary>
	/// Instantiate mission objects from control data and send blank mission object to be hidden.
	/// </summary>
	void renderMissionList() {
		// Format 000 pads both counts, e.g. 7 of 25 shows 007 / 025.
		completionText.text = missionStats[(int)displayMissionType].numCompleted.ToString("000") + " / "
			+ missionStats[(int)displayMissionType].numMissions.ToString("000");

		renderMissionList(missionLists[(int)displayMissionType]);
	}

	void renderMissionList(MissionData[] mList) {
		// A null list draws nothing and hides every existing card.
		if (mList == null) mList = new MissionData[0];

		int i = 0;

		var count = mList.Length;

		// false sorts before true, so by default unclaimed missions come first, cleared ones lead
		// within them, then ascending id; flipping inverts both keys.
		mList = mList.OrderBy(a => a.isRewardCollected ^ shouldFlipOrder)
			.ThenByDescending(a => a.isCleared ^ shouldFlipOrder)
			.ThenBy(a => a.id).ToArray();

		// Existing children are reused in order and the surplus hidden; only missing cards are
		// instantiated below.
		foreach (Transform child in content) {
			if (i >= count) {
				child.gameObject.SetActive(false);
			}
			else {
				var card = child.GetComponent<MissionCard>();

				card.gameObject.SetActive(true);
				card.Init(mList[i++], gameObject);
			}
		}

		for (; i < count; i++) {
			var card = Instantiate(mission_prefab);
			card.transform.SetParent(content, false);
			card.Init(mList[i], gameObject);
		}

		// Claim-all is disabled only when no tab at all has unclaimed completions, not just the
		// one shown.
		claimAllButton.disable = missionStats.Select(s => s.numCompleted - s.numClaimed).Aggregate((c,s)=>c+s) == 0;

		scrollRect.ScrollToTop();
	}
}
