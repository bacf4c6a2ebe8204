/*
 * Lists the player's owned joint skills as toggles, equips them to a deck (or, through the
 * delegate, to a dungeon battle's pu_js), shows details for a picked skill, and sorts the list by
 * a saved choice. Start builds one JointSkill per owned entry, applies the stored sort, then syncs
 * the toggles with a deck. Buttons reach OnPushButton with names of the form "Kind_index". A list
 * position serves as the item's index: after each sort the items are renamed to match, so later
 * clicks index jointSkillList directly.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;

public class JointSkillList : MonoBehaviour {
	public UnityEngine.UI.Extensions.UI_ScrollRectOcclusion scrollRect;
	public KTUIToggleGroup content;
	public JointSkill jointSkillPrefab;
	public GameObject jointSkillSortWindowPrefab;
	public TextMeshProUGUI typeText;
	public TextMeshProUGUI commentsText;
	public TextMeshProUGUI activeConditionText;
	public GameObject[] chargeIcons;

	/// <summary>
	/// Holds only skills with a count above zero, in sorted order; an item's list index equals the
	/// number in its "JointSkill_" and "Equip_" names.
	/// </summary>
	private List<JointSkill> jointSkillList = new List<JointSkill>();
	/// <summary>
	/// 0-based deck index set by OnChangeDeck and read by UpdateEquipStatus.
	/// </summary>
	private int deckID;
	private GameObject jointSkillSortWindow;
	private SortType sortType;
	/// <summary>
	/// Called for "Equip_n" clicks; Start falls back to UpdateEquipStatus only when nothing was
	/// assigned, so a caller can route equipping elsewhere, such as UpdateEquipDungeon, by setting
	/// it before Start.
	/// </summary>
	public UpdateEquipDelegate updateEquip;
	public BattleSetup battleSetup = null;
	public enum SortType
	{
		Name,
		Level,
		Property,
		Type,
		Count,
		InDeck,
	}

	public delegate void UpdateEquipDelegate(int id);

	private void Start()
	{
		// The first null entry is treated as the end of the data, and the loop stops there.
		for(int i = 0; i < GameData.Instance.jointSkillData.Length; i++)
		{
			JointSkillData data = GameData.Instance.jointSkillData[i];
			if(data == null){
				break;
			}
			if(data.skillCount > 0)
			{
				JointSkill tempObj = Instantiate(jointSkillPrefab);
				// i is the position in the full data array; it only seeds the first name, and
				// SortJointSkill renames every item afterwards.
				tempObj.Init(this.gameObject, i, content, data);
				tempObj.name = "JointSkill_" + i;
				tempObj.transform.SetParent(content.transform, false);
				jointSkillList.Add(tempObj);
			}
		}
		// The stored sort type must be loaded before the first sort, and BuildLayout runs after
		// the reorder so the occlusion scroller measures the final order.
		SetSettings();
		SortJointSkill();
		scrollRect.BuildLayout();

		typeText.text = string.Empty;
		commentsText.text = string.Empty;
		activeConditionText.text = string.Empty;
		foreach(GameObject go in chargeIcons)
		{
			go.SetActive(false);
		}

		// With a battleSetup the shrine battle's deck is used (its id is 1-based, hence the minus
		// one); otherwise the current managed deck.
		if(this.battleSetup != null)
		{
			OnChangeDeck(ShrineBattleData.Instance.nDeckId - 1);
		}else{
			OnChangeDeck(ManageDeck.CURRENT_DECK);
		}

		if(this.updateEquip == null){
			updateEquip = new UpdateEquipDelegate(UpdateEquipStatus);
		}
	}

	public void OnPushButton(string name)
	{
		// Names are split on '_': "Equip_3" gives kind "Equip" and index 3. A "Sort_n" click only
		// records the choice; the list is re-sorted and the setting saved only on
		// "JointSkillSortYes".
		string buttonName = name.SplitName(0,'_');
		int index = name.SplitNameInt(1,'_');
		if(buttonName == "Equip")
		{
			updateEquip(index);
		}
		else if(buttonName == "JointSkill")
		{
			UpdateJointSkillDetails(index);
		}
		else if(buttonName == "SortButton")
		{
			CreateSortWindow();
		}
		else if(buttonName == "Sort")
		{
			sortType = (SortType)index;
		}
		else if(buttonName == "JointSkillSortNo")
		{
			this.jointSkillSortWindow.Close();
		}
		else if(buttonName == "JointSkillSortYes")
		{
			SaveSortSetting();
			SortJointSkill();
			scrollRect.BuildLayout();
			this.jointSkillSortWindow.Close();
		}
	}

	/// <summary>
	/// Turns on the toggle of each listed skill whose skillIndex appears in pu_js and turns every
	/// other toggle off.
	/// </summary>
	public void Init(int[] pu_js) {
		foreach(JointSkill item in this.jointSkillList)
		{
			item.equipToggle.isOn = false;
			foreach(int i in pu_js)
			{
				if(item.jointSkillData.skillIndex == i)
				{
					item.equipToggle.isOn = true;
					break;
				}
			}
		}
	}

	/// <summary>
	/// itemId is a list position. Equipping writes the skill into the first zero slot of the five
	/// in pu_js; if all five are taken nothing changes and the toggle stays off. Unequipping clears
	/// the first matching slot.
	/// </summary>
	public void UpdateEquipDungeon(int itemId) {
		JointSkill item = this.jointSkillList[itemId];
		if(!item.equipToggle.isOn)
		{
			for(int i=0; i<5; i++)if(this.battleSetup.battle.pu_js[i] == 0)
			{
				this.battleSetup.battle.pu_js[i] = item.jointSkillData.skillIndex;
				item.equipToggle.isOn = true;
				return;
			}
		}else{
			for(int i=0; i<5; i++)if(this.battleSetup.battle.pu_js[i] == item.jointSkillData.skillIndex)
			{
				this.battleSetup.battle.pu_js[i] = 0;
				break;
			}
			item.equipToggle.isOn = false;
		}
	}

	/// <summary>
	/// Applies the same slot rule to the deck's joint skill ids and sets
	/// ManageDeck.requireDeckCardUpdate on each change. Example: ids {4,0,9,0,0} with skill 12
	/// equipped become {4,12,9,0,0}.
	/// </summary>
	private void UpdateEquipStatus(int itemId)
	{
		DeckData deckData = BattleSetup.Instance == null ? ManageDeck.Instance().deckList.deckList[deckID].deckData : GameData.Instance.deckData[deckID];
		JointSkill item = this.jointSkillList[itemId];
		if(!item.equipToggle.isOn)
		{
			for(int i=0; i<5; i++)if(deckData.GetJointSkillID(i) == 0)
			{
				deckData.SetJointSkillID(i, item.jointSkillData.skillIndex);
				item.equipToggle.isOn = true;
				ManageDeck.requireDeckCardUpdate = true;
				return;
			}
		}else{
			for (int i = 0; i < 5; i++)if(deckData.GetJointSkillID(i) == item.jointSkillData.skillIndex)
			{
				deckData.SetJointSkillID(i, 0);
				item.equipToggle.isOn = true;
				ManageDeck.requireDeckCardUpdate = true;
				break;
			}
			item.equipToggle.isOn = false;
		}
	}

	/// <summary>
	/// The type label comes from the skill system enum name and the description from the base id;
	/// up to three condition texts are joined with no separator, and nCastCost charge icons are
	/// lit, so nCastCost may not exceed the chargeIcons length. Example: a cost of 2 lights icons 0
	/// and 1.
	/// </summary>
	private void UpdateJointSkillDetails(int itemId) {
		JointSkillData skill = jointSkillList[itemId].jointSkillData;
		ConstSkillData constSkillData = ConstData.Instance.skillData[skill.skillIndex];
		ConstSkillBaseData constSkillBaseData = ConstData.Instance.skillBaseData[constSkillData.nSkillBaseId];
		SkillSystem nSkillSystem = (SkillSystem)constSkillBaseData.nSystem;
		this.typeText.text = LocalizationManager.instance.GetLocalizedValue("MSG_SKILL_" + nSkillSystem);
		this.commentsText.text = LocalizationManager.GetValue("MSG_SKILL_DESCRIPTION_" + constSkillData.nSkillBaseId);
		this.activeConditionText.text = string.Empty;
		if (constSkillBaseData.nActiveConditionExplain1 != 0)
		{
			activeConditionText.text += LocalizationManager.instance.GetLocalizedValue("MSG_SKILL_USE_CONDITION_" + constSkillBaseData.nActiveConditionExplain1);
		}
		if (constSkillBaseData.nActiveConditionExplain2 != 0)
		{
			activeConditionText.text += LocalizationManager.instance.GetLocalizedValue("MSG_SKILL_USE_CONDITION_" + constSkillBaseData.nActiveConditionExplain2);
		}
		if (constSkillBaseData.nActiveConditionExplain3 != 0)
		{
			activeConditionText.text += LocalizationManager.instance.GetLocalizedValue("MSG_SKILL_USE_CONDITION_" + constSkillBaseData.nActiveConditionExplain3);
		}
		foreach(GameObject go in chargeIcons)
		{
			go.SetActive(false);
		}
		for(int i=0; i < constSkillBaseData.nCastCost; i++)
		{
			this.chargeIcons[i].SetActive(true);
		}
	}

	/// <summary>
	/// Turns on the toggle of every listed skill that matches one of the deck's five ids, then
	/// disables the equip buttons for the war deck or an active request deck outside BattleSetup.
	/// </summary>
	public void OnChangeDeck(int deckID) {
		this.deckID = deckID;
		DeckData deckData = BattleSetup.Instance == null ? ManageDeck.Instance().deckList.deckList[deckID].deckData : GameData.Instance.deckData[deckID];

		for(int di=0; di<this.jointSkillList.Count; di++)
		{
			this.jointSkillList[di].equipToggle.isOn = false;
			for(int i=0; i<5; i++)
			{
				if(deckData.GetJointSkillID(i) == this.jointSkillList[di].jointSkillData.skillIndex)
				{
					this.jointSkillList[di].equipToggle.isOn = true;
				}
			}

			List<byte> exc = new List<byte>();
			exc.Add(GameData.Instance.playerRequestData.warDeckId);
			if(GameData.Instance.playerRequestData.currRequestId > 0) exc.Add(GameData.Instance.playerRequestData.deckId);
			if(exc.Contains((byte)(deckID+1)) && BattleSetup.Instance == null)
			{
				this.jointSkillList[di].equipButton.disable = true;
			}else{
				this.jointSkillList[di].equipButton.disable = false;
			}
		}

		// Only InDeck ordering depends on equipped state, so the other sort types skip the re-sort
		// here.
		if(sortType == SortType.InDeck)
		{
			SortJointSkill();
			scrollRect.BuildLayout();
		}
	}

	private void CreateSortWindow()
	{
		// The window's buttons send their messages here, and the toggle named "Sort_" plus the
		// current type is pre-selected.
		this.jointSkillSortWindow = Instantiate(this.jointSkillSortWindowPrefab);
		KTUIButton[] buttons = this.jointSkillSortWindow.GetComponentsInChildren<KTUIButton>();
		foreach (KTUIButton item in buttons)
		{
			item.messageReciever = this.gameObject;
		}

		GameObject obj = this.jointSkillSortWindow.FindFromNameInChild("Sort_"+((int)sortType));
		if(obj != null) obj.GetComponent<KTUIToggle>().isOn = true;
	}

	/// <summary>
	/// A stored -1 is treated as 0 (Name); with no stored setting, sortType keeps its default,
	/// Name.
	/// </summary>
	private void SetSettings()
	{
		ClientSettingData.SortSetting settings = ClientSettingData.Instance.GetJointSkillSortSetting();
		if(settings != null)
		{
			if(settings.nSortType == -1)
			{
				settings.nSortType = 0;
			}
			sortType = (SortType)settings.nSortType;
		}
	}

	/// <summary>
	/// Only the sort type is stored, and it is written out at once.
	/// </summary>
	private void SaveSortSetting()
	{
		ClientSettingData.SortSetting settings = new ClientSettingData.SortSetting();
		settings.nSortType = (int)sortType;
		ClientSettingData.Instance.SetJointSkillSortSetting(settings);
		ClientSettingData.Instance.Save();
	}

	/// <summary>
	/// Level and InDeck results are negated, so higher levels and equipped skills come first; the
	/// other keys sort ascending. Ties fall back to ascending skillIndex, so the order is
	/// repeatable. Example: levels 3 and 5 give CompareTo -1, negated to 1, so the level-5 skill
	/// comes first. InDeck checks GameData's deck at ManageDeck.CURRENT_DECK, not deckID.
	/// </summary>
	private void SortJointSkill()
	{
		jointSkillList.Sort((JointSkill a, JointSkill b) =>
		{
			ConstSkillData aConstSkillData = ConstData.Instance.skillData[a.jointSkillData.skillIndex];
			ConstSkillBaseData aConstSkillBaseData = ConstData.Instance.skillBaseData[aConstSkillData.nSkillBaseId];
			ConstSkillData bConstSkillData = ConstData.Instance.skillData[b.jointSkillData.skillIndex];
			ConstSkillBaseData bConstSkillBaseData = ConstData.Instance.skillBaseData[bConstSkillData.nSkillBaseId];
			int value = 0;
			switch(sortType)
			{
				case SortType.Name:		value = aConstSkillBaseData.furigana.CompareTo(bConstSkillBaseData.furigana);	break;
				case SortType.Level:	value = - aConstSkillData.nLevel.CompareTo(bConstSkillData.nLevel);				break;
                case SortType.Property: value = aConstSkillBaseData.nProperty.CompareTo(bConstSkillBaseData.nProperty); break;
                case SortType.Type:     value = aConstSkillBaseData.nType.CompareTo(bConstSkillBaseData.nType); break;
				case SortType.Count:	value = a.jointSkillData.skillCount.CompareTo(b.jointSkillData.skillCount);		break;
				case SortType.InDeck:	
				int deckA = 0;
				int deckB = 0;
				for(int i=0; i<5; i++)
				{
					if(a.jointSkillData.skillIndex == GameData.Instance.deckData[ManageDeck.CURRENT_DECK].GetJointSkillID(i))
					{
						deckA = 1;
					}
					if(b.jointSkillData.skillIndex == GameData.Instance.deckData[ManageDeck.CURRENT_DECK].GetJointSkillID(i))
					{
						deckB = 1;
					}
				}
				value = - deckA.CompareTo(deckB);	break;
			}
			if(value == 0)
			{
				value = a.jointSkillData.skillIndex.CompareTo(b.jointSkillData.skillIndex);
			}
			return value;
		});
		//オブジェクトの順番を再度設定
		for(int i = 0; i < jointSkillList.Count; i++)
		{
			// Moving each item to last sibling in list order makes the hierarchy follow the sort,
			// and renaming keeps the index in each name equal to its list position, which
			// OnPushButton relies on.
			jointSkillList[i].transform.SetAsLastSibling();
			jointSkillList[i].name = "JointSkill_" + i;
			jointSkillList[i].equipToggle.name = "Equip_" + i;
			jointSkillList[i].gameObject.SetActive(true);
		}
	}
}
