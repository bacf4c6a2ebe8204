/*
 * Fills up to five joint-skill slots (element icon, name, level, quantity) from one of four
 * sources: a raw id array, a player deck, an NPC deck or a battle pattern. Each overload looks up
 * the skill and its base record in ConstData. The first two pack the shown skills into the lowest
 * slots through a separate counter, while the NPC and pattern overloads keep each skill in its own
 * slot. noJointSkillSet is hidden as soon as any skill is displayed; no overload here sets it
 * active.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class JointSkillListController : MonoBehaviour {
	public Image[] JSElement;
	public TMP_Text[] JSName;
	public TMP_Text[] JSLv;
	public TMP_Text[] JSCount;
    public GameObject noJointSkillSet;

	/// <summary>
	/// jsId needs at least five entries. Slot i is cleared before slot counter is filled, and
	/// counter never exceeds i, so a slot filled earlier in the pass is never cleared later.
	/// Example: ids {0,7,0,9,0} put 7 in slot 0 and 9 in slot 1, and slots 2 to 4 end up hidden.
	/// </summary>
	public void Init(int[] jsId, bool checkCount = true)
	{
		int counter = 0;
		for(int i = 0; i < 5; i++)
		{
			JSElement[i].gameObject.SetActive(false);
			JSName[i].text = string.Empty;
			JSCount[i].text = string.Empty;
			JSLv[i].text = string.Empty;
			if(jsId[i] > 0){
				JointSkillData jointSkillData = GameData.Instance.jointSkillData.GetJointSkillFromSkillIndex(jsId[i]);

				// With checkCount false every positive id is shown whatever the owned count, and
				// the quantity text stays blank.
				if(!checkCount || jointSkillData.skillCount > 0)
				{
                    noJointSkillSet.SetActive(false);
					ConstSkillData skillData = ConstData.Instance.skillData[jsId[i]];
					ConstSkillBaseData skillBase = ConstData.Instance.skillBaseData[skillData.nSkillBaseId];
					JSElement[counter].gameObject.SetActive(true);
					JSElement[counter].sprite = SpriteCorrecter.GetPropertyIcon(skillBase.nProperty - 1);
					JSName[counter].text = skillBase.name;
					JSLv[counter].text = LocalizationManager.instance.GetLocalizedValue("MSG_GENERAL_LEVEL_ENG") + skillData.nLevel.ToString();
					//数量は表示しない
					if(checkCount)
					{
						JSCount[counter].text = string.Format(LocalizationManager.instance.GetLocalizedValue("MSG_GENERAL_QUANTITY"), jointSkillData.skillCount.ToString());
					}else
					{
						JSCount[counter].text = string.Empty;
					}
					counter++;
				}
			}
		}
	}

	public void Init(int deckId)
	{
		// deckId is 1-based here, so deck 1 reads deckData[0].
		DeckData deckData = GameData.Instance.deckData[deckId-1];
		int counter = 0;
		for(int i = 0; i < 5; i++)
		{
			JSElement[i].gameObject.SetActive(false);
			JSName[i].text = string.Empty;
			JSCount[i].text = string.Empty;
			JSLv[i].text = string.Empty;
			if(deckData.GetJointSkillID(i) > 0){
				JointSkillData jointSkillData = GameData.Instance.jointSkillData.GetJointSkillFromSkillIndex(deckData.GetJointSkillID(i));

				// Only skills the player still owns (count above zero) are shown, and the details
				// come from the owned record's skillIndex.
				if(jointSkillData != null && jointSkillData.skillCount > 0)
				{
					noJointSkillSet.SetActive(false);
					ConstSkillData skillData = ConstData.Instance.skillData[jointSkillData.skillIndex];
					ConstSkillBaseData skillBase = ConstData.Instance.skillBaseData[skillData.nSkillBaseId];
					JSElement[counter].gameObject.SetActive(true);
					JSElement[counter].sprite = SpriteCorrecter.GetPropertyIcon(skillBase.nProperty - 1);
					JSName[counter].text = skillBase.name;
					JSLv[counter].text = LocalizationManager.instance.GetLocalizedValue("MSG_GENERAL_LEVEL_ENG") + skillData.nLevel.ToString();
					JSCount[counter].text = string.Format(LocalizationManager.instance.GetLocalizedValue("MSG_GENERAL_QUANTITY"), jointSkillData.skillCount.ToString());
					counter++;
				}
			}
		}
	}

	/// <summary>
	/// Keeps positions: a skill at index i goes to slot i, with no ownership check and no quantity
	/// written.
	/// </summary>
	public void Init(ConstNpcDeckData npcDeck){
		for(int i = 0; i < 5; i++)
		{
			if(npcDeck.GetJointSkillId(i) > 0)
			{
				noJointSkillSet.SetActive(false);
				ConstSkillData skillData = ConstData.Instance.skillData[npcDeck.GetJointSkillId(i)];
				ConstSkillBaseData skillBase = ConstData.Instance.skillBaseData[skillData.nSkillBaseId];
				JSElement[i].gameObject.SetActive(true);
				JSElement[i].sprite = SpriteCorrecter.GetPropertyIcon(skillBase.nProperty - 1);
				JSName[i].text = skillBase.name;
				JSLv[i].text = LocalizationManager.instance.GetLocalizedValue("MSG_GENERAL_LEVEL_ENG") + skillData.nLevel.ToString();
			}else{
				JSElement[i].gameObject.SetActive(false);
				JSName[i].text = string.Empty;
				JSCount[i].text = string.Empty;
				JSLv[i].text = string.Empty;
			}
		}
	}

	public void Init(ConstBattlePatternData battlePattern){
		for(int i = 0; i < 5; i++)
		{
			if(battlePattern.GetJointSkillId(i) > 0)
			{
				noJointSkillSet.SetActive(false);
				ConstSkillData skillData = ConstData.Instance.skillData[battlePattern.GetJointSkillId(i)];
				ConstSkillBaseData skillBase = ConstData.Instance.skillBaseData[skillData.nSkillBaseId];
				JSElement[i].gameObject.SetActive(true);
				JSElement[i].sprite = SpriteCorrecter.GetPropertyIcon(skillBase.nProperty - 1);
				JSName[i].text = skillBase.name;
				JSLv[i].text = LocalizationManager.instance.GetLocalizedValue("MSG_GENERAL_LEVEL_ENG") + skillData.nLevel.ToString();
			}else{
				JSElement[i].gameObject.SetActive(false);
				JSName[i].text = string.Empty;
				JSLv[i].text = string.Empty;
			}
		}
	}
}
