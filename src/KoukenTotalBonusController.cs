/*
 * Computes and shows a multiplier bonus for a deck against a request. It only does so when the
 * game is in a non-daimyo state and the request has killer skills. Then each of the five deck
 * cards, plus an optional friend card, adds the killer rate divided by 100 for every pair of card
 * skill slot and killer entry whose base skill id matches. The total goes to a text label;
 * otherwise the object is hidden. Awake stores a static instance for other code to reach.
 */
using UnityEngine;
using UnityEngine.UI;

public class KoukenTotalBonusController : MonoBehaviour
{

	public static KoukenTotalBonusController Instance;
	public TMPro.TMP_Text koukenValue;
	
	void Awake()
	{
		Instance = this;
	}

	public void Init(DeckData deckData, ConstRequestData requestData = null, CardData friendCardData = null)
	{
		float bonus = 0.0f;

		bool isHelped = false;
		if (GameWorkData.Instance.isNonDaimyo)
		{
			if (requestData == null)
			{
				// With no request passed in, the request is looked up through the currently chosen
				// request detail id.
				requestData = ConstData.Instance.requestData[ConstData.Instance.requestDetailData[GameWorkData.Instance.chosenRequestDetailId].request_id];
			}
			CardData[] cardDatas = GameData.Instance.cardData;
			if (requestData.hasKillerSkill())
			{
				// Only this flag lets the friend card count and keeps the object visible.
				isHelped = true;
				for (int nDeckIndex = 0; nDeckIndex < 5; nDeckIndex++)
				{
					CardData cardData = CardDataArrayExtension.GetCardFromUniqueID(cardDatas, deckData.GetCardUniqueID(nDeckIndex));
					if (cardData != null)
					{
						for (int nSkillIndex = 0; nSkillIndex < 3; nSkillIndex++)
						{
							for (int nKSkillIndex = 0; nKSkillIndex < 3; nKSkillIndex++)
							{
								if (requestData.getKillerSkillId(nKSkillIndex) > 0 && requestData.getKillerSkillRate(nKSkillIndex) > 0 &&
									cardData.nSkillIndex[nSkillIndex] > 0 &&
									ConstData.Instance.skillData[cardData.nSkillIndex[nSkillIndex]].nSkillBaseId == requestData.getKillerSkillId(nKSkillIndex))
								{
									// A rate of 50 adds 0.5, so two matching card skills give 1.0.
									bonus += (float)requestData.getKillerSkillRate(nKSkillIndex) / 100f;
								}
							}
						}
					}
				}
			}
		}
		if (isHelped)
		{
			if (friendCardData != null)
			{
				if (requestData.hasKillerSkill())
				{
					for (int nSkillIndex = 0; nSkillIndex < 3; nSkillIndex++)
					{
						for (int nKSkillIndex = 0; nKSkillIndex < 3; nKSkillIndex++)
						{
							if (requestData.getKillerSkillId(nKSkillIndex) > 0 && requestData.getKillerSkillRate(nKSkillIndex) > 0 &&
								friendCardData.nSkillIndex[nSkillIndex] > 0 &&
								ConstData.Instance.skillData[friendCardData.nSkillIndex[nSkillIndex]].nSkillBaseId == requestData.getKillerSkillId(nKSkillIndex))
							{
								bonus += (float)requestData.getKillerSkillRate(nKSkillIndex) / 100f;
							}
						}
					}
				}
			}
			// Formatting with "0.#" keeps at most one decimal: 1.5 shows as 1.5 and 1.0 as 1. A
			// zero total shows the none message instead.
			koukenValue.text = (bonus > 0f) ? string.Format(LocalizationManager.instance.GetLocalizedValue("MSG_GENERAL_N_TIMES"), string.Format(LocalizationManager.instance.GetLocalizedValue("MSG_GENERAL_PLUS_AMOUNT"), bonus.ToString("0.#"))) : LocalizationManager.instance.GetLocalizedValue("MSG_GENERAL_NONE");
		}
		else
		{
			// The label is still set after the object is hidden.
			this.gameObject.SetActive(false);
			koukenValue.text = LocalizationManager.instance.GetLocalizedValue("MSG_GENERAL_NONE");
		}
	}
}
