/*
 * Builds a collection screen with one Individual entry per card base that has released cards, and
 * shows the owned-versus-total count. Start groups released cards by base, creates the entries,
 * restores the saved sort and filter, then orders and filters them. Sort and filter popups send
 * their button presses back to OnPushButton, which changes sortType or completeFilter. The popups'
 * confirm actions (OnSort, OnFilter) apply the change, rebuild the occlusion layout and save the
 * setting. Filtered-out entries are parked under pool rather than destroyed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI.Extensions;
using UnityEngine.UI.Extensions.Examples;

public class IndividualList : MonoBehaviour
{
	public enum SortType
	{
		Name,
		Complete,
	}
	
    [SerializeField]
    private Individual individualPrefab;
    [SerializeField]
    private KTUIYesNo sortPopupPrefab;
    [SerializeField]
    private KTUIYesNo filterPopupPrefab;
    [SerializeField]
    private UnityEngine.UI.ScrollRect scrollRect;
    [SerializeField]
    private KTUIToggleGroup toggleGroup;
    [SerializeField]
    private TextMeshProUGUI obtained;
    [SerializeField]
    private GameObject pool;

	private SortType sortType;
	/// <summary>
	/// Bit flags: bit 0 keeps entries with a complete card and bit 1 keeps entries with none; zero
	/// shows everything.
	/// </summary>
	private uint completeFilter;
	/// <summary>
	/// Maps each card base to its released cards; Sort and Filter read it through each Individual's
	/// cardBaseData.
	/// </summary>
	private Dictionary<ConstCardBaseData, List<ConstCardData>> cardDataLookup = new Dictionary<ConstCardBaseData, List<ConstCardData>>();
	private List<Individual> individualList = new List<Individual>();

    private void Start()
	{
		// Index 0 is skipped, and the first null entry ends the scan, so later entries are never
		// read.
		for (var i = 1; i < ConstData.Instance.cardData.Length; ++i)
		{
			var data = ConstData.Instance.cardData[i];
			if(data == null) break;
			if(data.nReleaseFlag == 0) continue;
			var baseData = ConstData.Instance.cardBaseData[data.nCardBaseId];
			if(cardDataLookup.ContainsKey(baseData))
			{
				cardDataLookup[baseData].Add(data);
			}
			else
			{
				var list = new List<ConstCardData>();
				list.Add(data);
				cardDataLookup.Add(baseData, list);
			}
		}
		var completeCount = 0;
		var totalCount = 0;
		for (var i = 1; i < ConstData.Instance.cardBaseData.Length; ++i)
		{
			var data = ConstData.Instance.cardBaseData[i];
			if(data == null) break;
			List<ConstCardData> list = null;
            // Bases with no released card get no entry and do not count towards the totals.
            if (cardDataLookup.TryGetValue(data, out list))
            {
				var person = Instantiate(individualPrefab, scrollRect.content);
				// Init returns a count that is added to the first number of the obtained text,
				// while the base's released card count is added to the total.
				var number = person.Init(data, list);
				person.GetComponent<KTUIToggle>().Group = toggleGroup;
				individualList.Add(person);
				completeCount += number;
				totalCount += list.Count;
			}
		}
		// Settings must load before Sort and Filter so the restored order and filter are applied
		// to the first layout.
		SetSettings();
		Sort();
		Filter();
        scrollRect.GetComponent<UI_ScrollRectOcclusion>().BuildLayout();
        obtained.text = completeCount + "/" + totalCount;
        StartCoroutine(LateStart());
    }

    private IEnumerator LateStart()
    {
        // Waits one frame so the content's children exist in their sorted order before the first
        // child is selected.
        yield return null;
        scrollRect.verticalScrollbar.size = 0.1f;
        scrollRect.content.GetChild(0).GetComponent<KTUIToggle>().isOn = true;
        scrollRect.content.GetChild(0).GetComponent<Individual>().OnPushButton(string.Empty);
	}

    public void OnPushButton(string name)
	{
		// Button names take the form type_index, e.g. "Filter_1" toggles bit 1 of completeFilter
		// and "Sort_1" selects SortType.Complete.
		string type = name.SplitName(0, '_');
		int index = name.SplitNameInt(1, '_');
		if(type == "SortButton")
            CreateSortWindow();
        else if (type == "FilterButton")
            CreateFilterWindow();
		else if(type == "Sort")
			sortType = (SortType)index;
		else if(type == "Filter")
			completeFilter ^= (1U << index);
	}
	
	public void OnSort()
	{
		Sort();
        scrollRect.GetComponent<UI_ScrollRectOcclusion>().BuildLayout();
        SaveSortSetting();
	}

	public void OnFilter()
	{
		Filter();
        scrollRect.GetComponent<UI_ScrollRectOcclusion>().BuildLayout();
        SaveFilterSetting();
	}

    private void CreateSortWindow()
    {
        var popup = Instantiate(sortPopupPrefab);
        popup.recieveObject = gameObject;
        popup.yesMethod = "OnSort";
        var sortGroup = popup.gameObject.FindFromNameInChild("Sort");
        var sortButtons = sortGroup.GetComponentsInChildren<KTUIButton>();
        foreach (var sortButton in sortButtons)
            sortButton.messageReciever = gameObject;
        // Turns on the toggle that matches the current sort so the popup opens showing it.
        var sortIcon = sortGroup.FindFromNameInChild("Sort_" + (int)sortType);
        if (sortIcon != null) sortIcon.GetComponent<KTUIToggle>().isOn = true;
    }

	private void CreateFilterWindow()
    {
        var popup = Instantiate(filterPopupPrefab);
        popup.recieveObject = gameObject;
        popup.yesMethod = "OnFilter";
        var sortGroup = popup.gameObject.FindFromNameInChild("Filter");
        var sortButtons = sortGroup.GetComponentsInChildren<KTUIButton>();
        foreach (var sortButton in sortButtons)
            sortButton.messageReciever = gameObject;
		if (completeFilter != 0)
		{
			for (var i = 0; i < 2; ++i)
			{
				// Only bits 0 and 1 are checked, matching the two filter toggles.
				if ((completeFilter & (1L << i)) != 0)
				{
					var sortIcon = sortGroup.FindFromNameInChild("Filter_" + i);
					if (sortIcon != null) sortIcon.GetComponent<KTUIToggle>().isOn = true;
				}
			}
		}
    }
	
	private void SetSettings()
	{
		var setting = ClientSettingData.Instance.GetCollectionSortSetting(0);
		if(setting != null)
		{
			// A stored -1 is treated as Name sorting.
			if(setting.nSortType == -1) setting.nSortType = 0;
			sortType = (SortType)setting.nSortType;
		}
		var filter = ClientSettingData.Instance.GetCollectionFilterSetting(0);
		if(filter != null)
		{
			completeFilter = filter.complete;
		}
	}
	
	private void SaveSortSetting()
    {
        var setting = new ClientSettingData.SortSetting();
        setting.nSortType = (int)sortType;
        ClientSettingData.Instance.SetCollectionSortSetting(0, setting);
        ClientSettingData.Instance.Save();
    }

    private void SaveFilterSetting()
    {
        var filter = new ClientSettingData.CollectionFilterSetting();
        filter.complete = completeFilter;
        ClientSettingData.Instance.SetCollectionFilterSetting(0, filter);
        ClientSettingData.Instance.Save();
    }
	
	private void Sort()
	{
		// Ties always end on the base id, so equal keys still give a fixed order.
		individualList.Sort(
			(a, b) =>
			{
				var ret = 0;
				switch(sortType)
				{
					case SortType.Name:
						// In Japanese the first card's reading is compared. Other languages
						// compare the base's cat name.
						if(LocalizationManager.GetLanguage() == LocalizationType.jpn)
							ret = cardDataLookup[a.cardBaseData][0].GetRead().CompareTo(cardDataLookup[b.cardBaseData][0].GetRead());
						else
							ret = a.cardBaseData.GetCatName().CompareTo(b.cardBaseData.GetCatName());
						break;
					// Fewer incomplete cards sort first, e.g. a base with 0 incomplete cards comes
					// before one with 2.
					case SortType.Complete:
						var aID = 0;
						var bID = 0;
						foreach(var card in cardDataLookup[a.cardBaseData])
						{
							if(!card.IsComplete())
								++aID;
						}
						foreach(var card in cardDataLookup[b.cardBaseData])
						{
							if(!card.IsComplete())
								++bID;
						}
						ret = aID.CompareTo(bID);
						if(ret == 0)
						{
							if(LocalizationManager.GetLanguage() == LocalizationType.jpn)
								ret = cardDataLookup[a.cardBaseData][0].GetRead().CompareTo(cardDataLookup[b.cardBaseData][0].GetRead());
							else
								ret = a.cardBaseData.GetCatName().CompareTo(b.cardBaseData.GetCatName());
						}
						break;
				}
				if(ret == 0)
					ret = a.cardBaseData.id.CompareTo(b.cardBaseData.id);
				return ret;
			}
		);
		// Sibling order under the content follows the sorted list, because the layout draws
		// children in that order.
		foreach(var person in individualList)
			person.transform.SetAsLastSibling();
	}
	
	private void Filter()
	{
		// Every pooled entry returns to the content first, so each filter pass starts from the
		// full list.
		for(int i = pool.transform.childCount - 1; i >= 0; --i)
		{
			var child = pool.transform.GetChild(i);
			child.SetParent(scrollRect.content, false);
		}
		foreach(var person in individualList)
		{
			var complete = false;
			// An entry counts as complete if any one of its cards is complete.
			foreach(var card in cardDataLookup[person.cardBaseData])
			{
				if(card.IsComplete())
				{
					complete = true;
					break;
				}
			}
			// With completeFilter 1, only bit 0 is set, so entries without a complete card go to
			// the pool.
			if(completeFilter != 0)
			{
				if((completeFilter & 0x01) == 0 && complete == true)
				{
					person.transform.SetParent(pool.transform, false);
				}
				else if((completeFilter & 0x02) == 0 && complete == false)
				{
					person.transform.SetParent(pool.transform, false);
				}
			}
		}
		// Entries brought back from the pool were appended at the end, so sibling order is set
		// again to match the sort.
		foreach(var person in individualList)
			person.transform.SetAsLastSibling();
	}
}
