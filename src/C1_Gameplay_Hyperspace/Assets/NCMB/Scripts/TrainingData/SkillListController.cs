/*
 * Builds a card's skill list. It creates one mini row per skill slot from nSkillIndex, or shows a
 * no-skill text when every slot is empty and display is not forced. It also counts learnable
 * skills not yet in any slot, which sets canLearnSkill and the count badge. The ConstCardData
 * overload shows only the initial skill followed by blank rows, with buttons disabled and learning
 * off. Pushing Skill opens the management dialog when learning is possible and otherwise shows a
 * message.
 */
using UnityEngine;
using System.Collections.Generic;
using TMPro;

public class SkillListController : MonoBehaviour
{
	public SkillDetailMiniController masterSkillDetailMini;
	public SkillDetailListController masterSkillDetailList;

	public ManageSkillConfirmController masterSkillConfirm;
	
	public Transform content;

	public KTUIButton learnSkill;
	
	public GameObject skillCount;
	public GameObject skillBase;
	public GameObject skillDetail;
	
	public TMP_Text noSkillText;
	public TMP_Text unlearnedSkillCount;
	
	public KTUIToggleGroup toggleGroup;

	// member: ミニスキル詳細枠
	public List<SkillDetailMiniController> listSkillDetailMini;//表示すスキルアイコン並び
	
	CardData cardData;
	CardDetail cardDetail;

	public bool canLearnSkill = true;

	public void Init(CardData cd, CardDetail cardDetail, GameObject receiver, bool canLearn = true, bool listOnly = false, bool forceDisplayList = false) {
		// listOnly hides the count and base objects, but the count is shown again below if there
		// are learnable skills.
		if(listOnly) {
			skillCount.SetActive(false);
			skillBase.SetActive(false);
		}
		// Destroy takes effect after the current frame, so the old rows remain until then.
		foreach(Transform child in content) {
			Destroy(child.gameObject);
		}
		cardData = cd;
		this.cardDetail = cardDetail;

		// update card detail
		if(cardData != null) {
			if(listSkillDetailMini != null) {
				foreach(SkillDetailMiniController skill in listSkillDetailMini) {
					Destroy(skill.gameObject);
				}
			}

			listSkillDetailMini = new List<SkillDetailMiniController>();
			
			//	全部のスキルが空文字だと、空のスキルが 3 つ列挙表示されるのを防ぐ
			bool hasSkill = false;
			for (int i = 0; i < (int) CardDetail.MAX_SKILL; i++) {
				if( cardData.nSkillIndex[i] > 0 ) {
					hasSkill = true;
					break;
				}
			}
			
			//	All illegal skills
			if (!hasSkill && !forceDisplayList) {
				skillDetail.gameObject.SetActive(false);
				noSkillText.gameObject.SetActive(true);
			}
			else {
				noSkillText.gameObject.SetActive(false);
				skillDetail.gameObject.SetActive(true);
				// Every slot gets a row, empty ones included; those draw blank because their id is
				// 0.
				for(int i = 0; i < (int) CardDetail.MAX_SKILL; i++) {
					listSkillDetailMini.Add(Instantiate(masterSkillDetailMini, content));
					listSkillDetailMini[i].Init(cardData.nSkillIndex[i], receiver, false);
					listSkillDetailMini[i].ktToggle.Group = toggleGroup;
				}
			}
		}
		
		// Counts learnable ids above 0 that are missing from nSkillIndex. For example, learnable
		// {4, 9, 0} with slots {4, 0, 0} gives 1.
		if(cardData != null && canLearn) {
			int i = 0;
			if(cardData.nLearnSkillIndex != null) {
				for(int k = 0; k < cardData.nLearnSkillIndex.Length; ++k)
				{
					if(cardData.nLearnSkillIndex[k] > 0)
					{
						bool exist = false;
						for(int j = 0; j < cardData.nSkillIndex.Length; ++j)
						{
							if(cardData.nLearnSkillIndex[k] == cardData.nSkillIndex[j]) {
								exist = true;
								break;
							}
						}
						
						if(!exist) i++;
					}
				}				
			}

			if(i > 0) {
				// Now we can learn unlearned skills!
				canLearnSkill = true;
				skillCount.SetActive(true);
				unlearnedSkillCount.text = i.ToString();
			} else {
				canLearnSkill = false;
				skillCount.SetActive(false);
			}
		} else {
			// A null card or a false canLearn always disables learning and hides the count.
			canLearnSkill = false;
			skillCount.SetActive(false);
		}
	}

	public void Init(ConstCardData cardData)
	{
		listSkillDetailMini = new List<SkillDetailMiniController>();
		
		if(cardData.nInitSkill > 0)
		{
			for(int i = 0; i < (int) CardDetail.MAX_SKILL; ++i)
			{
				listSkillDetailMini.Add(Instantiate(masterSkillDetailMini, content));
				
				if(i == 0) {
					// Row 0 shows nInitSkill and the others are blank; all rows report to this
					// object.
					listSkillDetailMini[i].Init(cardData.nInitSkill, this.gameObject, false);
				} else {
					listSkillDetailMini[i].Init(0, this.gameObject, false);
				}
				
				listSkillDetailMini[i].GetComponent<KTUIButton>().enabled = false;
			}
			
			skillDetail.gameObject.SetActive(true);
			noSkillText.gameObject.SetActive(false);
		}
		else
		{
			skillDetail.gameObject.SetActive(false);
			noSkillText.gameObject.SetActive(true);
		}
		
		canLearnSkill = false;
		
		skillCount.SetActive(false);
	}

	void OnPushButton(string name)
	{
		if (name == "Skill") {
			if (canLearnSkill) {
				ManageSkillConfirmController skillConfirm = Instantiate(masterSkillConfirm);
				skillConfirm.Init(cardData, cardDetail);
			} else {
				KTUIConfirm.Blocked ConfirmUI = new KTUIConfirm.Blocked();
				StartCoroutine(ConfirmUI.Confirm(LocalizationManager.instance.GetLocalizedValue("MSG_SKILL_DIALOGBODY_NO_SKILLS"), string.Empty, null));
			}
		}
	}
}
