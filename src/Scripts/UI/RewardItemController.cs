/*
 * Fills one affection reward row from ConstAffectionRewardData: the reward icon, its localized
 * name, the "x" count, the condition text, and whether the point threshold has been reached. Init
 * returns false for null data; otherwise it returns whether the claimed mark ended up active, e.g.
 * a count of 3 shows "x3".
 */
using UnityEngine;

using TMPro;
using UnityEngine.UI;

public class RewardItemController : MonoBehaviour
{
	public Transform rewardImagePos;
	public RewardItemRoundController masterRewardItemRound;
	private RewardItemRoundController rewardItemRound;

	public TMP_Text conditionValue;
	public TMP_Text rewardDescValue;

	public Image claimedImage;

	public TextMeshProUGUI clearedMessage;

	public TextMeshProUGUI countdownMessage;

	public TextMeshProUGUI rQtyMessage;

	private ConstAffectionRewardData _data;
	
	public bool Init(ConstAffectionRewardData data, GameObject claimRequestReceiver)
	{

		// construct the item using the data given
		if (data == null)
		{
			return false;
		}
		else
		{
			_data = data;
		}

		// The icon is cloned once and reused when Init runs again on the same row.
		if (rewardItemRound == null)
		{
			rewardItemRound = Instantiate(masterRewardItemRound, rewardImagePos);
			rewardItemRound.transform.localPosition = Vector3.zero;
		}

		rewardItemRound.rewardType = (RewardTypeEnum)_data.reward_type;
		rewardItemRound.rewardId = _data.reward_id;

		rewardItemRound.init();

		string rewardDescLK = GameDefine.GetRewardNameLabel((RewardTypeEnum)_data.reward_type, _data.reward_id);
		rewardDescValue.text = LocalizationManager.instance.GetLocalizedValue(rewardDescLK);

		// set quantity
		rQtyMessage.text = "x" + _data.reward_count.ToString();
		
		bool isReceived = false;

		// Request IDs up to 16 are read as daimyo relations, indexing friendLevel by the ID minus
		// 1, so ID 1 reads index 0. Higher IDs compare the request's relation points instead.
		if (data.request_id <= 16)
		{
			// Daimyo relation
			conditionValue.text = string.Format(LocalizationManager.instance.GetLocalizedValue("MSG_GENERAL_REWARD_CONDITION_FRIENDLINESS_MORE_THAN"), _data.point); 

			isReceived = GameData.Instance.daimyoRelationData.friendLevel[data.request_id - 1] >= _data.point;

		}
		else
		{
			// chara
			conditionValue.text = string.Format(LocalizationManager.instance.GetLocalizedValue("MSG_GENERAL_REWARD_CONDITION_CONTRIBUTION_MORE_THAN"), _data.point);

			RequestTypeData theRequestData = GameData.Instance.requestTypeData.GetRequestTypeDataFromRequestId(data.request_id);
			// If no request data is found, the reward counts as not reached.
			if (theRequestData != null)
			{
				isReceived = theRequestData.relationPoint >= _data.point;
			}
		}

		

		claimedImage.gameObject.SetActive(isReceived);
		clearedMessage.gameObject.SetActive(isReceived);
		
		// set countdown message to inactive
		countdownMessage.gameObject.SetActive(false);

		// IsActive also needs the image enabled and its parents active, so it can return false
		// even when isReceived is true.
		return claimedImage.IsActive();
	}


	
	
}
