/*
 * Sort-type selection dialog built on SelectDlgBase. SetItems supplies the items, the current sort
 * type and the direction, and OnStart preselects the item whose m_nID equals that type. Selecting
 * an item stores its id, and the order button flips the direction. The decide buttons send the
 * type to objectReciever as OnSelectSortListUp or OnSelectSortListDown.
 */
using UnityEngine;

public class SortSetting : SelectDlgBase<SortSettingItem, SortSetting.Item>
{
	//! マスタデータリスト
	protected Item[] listItems;
	
	//! パーツルート
	public GameObject objPartsRoot;
	//! ソートタイプ
	protected int nSortType;

	//! 昇順か（または降順）
	protected bool isReverse;

	/// <summary>
	/// toggleGroup が無効な場合のオーダートグル
	/// </summary>
	public KTUIButton btnSortOrder;

	/// <summary>
	/// 開始時に現在のソート順を選択するか
	/// </summary>
	protected bool bSetSelectedOnStart = true;

	//------------------------------------------------------------

	public SortSetting()
	{
		methodSelected = "OnSelectList";
		methodCanceled = "OnCancelSelectList";
	}

	/// <summary>
	/// GetItemNum reads listItems.Length, so SetItems must run before the items are counted.
	/// </summary>
	public virtual void SetItems(Item[] items, int sortType, bool reverse)
	{
		listItems = items;
		
		nSortType = sortType;
		isReverse = reverse;
		
		if (btnSortOrder != null) {
			// isReverse true shows the ascending label; false shows the descending one.
			btnSortOrder.textObject.ChangeText (isReverse ? "昇順▲".Localize () : "降順▼".Localize ());
		}
	}
	
	//------------------------------------------------------------
	
	protected override void OnAwake()
	{
		base.OnAwake();

		if(objPartsRoot == null)
		{
			// If no root is assigned, a child named PartsRoot is used.
			objPartsRoot = this.gameObject.FindFromNameInChild("PartsRoot");
		}
		
		objPartsRoot.SetLayerChildAll(gameObject, 0);
		
		mustDecide = true;
	}

	protected override int GetItemNum()
	{
		return listItems.Length;
	}

	protected override Item GetItemData(int nID)
	{
		return listItems[nID];
	}
	
	protected override void OnStart()
	{
		base.OnStart();

		// The first matching item is selected; if none matches, nothing is preselected.
		if(bSetSelectedOnStart)
		{
			for(int i = 0; i < GetItemNum(); ++i)
			{
				if(GetItemData(i).m_nID == nSortType)
				{
					SetSelectItem(i);
					break;
				}
			}
		}
	}
	
	protected override void OnSelectedItem(Item item)
	{
		nSortType = item.m_nID;
	}

	protected override void OnPushButtonOthers(string name)
	{
		if (btnSortOrder != null && name == btnSortOrder.name)
		{
			isReverse = !isReverse;
			btnSortOrder.textObject.ChangeText (isReverse ? "昇順▲".Localize () : "降順▼".Localize ());
		}
		else if(name == "DecideSort")
		{
			// DecideSort follows isReverse, while UpSort and DownSort force a direction and do
			// nothing without a receiver.
			objectReciever.SendMessage(isReverse ? "OnSelectSortListUp" : "OnSelectSortListDown", nSortType, SendMessageOptions.DontRequireReceiver);
			OnPushButtonOthersFinish();
		}
		else if(name == "UpSort")
		{
			if(objectReciever != null)
			{
				objectReciever.SendMessage("OnSelectSortListUp", nSortType, SendMessageOptions.DontRequireReceiver);
				OnPushButtonOthersFinish();
			}
		}
		else if(name == "DownSort")
		{
			if(objectReciever != null)
			{
				objectReciever.SendMessage("OnSelectSortListDown", nSortType, SendMessageOptions.DontRequireReceiver);
				OnPushButtonOthersFinish();
			}
		}
	}

	//==========================================================================
	public class Item
	{
		public int m_nID;
		public string m_szText;
		
		public Item(int nID, string text) {
			m_nID = nID;
			m_szText = text;
		}
	}
}
