/*
 * Fills one day cell from the per-day bonus table entry for id with its reward icon, count and day
 * label, and sets markers by the sign of state: negative shows settled, zero shows the today
 * marker and glow, positive shows neither. Returns the glow transform only for today's cell,
 * otherwise null.
 */
using UnityEngine;

public class LoginBonusDetailController : MonoBehaviour {

	public RewardItemRoundController rewardItemRound;
	public TMPro.TMP_Text dayValue;
	public TMPro.TMP_Text countValue;
	public GameObject settled;
	public GameObject settledToday;
	public GameObject glow;

	public Transform Init(int day, int id, int state)
	{
		this.rewardItemRound.rewardType = (RewardTypeEnum)ConstData.Instance.loginBonusData[id].reward_type;
		this.rewardItemRound.rewardId = ConstData.Instance.loginBonusData[id].reward_id;
		this.rewardItemRound.init();
		this.countValue.text = "x" + ConstData.Instance.loginBonusData[id].reward_num;
		this.dayValue.text = string.Format(LocalizationManager.instance.GetLocalizedValue("MSG_GENERAL_NTH_DAY"), day);

		settled.SetActive(state < 0);
		settledToday.SetActive(state == 0);
		glow.SetActive(state == 0);
		if (glow.activeSelf)
		{
			return glow.transform;
		}
		return null;
	}
}
