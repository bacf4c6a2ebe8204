/*
 * Drives a screen where one of up to 16 request ids is active and shows its friendship level, its
 * next affection reward and its featured request reward. OnStart restores the last choice from
 * PlayerPrefs, greys out ids whose release request is not cleared, and fills the panel through
 * SelectDaimyo. GetReady loads the available requests in a coroutine, which may end with an unlock
 * dialog. OnPushButton routes button names, and an "N" plus a number switches the active id, saves
 * it and refreshes the panel.
 */
using UnityEngine;

public class CationDaimyoController : SceneMainBase {

	public static CationDaimyoController Instance;
	public RewardPopupController masterFirstClearReward;
	public MemoriesController masterMemoriesController;
	public DaimyoRequestList daimyoRequestList;
	public GameObject nextRewardBase;
	public CardFaceIcon nextRewardFace;
	public UnityEngine.UI.Image nextRewardItem;
	public UnityEngine.UI.Image daimyoName;
	public UnityEngine.UI.Image friendshipLevel;
	public TMPro.TMP_Text friendshipValue;
	public GameObject highlightBase;
	public TMPro.TMP_Text highlightRewardText;
	public RewardItemRoundController rewardItemRound;
	public CardDetail masterCardDetail;
	private CardDetail cardDetail;

	public UnityEngine.UI.Image[] nyamons;

	/// <summary>
	/// This is the 1-based request id of the current selection, while icons and sprite tables use
	/// id minus 1.
	/// </summary>
	private int activeRequestId;

	/// <summary>
	/// Holds the next affection reward found by SelectDaimyo, or null, and the NextCard button
	/// reads its reward_id.
	/// </summary>
	private ConstAffectionRewardData affectionRewardData;

	/// <summary>
	/// A value of 7 means nothing is pending. The unlock dialog is shown after loading only when
	/// this differs from 7, and it is reset to 7 before the dialog opens.
	/// </summary>
	public static int newRequestId = 7;

	protected override void OnAwake() {
		base.OnAwake();
	}

	protected override void OnStart() {
		base.OnStart();
		SoundManager.Instance.PlayBGM(BGM_PACK_ID.G_09);

		activeRequestId = PlayerPrefs.GetInt("cdid", 0);

		// A stored 0, which is also the default for a missing key, falls back to 7, and so does
		// any value above 16.
		if (activeRequestId == 0 || activeRequestId > 16) {
			activeRequestId = 7;
		}
		
		// Icon i stands for request id i + 1. It is hidden when no request type exists, and greyed
		// when its release request is set but not yet cleared.
		for (int i = 0; i < nyamons.Length; i++)
		{
			// 現在実装している体数分の表示
			var requestType = GameData.Instance.requestTypeData.GetRequestTypeDataFromRequestId((i + 1));
			if (requestType == null)
			{
				nyamons[i].gameObject.SetActive(false);
			}
			else
			{
				// リリースフラグを制御する
				var data = ConstData.Instance.requestData[i + 1];
				if (data.release_id > 0 &&
				!GameData.Instance.playerRequestData.isRequestCleared(data.release_id))
				{
					nyamons[i].color = Color.grey;
				}
			}
		}

		SelectDaimyo();

		if (GameData.Instance.playerData.hasFinishFirstView(TutorialFirstView.DAIMYO_MAIN) == false)
		{
			var tutorialBlock = Instantiate(KTUIRoot.Instance.tutorialBlockObject);
		}
	}

	protected override void GetReady()
	{
		this.StartCoroutine(GetAvailableRequests());
	}

	private void SelectDaimyo()
	{
		// Ids are 1-based and the arrays 0-based, so id 7 uses nyamons[6] and sprite 6. The
		// friendship rank is shifted down by one in the same way.
		nyamons[activeRequestId - 1].sprite = SpriteCorrecter.GetNyamonOn(activeRequestId - 1);
		daimyoName.sprite = SpriteCorrecter.GetDaimyoNames(activeRequestId - 1);
		friendshipLevel.sprite = SpriteCorrecter.GetFriendShipLevel(GameData.Instance.daimyoRelationData.getFriendRank(activeRequestId) - 1);
		if (GameData.Instance.daimyoRelationData.isMax(activeRequestId))
		{
			friendshipValue.text = LocalizationManager.instance.GetLocalizedValue("MSG_GENERAL_MAXIMUM_EXCLAMATION_MARK");
		}
		else
		{
			// For example, a display level of 3 with a next-rank total of 10 shows 3/10.
			friendshipValue.text = GameData.Instance.daimyoRelationData.getFriendDisplayLevel(activeRequestId) + "/" + GameData.Instance.daimyoRelationData.getNextRankTotalExp(activeRequestId);
		}

		// Runs over a fixed 16 ids, so nyamons needs at least 16 entries.
		for (int i = 0; i < 16; i++)
		{
			var requestType = GameData.Instance.requestTypeData.GetRequestTypeDataFromRequestId((i + 1));
			if (requestType == null)
			{
				nyamons[i].gameObject.SetActive(false);
			}
		}

		var detailDataList = ConstData.Instance.affectionRewardData.getRewardsOfRequest(activeRequestId);

		// Reset first so that a reward from the previously selected id never lingers. The loop
		// takes the first entry whose point exceeds the current friend level, so points 10, 20 and
		// 30 with level 15 pick the 20 entry.
		affectionRewardData = null;
		for (int i = 0; i < detailDataList.Count; i++)
		{
			if (detailDataList[i].point > GameData.Instance.daimyoRelationData.friendLevel[activeRequestId - 1])
			{
				affectionRewardData = detailDataList[i];
				break;
			}
		}

		if (affectionRewardData != null)
		{
			nextRewardBase.SetActive(true);
			RewardTypeEnum type = (RewardTypeEnum)affectionRewardData.reward_type;
			// Card rewards show the card face and hide the item icon, while every other type shows
			// an item sprite chosen by type, id and count.
			switch (type)
			{
				case RewardTypeEnum.CARD:
					nextRewardFace.faceID = ConstData.Instance.cardData[affectionRewardData.reward_id].nImageId;
					nextRewardItem.transform.parent.gameObject.SetActive(false);
					break;
				default:
					nextRewardItem.transform.parent.gameObject.SetActive(true);
					nextRewardItem.sprite = SpriteCorrecter.GetReward(affectionRewardData.reward_type, affectionRewardData.reward_id, affectionRewardData.reward_count);
					break;
			}
		}
		else
		{
			// No reward above the current level remains, so the whole next-reward block is hidden.
			nextRewardFace.faceID = 0;
			nextRewardItem.transform.parent.gameObject.SetActive(false);
			nextRewardBase.SetActive(false);
		}

		// The featured reward comes from the request row itself, and its type and id are set on
		// rewardItemRound before init runs.
		if (ConstData.Instance.requestData[activeRequestId].reward_type > 0)
		{
			highlightBase.SetActive(true);
			if (ConstData.Instance.requestData[activeRequestId].reward_type == (int)RewardTypeEnum.CARD)
			{
				var item = new RewardItem(RewardTypeEnum.CARD, ConstData.Instance.requestData[activeRequestId].reward_id);
				highlightRewardText.text = string.Format(LocalizationManager.instance.GetLocalizedValue("MSG_DAIMYO_REWARD_FEATURED"), item.getCardNameWithRarity());
			}
			else
			{
				highlightRewardText.text = string.Format(LocalizationManager.instance.GetLocalizedValue("MSG_DAIMYO_REWARD_FEATURED"), LocalizationManager.instance.GetLocalizedValue(GameDefine.GetRewardNameLabel((RewardTypeEnum)ConstData.Instance.requestData[activeRequestId].reward_type, ConstData.Instance.requestData[activeRequestId].reward_id)));
			}

			rewardItemRound.rewardId = ConstData.Instance.requestData[activeRequestId].reward_id;
			rewardItemRound.rewardType = (RewardTypeEnum)ConstData.Instance.requestData[activeRequestId].reward_type;
			rewardItemRound.init();
		}
		else
		{
			highlightBase.SetActive(false);
		}
	}

	private System.Collections.IEnumerator GetAvailableRequests()
	{
		// Instance is assigned when loading starts, and requestsInited stays false until the
		// request coroutine finishes.
		Instance = this;
		DaimyoRequestList.requestsInited = false;
		// リクエストの取得
		// ここでは第一隊員を強制で渡す
		yield return StartCoroutine(
			ConstRequestDetailData.GetAvailableRequests(
				1,
				0
			)
		);

		DaimyoRequestList.requestsInited = true;
		isInitialLoading = false;

		if (newRequestId != 7)
		{
			KTUIConfirm.Blocked confirm = new KTUIConfirm.Blocked();
			// The name is read before newRequestId is reset, so the dialog names the newly
			// unlocked id.
			string daimyoName = LocalizationManager.instance.GetLocalizedValue("MSG_DAIMYO_DAIMYO_" + newRequestId);
			newRequestId = 7;
			yield return StartCoroutine(confirm.Confirm(string.Format(LocalizationManager.instance.GetLocalizedValue("MSG_DAIMYO_DIALOGBODY_DAIMYO_UNLOCKED"),daimyoName),
														string.Empty,
														null,
														KTUIYesNo.ButtonID.Yes));
		}
	}

	protected override void OnUpdate() {
		base.OnUpdate();
	}

	//===================================================
	public void OnPushButton(string name) {
		if (name == "Back") {
			CationGameController.Instance.SceneReply_EventMain();
		} else if (name == "Help") {
			WebViewWindow.Open(LocalizationManager.GetValue("MSG_GENERAL_HOW_TO_PLAY"), WebAddress.getHelpUrl(WebAddress.HelpPages.Request));
		} else if (name.Contains("N") && name != "NextCard") {
			//大名隊員
			int id = int.Parse(name.Replace("N", string.Empty));

			// A button name like "N3" gives id 3, and choosing the already active id changes
			// nothing.
			if (id == activeRequestId) {
				return;
			}

			daimyoName.sprite = SpriteCorrecter.GetDaimyoNames((id - 1));
			friendshipLevel.sprite = SpriteCorrecter.GetFriendShipLevel(GameData.Instance.daimyoRelationData.getFriendRank(id) - 1);
			nyamons[id - 1].sprite = SpriteCorrecter.GetNyamonOn((id - 1));
			if (activeRequestId > 0)
				nyamons[activeRequestId - 1].sprite = SpriteCorrecter.GetNyamonOff((activeRequestId - 1));

			// The field is updated before SelectDaimyo, which reads it. It is saved under two
			// keys, of which OnStart reads only cdid.
			activeRequestId = id;
			this.StartCoroutine(daimyoRequestList.Init(activeRequestId));

			PlayerPrefs.SetInt("crid", activeRequestId);
			PlayerPrefs.SetInt("cdid", activeRequestId);

			SelectDaimyo();
		}
		else if (name == "TaskList")
		{
			CationTask.backScene = CationGameController.GameScene.DaimyoMain;
			CationGameController.Instance.SceneReply_GoTask();
		}
		else if (name == "Memory")
		{
			var controller = Instantiate(masterMemoriesController);
			controller.Init(activeRequestId);
		}
		else if (name == "RewardList")
		{
			CationRewardController.backScene = CationGameController.GameScene.DaimyoMain;
			CationRewardController.requestId = activeRequestId;
			CationGameController.Instance.SceneReply_CationReward();
		}
		else if (name == "HighlightCard")
		{
			cardDetail = Instantiate(masterCardDetail);
			// Opens card details for the featured request reward, using its reward_id as a card
			// id.
			cardDetail.Init(ConstData.Instance.cardData[ConstData.Instance.requestData[activeRequestId].reward_id]);
		}else if (name == "NextCard") {
			cardDetail = Instantiate(masterCardDetail);
			// Uses the reward picked by SelectDaimyo, so affectionRewardData must be set when this
			// button is pressed.
			cardDetail.Init(ConstData.Instance.cardData[affectionRewardData.reward_id]);
		}
	}
}
