/*
 * Shows the detail screen for one limited request. GetReady starts GetAvailableRequests, which
 * refreshes server data, looks up the request by the id stored in PlayerPrefs under "crid", then
 * fills in the contribution, story and featured reward parts. War phase data from the same
 * response is only stored in GameWorkData here. OnPushButton routes the back, help, list, memory
 * and card buttons, and two of them read the requestData that this load sets.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// 限定クエスト.
/// </summary>
public class CationEventDiffController : SceneMainBase{

	public GameObject contributionBase;
	public TMPro.TMP_Text contributionValue;

	public GameObject memoriesList;
	public GameObject rewardList;

	public RewardPopupController masterFirstClearReward;

	public MemoriesController masterMemories;

	public GameObject highlightBase;
	public TMPro.TMP_Text highlightRewardText;
	public RewardItemRoundController rewardItemRound;

	public CardDetail masterCardDetail;
	private CardDetail cardDetail;

	/// <summary>
	/// Stays null until the load returns request type data; the RewardList and HighlightCard
	/// buttons read it.
	/// </summary>
	private ConstRequestData requestData;

	/// <summary>
	/// Raises the push button event.
	/// </summary>
	/// <param name="name">Name of sender.</param>
	public void OnPushButton(string name){
		if(name == "Back"){

			// A value above zero stored under "eiq" returns to EventQuest; otherwise Back goes to
			// EventMain.
			if(PlayerPrefs.GetInt("eiq") > 0)
			{
				CationGameController.Instance.SceneReply_EventQuest();
			}
			else
			{
				CationGameController.Instance.SceneReply_EventMain();
			}
		}else if(name == "Help"){
			WebViewWindow.Open(LocalizationManager.GetValue("MSG_GENERAL_HOW_TO_PLAY"), WebAddress.getHelpUrl(WebAddress.HelpPages.Request), null, false, false);
		}else if(name == "TaskList"){
			CationTask.backScene = CationGameController.GameScene.EventDiff;
			CationGameController.Instance.SceneReply_GoTask();
		}else if(name == "Memory"){
			MemoriesController memoriesController = Instantiate(masterMemories);
			// The memories view is opened with the id stored under "crid", not with requestData.
			memoriesController.Init(PlayerPrefs.GetInt("crid"));
		}else if(name == "RewardList"){
			CationRewardController.backScene = CationGameController.GameScene.EventDiff;
			CationRewardController.requestId = requestData.id;
			CationGameController.Instance.SceneReply_CationReward();
		}else if(name == "HighlightCard"){
			cardDetail = Instantiate(masterCardDetail) ;
			// The card shown is the reward_id of the request, looked up again by requestData.id.
			cardDetail.Init(ConstData.Instance.cardData[ConstData.Instance.requestData[requestData.id].reward_id]);
		}


	}

	/// <summary>
	/// オンゴーイングリクエスト情報を取得.
	/// </summary>
	/// <returns>戻り値なし.</returns>
	private IEnumerator GetAvailableRequests()
	{
		
		// Set to false for the duration of the load and to true after any successful response,
		// whether or not rtd came back.
		DaimyoRequestList.requestsInited = false;
		AsyncProcess process = new AsyncProcess(new AsyncProcess_Network<NetworkSendData_GetOngoingRequestTypes, NetworkRecieveData_GetOngoingRequestTypes>(new NetworkSendData_GetOngoingRequestTypes()) );
		yield return process.WaitEnd();
		
		if(!process.isSuccess){
			isInitialLoading = false;
			CationGameController.Instance.SceneReply_Error_GotoTitle(process.m_nErrorCode, true);
			yield break;
		}else{
			AsyncProcess_ResultData_Network<NetworkRecieveData_GetOngoingRequestTypes> data = process.GetResult(0) as AsyncProcess_ResultData_Network<NetworkRecieveData_GetOngoingRequestTypes>;
			
			GameData.Instance.RecieveData(data.recieveData.gd);
			
			// requestData is looked up only when rtd came back; otherwise it stays null, and the
			// method clears loading and stops at the null check below.
			if(data.recieveData.rtd != null) {
				GameData.Instance.requestTypeData.RecieveData(data.recieveData.rtd);
				requestData = ConstData.Instance.requestData[PlayerPrefs.GetInt("crid")];
		
				yield return StartCoroutine(ConstRequestDetailData.GetAvailableRequests(requestData.type, requestData.id));

			}
			// Uses the same guards as the event main screen: each value is filled only while it is
			// still unset.
			if(GameWorkData.Instance.warChangePhase == 0)
			{
				GameWorkData.Instance.warChangePhase = data.recieveData.wapn;
			}
			
			if(GameWorkData.Instance.warRewardData == null && data.recieveData.warrd != null)
			{
				GameWorkData.Instance.warRewardData = new WarRewardData();
				GameWorkData.Instance.warRewardData.RecieveData(data.recieveData.warrd);
			}
			
			if(GameWorkData.Instance.warPhaseRewards == null && data.recieveData.warprd != null && data.recieveData.warprd.Length > 0)
			{
				GameWorkData.Instance.warPhaseRewards = new WarPhaseRewardData[data.recieveData.warprd.Length];
				GameWorkData.Instance.warPhaseRewards.RecieveData(data.recieveData.warprd);
			}
		}
		DaimyoRequestList.requestsInited = true;

		if(requestData == null)
		{
			isInitialLoading = false;
			yield break;
		}

		// The contribution shows relationPoint with thousands separators, so 12345 becomes
		// "12,345". A request without an affection reward hides both the contribution and the
		// reward list.
		if(requestData.affection_reward_id > 0)
		{
			contributionValue.text = GameData.Instance.requestTypeData.GetRequestTypeDataFromRequestId(requestData.id).relationPoint.ToString("#,##0");
		}
		else
		{
			contributionBase.SetActive(false);
			rewardList.SetActive(false);
		}

		// The memories list is shown if the request has conversation data or talk data.
		bool story = false;
		if(ConstData.Instance.requestConversationData.checkRequestHasConversationDataFromRequestId(requestData.id))
		{
			story = true;
		}

		if(ConstData.Instance.requestDetailData.checkRequestHasTalk(requestData.id))
		{
			story = true;
		}

		memoriesList.SetActive(story);
		// A reward_type above zero shows the highlight: a card uses its name with rarity, other
		// types use their localized label, and the round icon gets the same id and type.
		if(requestData.reward_type > 0)
		{
			highlightBase.SetActive(true);
			if(requestData.reward_type == (int)RewardTypeEnum.CARD)
			{
				RewardItem rewardItem = new RewardItem(RewardTypeEnum.CARD, requestData.reward_id);
				highlightRewardText.text = string.Format( LocalizationManager.instance.GetLocalizedValue( "MSG_DAIMYO_REWARD_FEATURED_CONTRIBUTION" ), rewardItem.getCardNameWithRarity() ) ;

			}
			else
			{
				highlightRewardText.text = string.Format( LocalizationManager.instance.GetLocalizedValue( "MSG_DAIMYO_REWARD_FEATURED_CONTRIBUTION" ), LocalizationManager.instance.GetLocalizedValue( GameDefine.GetRewardNameLabel( (RewardTypeEnum)requestData.reward_type, requestData.reward_id)) ) ;
			}
			rewardItemRound.rewardId = requestData.reward_id;
			rewardItemRound.rewardType = (RewardTypeEnum)requestData.reward_type;
			rewardItemRound.init();
		}
		else
		{
			highlightBase.SetActive(false);
		}
		// Waits one frame before clearing loading and setting the title.
		yield return null;
		
		isInitialLoading = false;

		// The title key is built from the request id, so id 7 gives "MSG_DAIMYO_HEADER_7".
		ChangeTitle("MSG_DAIMYO_HEADER_" + requestData.id);
	}
	/// <summary>
	/// Raises the awake event.
	/// </summary>
	protected override void OnAwake(){
		base.OnAwake ();
	}
	
	/// <summary>
	/// Raises the start event.
	/// </summary>
	protected override void OnStart(){
		base.OnStart ();
		
		//BGM再生
		SoundManager.Instance.PlayBGM (BGM_PACK_ID.G_09);
	}

	/// <summary>
	/// Gets the ready.
	/// </summary>
	protected override void GetReady()
	{
		StartCoroutine( GetAvailableRequests() );
	}

}
