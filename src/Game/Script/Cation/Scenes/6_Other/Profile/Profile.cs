/*
 * Loads one player's profile from the server and shows it, including name, intro, level, login
 * days, helper card and skills, follow controls and a ranking list. GetReady starts getProfile,
 * which sends the static pId, builds a ProfileData from the reply and calls updateProfileDisplay.
 * Name and intro edits and follow changes each run their own network coroutine, then redraw
 * through the same method. OnPushButton routes button names to these actions. pId and backScene
 * are static fields that are read here, so they are set from outside before the scene runs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using Helper;

/// <summary>
/// プロフィール.
/// </summary>
public class Profile : SceneMainBase
{
	/// <summary>
	/// Scene that "Back" returns to: None and CationHome both go through SceneReply_CationHome, and
	/// any other value is passed to ChangeScene.
	/// </summary>
	public static CationGameController.GameScene backScene;


	#region プロフィールパラメーター

	// タブ選択で制御するオブジェクト。
	[SerializeField] private GameObject[] selectedTabButtons;

	// リーダー名前
	[SerializeField] private TextMeshProUGUI leaderName;

	// 自己紹介
	[SerializeField] private TextMeshProUGUI selfIntro;

	// 称号
	[SerializeField] private LocalizationResponder title;

	// プレイヤーID
	[SerializeField] private TextMeshProUGUI playerId;

	// レベル
	[SerializeField] private TextMeshProUGUI level;

	// ログイン日数
	[SerializeField] private LocalizationResponder accumLoginDays;

	// 経験値表示
	[SerializeField] private GameObject expDisplay;

	// 次のレベルまで
	[SerializeField] private TextMeshProUGUI toNextLevel;

	// 経験値バー
	[SerializeField] private RectTransform expBar;
	/// <summary>
	/// Its width counts as a full bar, and expBar is sized as a fraction of it.
	/// </summary>
	[SerializeField] private RectTransform expBarBase;

	// Bgのサイズ
	[SerializeField] private RectTransform nameBg;
	/// <summary>
	/// Resized together with nameBg in updateProfileDisplay: 419 wide on the player's own profile,
	/// 355 on anyone else's.
	/// </summary>
	[SerializeField] private RectTransform introBg;
	[SerializeField] private RectTransform titleBg;

	// ボタンのオブジェクト
	[SerializeField] private KTUIButton nameEditButton;

	[SerializeField] private KTUIButton introEditButton;

	[SerializeField] private KTUIButton titleEditButton;

	[SerializeField] private CardFace helperCardFace;

	[SerializeField] private TextMeshProUGUI helperCardName;

	[SerializeField] private Transform skillList;

	[SerializeField] private GameObject changeHelperButton;

	/// <summary>
	/// Cloned three times under skillList in OnAwake.
	/// </summary>
	[SerializeField] private ProfileSkillItem profileSkillTemplate;

	[SerializeField] private KTUIButton followerRemoveButton;

	[SerializeField] private KTUIButton followButton;

	[SerializeField] private KTUIButton unfollowButton;

	[SerializeField] private KTUIButton villageButton;
	[SerializeField] private FollowStatusIcon followStatusIcon;

	private enum ProfileTab
	{
		INFO,
		ACHIEVEMENT,
		BATTLE_REPORT,
		EVENT,
	}


	#endregion プロフィールパラメーター


	#region プロフィールデータ
	/// <summary>
	/// Id sent with the profile request; null, empty or "0" marks the player's own profile in
	/// updateProfileDisplay.
	/// </summary>
	public static string pId;

	private ProfileData profile;

	/// <summary>
	/// Recomputed from pId on each redraw and read by the CardFaceLarge button to set isOwnCard.
	/// </summary>
	private bool isSelf = false;
	#endregion プロフィールデータ

	/// <summary>
	/// Hidden skill items ready for reuse, filled in OnAwake and with items that a redraw hides.
	/// </summary>
	private List<ProfileSkillItem> skillItemPool;

	public GameObject playerProfileCard;
	public GameObject rankingProfileCard;
	public ProfileRankingItem masterProfileRankingItem;
	public Transform rankingContent;

	/// <summary>
	/// The three clones become children of skillList, so the first redraw's foreach finds them, and
	/// they also go into skillItemPool.
	/// </summary>
	protected override void	OnAwake()
	{
		base.OnAwake();
		skillItemPool = new List<ProfileSkillItem>();
		for (int i = 0; i < 3; i++)
		{
			skillItemPool.Add(Instantiate(profileSkillTemplate, skillList));
		}
	}
	
	/// <summary>
	/// getProfile clears isInitialLoading when it ends, whether the request succeeds or fails.
	/// </summary>
	protected override void	GetReady()
	{
		StartCoroutine(getProfile());
	}

	/// <summary>
	/// Runs as a coroutine so the confirm dialogs can be awaited; names it does not know, and
	/// "TitleEdit", do nothing.
	/// </summary>
	public IEnumerator OnPushButton(string name)
	{
		switch (name)
		{
			case "Back":
				switch (backScene)
				{
					case CationGameController.GameScene.None:
					case CationGameController.GameScene.CationHome:
						CationGameController.Instance.SceneReply_CationHome();
						break;
					default:
						CationGameController.Instance.ChangeScene(backScene);
						break;
				}
				break;

			case "ChangeSupport":
				CationGameController.Instance.SceneReply_ManageCard();
				break;

			case "TitleEdit":
				break;

			case "IntroEdit":
				StartCoroutine(editIntro());
				break;

			case "LeaderNameEdit":
				StartCoroutine(editName());
				break;

			case "FollowButton":
			case "UnfollowButton":
				// Follow and Unfollow share one branch, and the current isFollowing picks the
				// dialog text. On yes, the empty first id makes toggleFollowStatus flip the follow
				// flags. That call is started and not awaited.
				KTUIYesNo.Blocked yesNo = new KTUIYesNo.Blocked();
				if (profile.isFollowing)
				{
					yield return yesNo.YesNo(string.Format(LocalizationManager.instance.GetLocalizedValue("MSG_PLAYER_DIALOGBODY_UNFOLLOW_YN"), profile.name));
				}
				else
				{
					yield return yesNo.YesNo(string.Format(LocalizationManager.instance.GetLocalizedValue("MSG_PLAYER_DIALOGBODY_FOLLOW_YN"), profile.name));
				}
				if (yesNo.isYes)
				{
					StartCoroutine(toggleFollowStatus(string.Empty, profile.uid));
				}
				break;

			case "RemoveFollowerButton":
				// Only acts when the shown player follows the local player. The toggle request is
				// awaited before the result dialog, with the profile uid as follower and an empty
				// followed id.
				KTUIYesNo.Blocked yesNo2 = new KTUIYesNo.Blocked();
				if (profile.isFollower)
				{
					yield return yesNo2.YesNo(LocalizationManager.instance.GetLocalizedValue("MSG_PLAYER_DIALOGBODY_REMOVEFOLLOWER_YN"));
					if (yesNo2.isYes)
					{
						yield return StartCoroutine(toggleFollowStatus(profile.uid, string.Empty));
						KTUIConfirm.Blocked confirmed = new KTUIConfirm.Blocked();
						yield return confirmed.Confirm(
									LocalizationManager.instance.GetLocalizedValue("MSG_PLAYER_DIALOGBODY_REMOVEFOLLOWER_YN_YES"),
									LocalizationManager.instance.GetLocalizedValue("MSG_PLAYER_PUBLICPROFILE_REMOVEFOLLOWER"));
					}
				}
				break;
			case "GoVillageButton":
				// The village opens only at level 7 or above; below that a locked message shows
				// the player's name.
				if (profile.level >= 7)
				{
					CationGameController.Instance.SceneReply_VillageOthers(profile.uid, profile.name, profile.level);
				}
				else
				{
					KTUIRoot.Confirm(LocalizationManager.GetValue("MSG_GENERAL_VILLAGE")
						, string.Format(LocalizationManager.GetValue("MSG_VILLAGE_DIALOGBODY_VILLAGE_LOCKED"), profile.name));
				}
				break;

			case "CardFaceLarge":
				var cardDetail = KTUIRoot.CardDetail(profile.helperCard);
				cardDetail.isOwnCard = isSelf;
				break;

			case "RankingButton":
				// The ranking card and the player info card swap visibility; the other button
				// swaps them back.
				playerProfileCard.SetActive(false);
				rankingProfileCard.SetActive(true);
				break;

			case "PlayerInfoButton":
				playerProfileCard.SetActive(true);
				rankingProfileCard.SetActive(false);
				break;
			default:
				break;
		}

	}

	/// <summary>
	/// Shows a fade and a progress indicator. On failure it hands the error code to
	/// SceneReply_Error_GotoTitle, so nothing is drawn.
	/// </summary>
	private IEnumerator getProfile()
	{
		AsyncProcess profileRequest = new AsyncProcess(
				new AsyncProcess_Network<NetworkSendData_GetProfile, ProfileData.NetworkData>(new NetworkSendData_GetProfile(pId))
		);
		profileRequest.m_isFade = true;
		profileRequest.m_isShowProgress = true;

		yield return profileRequest.WaitEnd();
		if (profileRequest.isSuccess)
		{
			var ret = (profileRequest.GetResult()) as AsyncProcess_ResultData_Network<ProfileData.NetworkData>;
			profile = new ProfileData(ret.recieveData);
			updateProfileDisplay();
		}
		else
		{
			// エラー.
			CationGameController.Instance.SceneReply_Error_GotoTitle(profileRequest.m_nErrorCode, true);
		}

		isInitialLoading = false;
	}

	/// <summary>
	/// Cancelling or leaving the name unchanged sends nothing. Otherwise the request carries only
	/// the name field.
	/// </summary>
	private IEnumerator editName()
	{
		KTUITextEditDialog.Blocked nameEdit = new KTUITextEditDialog.Blocked();

		yield return StartCoroutine(nameEdit.PromptTextInputWithLabels("MSG_GENERAL_PLAYER_NAME", "MSG_PLAYER_DIALOGBODY_ENTER_NAME", profile.name, 10));
		if (nameEdit.isCancelled)
			yield break;

		if (nameEdit.value != profile.name)
		{
			NetworkSendData_UpdateProfile reqData = new NetworkSendData_UpdateProfile();
			reqData.name = nameEdit.value;
			yield return StartCoroutine(updateProfile(reqData));
		}
	}
	/// <summary>
	/// Same flow as editName, but for the intro, with only cmt filled.
	/// </summary>
	private IEnumerator editIntro()
	{
		KTUITextEditDialog.Blocked introEdit = new KTUITextEditDialog.Blocked();

		yield return StartCoroutine(introEdit.PromptTextInputWithLabels("MSG_GENERAL_SELF_INTRODUCTION", "MSG_PLAYER_DIALOGBODY_ENTER_INTRODUCTION", profile.selfIntro, 20));
		if (introEdit.isCancelled)
			yield break;
		
		if (introEdit.value != profile.selfIntro)
		{
			NetworkSendData_UpdateProfile reqData = new NetworkSendData_UpdateProfile();
			reqData.cmt = introEdit.value;
			yield return StartCoroutine(updateProfile(reqData));
		}
	}

	private IEnumerator editDisplayTitle()
	{
		yield return null;

		NetworkSendData_UpdateProfile reqData = new NetworkSendData_UpdateProfile();
		reqData.tt = profile.displayTitle.id;
	}

	/// <summary>
	/// Shows progress without a fade. On success the whole profile is rebuilt from the reply and
	/// redrawn, and the new name is copied into GameData playerData. A failure goes to the same
	/// error path as loading.
	/// </summary>
	private IEnumerator	updateProfile(NetworkSendData_UpdateProfile reqData)
	{
		AsyncProcess updateReq = new AsyncProcess(
				new AsyncProcess_Network<NetworkSendData_UpdateProfile, ProfileData.NetworkData>(reqData)
		);
		updateReq.m_isFade = false;
		updateReq.m_isShowProgress = true;

		yield return updateReq.WaitEnd();
		if (updateReq.isSuccess)
		{
			var ret = updateReq.GetResult() as AsyncProcess_ResultData_Network<ProfileData.NetworkData>;
			profile = new ProfileData(ret.recieveData);
			updateProfileDisplay();

			GameData.Instance.playerData.name = profile.name;
		}
		else
		{
			// エラー.
			CationGameController.Instance.SceneReply_Error_GotoTitle(updateReq.m_nErrorCode, true);
		}
	}

	/// <summary>
	/// An empty followerId means the local player's follow of followedId. An empty followedId means
	/// removing followerId as a follower.
	/// </summary>
	private IEnumerator toggleFollowStatus(string followerId, string followedId)
	{
		if (followerId == string.Empty && followedId == null)
		{
			yield return null;
		}
		AsyncProcess toggleReq = new AsyncProcess(new AsyncProcess_Network<NetworkSendData_ToggleFollowStatus, NetworkReceiveData_ToggleFollowStatus>(
				new NetworkSendData_ToggleFollowStatus {p_uid = followerId, t_uid = followedId}
		));
		// Chained assignment turns on both fade and progress.
		toggleReq.m_isFade = toggleReq.m_isShowProgress = true;
		
		yield return toggleReq.WaitEnd();
		if (toggleReq.isSuccess)
		{
			var ret = toggleReq.GetResult() as AsyncProcess_ResultData_Network<NetworkReceiveData_ToggleFollowStatus>;
			var r = ret.recieveData;
			if (r.istg != 0)
			{//トグルがなされてなかったら表示更新を行わない
				if (followerId == string.Empty)
				{
					// canFollow is always the opposite of the new isFollowing, so exactly one of
					// the follow and unfollow buttons shows after the redraw.
					profile.isFollowing = !profile.isFollowing;
					profile.canFollow = !profile.isFollowing;
				}
				else if (followedId == string.Empty)
				{
					// Removal only clears the flag; there is no branch to set it back.
					profile.isFollower = false;
				}
				updateProfileDisplay();
			}
		}
	}

	private void updateProfileDisplay()
	{
		// Every redraw recomputes this from pId.
		isSelf = pId == null || pId == string.Empty || pId == "0";

		// Edit buttonの表示制御.
		nameEditButton.gameObject.SetActive(isSelf);
		introEditButton.gameObject.SetActive(isSelf);
		changeHelperButton.SetActive(isSelf);
		nameBg.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, isSelf ? 419f : 355f);
		introBg.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, isSelf ? 419f : 355f);

		// Follow controls, the village button and the status icon show only on other players'
		// profiles; each button also needs its own flag.
		followerRemoveButton.gameObject.SetActive(!isSelf && profile.isFollower);
		followButton.gameObject.SetActive(!isSelf && profile.canFollow);
		unfollowButton.gameObject.SetActive(!isSelf && profile.isFollowing);
		villageButton.gameObject.SetActive(!isSelf);
		followStatusIcon.gameObject.SetActive(!isSelf);
		if (!isSelf)
		{
			followStatusIcon.isFollow = profile.isFollowing;
			followStatusIcon.isFollower = profile.isFollower;
		}

		leaderName.text = profile.name.EscapeRichText();
		playerId.text = profile.uid;
		selfIntro.text = profile.selfIntro.EscapeRichText();
		level.text = profile.level.ToString();

		// The key is set only when there is no title; a profile with a title leaves the responder
		// as it was.
		if(profile.displayTitle == null){
			title.key = "MSG_GENERAL_NONE_NOTHING";
		}
		accumLoginDays.setKey("MSG_GENERAL_NTH_DAY", new object[]{profile.numLoginDays});

		// Experience bar.
		expDisplay.SetActive(isSelf);
		if (isSelf)
		{
			// Level and exp come from local GameData, not from the fetched profile, which is why
			// this block runs only on the player's own profile.
			var ly = GameData.Instance.playerData.nLevel;
			var ex = GameData.Instance.playerData.nExp;

			// このレベルで獲得したEXPを計算する.
			int prevTotalExp = 0;
			// Adds up the exp needed by every earlier level. For example, with ly 3 and entries
			// 10, 20 and 30, prevTotalExp is 60, so a total of 75 leaves 15 earned at this level.
			for (int i = 0; i < ly; ++i)
			{
				prevTotalExp += ConstData.Instance.playerLevelData[i].nExp;
			}
			ex -= prevTotalExp;

			// At max level there is no next entry to read, so the text is "-" and the bar is full.
			if (ly == GameData.Instance.playerData.nMaxLevel)
			{
				toNextLevel.text = "-";
				expBar.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, expBarBase.rect.width);
			}
			else
			{
				// Continuing the example, if entry 3 is 40 the text shows 25 and the bar gets
				// 15/40 of the base width. The float width keeps the division from rounding down
				// to zero.
				var maxEx = ConstData.Instance.playerLevelData[ly].nExp;
				toNextLevel.text = (maxEx - ex).ToString();
				expBar.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, ex * expBarBase.rect.width / maxEx);
			}
		}

		// Card face, name and skills are drawn only when a helper card exists.
		if (profile.helperCard != null)
		{
		helperCardFace.SetCardFace(profile.helperCard, false);
		helperCardFace.UpdateLevel();
		helperCardName.text = profile.helperCard.catName;

		// Skill list.
		profile.helperCard.nSkillIndex = profile.helperCard.nSkillIndex == null
			? new int[3] : profile.helperCard.nSkillIndex;

		// Activate/Instantiate as enough.
		int availableCount = 0;
		// A null skill array was replaced above by three zeros, so three items are set up with id
		// 0.
		int skillCount = profile.helperCard.nSkillIndex.Length;
		// The first skillCount children get ids in order; any children past that are hidden and
		// added back to the pool.
		foreach (Transform skill in skillList)
		{
			if (availableCount >= skillCount)
			{
				skill.gameObject.SetActive(false);
				skillItemPool.Add(skill.GetComponent<ProfileSkillItem>());
				continue;
			}

			var id = profile.helperCard.nSkillIndex[availableCount++];
			skill.gameObject.SetActive(true);
			skill.GetComponent<ProfileSkillItem>().init(id);
		}

		// Create new pool member as enough.
		for (int i = availableCount; i < skillCount; ++i)
		{
			// Runs only when skillList had fewer children than skills. Items come from the front
			// of the pool and move to the end of the list. It stops when the pool is empty, so
			// those extra skills are not shown.
			var id = profile.helperCard.nSkillIndex[i];

			var skillItem = (skillItemPool.Count == 0) ? null :  skillItemPool[0];
			if (skillItem == null )
			{
				break;
			}
			skillItemPool.RemoveAt(0);

			skillItem.transform.SetAsLastSibling();
			skillItem.gameObject.SetActive(true);
			skillItem.init(id);
		}
		}

		// Ranking list.
		foreach (Transform child in rankingContent)
		{
			// Unity destroys these at the end of the frame, so this loop over the children is not
			// disturbed. The list is rebuilt with one item per ProfileRankData.
			Destroy(child.gameObject);
		}
		foreach (ProfileRankData rankData in profile.profileRankData)
		{
			ProfileRankingItem rankingItem = Instantiate(masterProfileRankingItem, rankingContent);
			rankingItem.Init(rankData);
		}
	}
}
