/*
 * Turns the shared sort-selection dialog into a multi-select filter whose choice is held as a
 * bitmask in nSortType, with bit (m_nID - 1) standing for each item. isSelected reads that mask to
 * mark items, and OnSelected rebuilds it from the chosen items and sends it to the receiver as
 * OnSelectSortListDown. The ClearAll button empties it. A mask of 0 stands for no narrowing.
 */
using UnityEngine;

public class FilterSetting : SortSetting
{
    /// <summary>
    /// 格下げアイコンオブジェクト「職一致のみ」
    /// </summary>
    public GameObject objLessJobIcon = null;

    /// <summary>
    /// 格下げ対象アイコンオブジェクト「武将掌握ランキング」
    /// </summary>
    public GameObject[] objLessJobIconList = null;

    public FilterSetting() : base()
    {
        bSetSelectedOnStart = false;
    }

    /// <summary>
    /// 格下げアイコンオブジェクト表示
    /// </summary>
    public void RemoveCommonJob()
    {
        objLessJobIcon.SetActive(true);
    }

    public void SetItems(Item[] items, int sortType, int narrowType, bool reverse)
    {
        listItems = items;
        nSortType = sortType;
    }
    protected override void OnAwake()
    {
        
        base.OnAwake();
        // Set after the base call so this value holds whatever base.OnAwake assigns.
        multiSelect = true;
    }

    protected override bool isSelected(Item item)
    {
        // Shift binds looser than subtraction, so this is 1 << (m_nID - 1): an item with m_nID 3
        // tests bit 2 (value 4).
        return ((1 << item.m_nID - 1) & nSortType) > 0;
    }
    protected override bool OnSelected(SelectDlgBase<SortSettingItem, Item>.Result result)
    {
        nSortType = 0;
        // Choosing every item, or none, leaves the mask at 0, the same as no filter; only a strict
        // subset sets bits. Example: IDs 1 and 3 out of four items give 0b101 = 5.
        if ( result.items != null && result.items.Length < listItems.Length)
        {
            foreach (var item in result.items)
            {
                nSortType |= 1 << (item.m_nID - 1);
            }
        }

        objectReciever.SendMessage("OnSelectSortListDown", nSortType, SendMessageOptions.DontRequireReceiver);
        return true;
    }

    protected override void OnPushButtonOthers(string name)
    {
        base.OnPushButtonOthers(name);

        if (name == "ClearAll")
        {
            // The mask is emptied before UpdateList so the redrawn list shows nothing selected.
            nSortType = 0;
            UpdateList();
        }
    }
}
