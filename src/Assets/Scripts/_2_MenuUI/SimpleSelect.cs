/*
 * Shows a list dialog of Item entries built on SelectDlgBase, hiding or disabling entries whose
 * ProgressManager condition is not met. Blocked lets a coroutine open the dialog and wait: Select
 * opens it through ZENNEDEXRoot, registers itself as resultReciever, and polls each frame until
 * OnSelected or OnCanceled sets isSelect. The caller then reads isDecide and nSelectedID. Each
 * Item may carry a callback that OnAddItem_Add runs when its row object is created.
 */
using System.Collections;
using UnityEngine.Assertions;
using UnityEngine;





//------------------------------------------------------------------------------
public class SimpleSelect : SelectDlgBase<SimpleSelectItem, SimpleSelect.Item> {

	//------------------------------------------------------------------------------
	public class Blocked {
		/// <summary>
		/// isDecide and nSelectedID keep their values from the previous dialog, since Select resets
		/// only isSelect, so read them only after Select has finished.
		/// </summary>
		public bool isDecide = false;
		public volatile bool isSelect = false;
		public int nSelectedID = -1;

		public Blocked() {
			isSelect = false;
			isDecide = false;
			nSelectedID = -1;
		}


		/// <summary>
		/// Yield this from a coroutine; it ends on the first frame after the dialog is decided or
		/// cancelled.
		/// </summary>
		public IEnumerator Select( params Item[] items ) {
			{
				isSelect = false;
				SimpleSelect ss = (SimpleSelect)ZENNEDEXRoot.SimpleSelect(null, items );
				ss.resultReciever = this;
			}

			while(  isSelect != true ) yield return null;

		}
	}

	//------------------------------------------------------------------------------
	public delegate void OnAddItemCallback( GameObject objItem, Item item );
	
	//------------------------------------------------------------------------------
	public class Item {
		
		public int m_nID;
		public string m_szID;
		public string m_szText;
		public ProgressManager.Condition progressCondition;
		public bool m_isHideIfDisable;
		public OnAddItemCallback m_onAddItem;

		/// <summary>
		/// Numeric-ID entry; m_szID is left empty.
		/// </summary>
		public Item( int nID, string text, ProgressManager.Condition condition = ProgressManager.Condition.None, bool isHideIfDisable = false, OnAddItemCallback onAddItem = null )
		{
			m_nID = nID;
			m_szID = string.Empty;
			m_szText = text;
			progressCondition = condition;

			m_isHideIfDisable = isHideIfDisable;
			m_onAddItem = onAddItem;
		}
		
		/// <summary>
		/// String-ID entry; m_nID becomes int.MinValue, so a Blocked receiver reports int.MinValue
		/// as nSelectedID when such an entry is picked.
		/// </summary>
		public Item( string szID, string text, ProgressManager.Condition condition = ProgressManager.Condition.None, bool isHideIfDisable = false, OnAddItemCallback onAddItem = null )
		{
			m_nID = int.MinValue;
			m_szID = szID;
			m_szText = text;
			progressCondition = condition;

			m_isHideIfDisable = isHideIfDisable;
			m_onAddItem = onAddItem;
		}
	}

	//------------------------------------------------------------------------------
	public SimpleSelect()
	{
		methodSelected = "OnSelectList";
		methodCanceled = "OnCancelSelectList";
		resultReciever = null;
	}//public SimpleSelect()

	// decide select item
	public Blocked resultReciever {
		get;set;
	}

	//------------------------------------------------------------------------------
	private Item[] listItems;
	private GameObject objPartsRoot;
	
	public bool isOpenAnime = true;

	//------------------------------------------------------------------------------
	public void SetItems( Item[] items )
	{
		listItems = items;
	}//public void SetItems( Item[] items )

	//------------------------------------------------------------------------------
	protected override void OnAwake()
	{
		base.OnAwake();

		objPartsRoot = gameObject.FindFromNameInChild("PartsRoot");
		objPartsRoot.SetLayerChildAll( gameObject );
	}//protected override void OnAwake()

	//------------------------------------------------------------------------------
	protected override int GetItemNum()
	{
		// A null list shows no entries.
		if( listItems != null )		return listItems.Length;
		else						return 0;
	}//protected override int GetItemNum()

	//------------------------------------------------------------------------------
	protected override Item GetItemData( int nID )
	{
		if( listItems != null ){
			// An entry flagged m_isHideIfDisable whose condition is not yet enabled is returned as
			// null, while other unmet entries are still returned and left to isEnabled.
			if( listItems[nID].m_isHideIfDisable == true && ProgressManager.IsEnabled( listItems[nID].progressCondition ) == false )
			{
				return null;
			}
			return listItems[nID];
		}
		else						return null;
	}//protected override Item GetItemData( int nID )

	//------------------------------------------------------------------------------
	protected override bool isEnabled( Item item, out string text ){
		text = null;
		
		// Condition.None means no requirement, so such entries are always enabled; the out text
		// stays null.
		if( item.progressCondition != ProgressManager.Condition.None ){
			return ProgressManager.IsEnabled( item.progressCondition );
		}else{
			return true;
		}
	}//public virtual bool isEnabled( Item item, out string text )

	//------------------------------------------------------------------------------
	protected override void OnStart()
	{
		base.OnStart();
		
		if( isOpenAnime == true ){
			objPartsRoot.Open().isEnabledRenderer = false;
		}
	}//---------------------------------------------------------

	//------------------------------------------------------------------------------
	protected override void OnCanceled()
	{
		// The flags are set before the base handler runs, so the waiting Select coroutine sees the
		// cancel on its next poll with isDecide false and nSelectedID unchanged.
		if( resultReciever != null ) {
			resultReciever.isSelect = true;
			resultReciever.isDecide = false;
		}
		base.OnCanceled();
	}//private void OnCanceled()

	// override
	protected override bool OnSelected( SelectDlgBase<SimpleSelectItem, Item>.Result result ) {

		// set select item
		if( resultReciever != null ) {
			// isDecide and nSelectedID are written in the same call as isSelect, and the coroutine
			// reads them only after it resumes on a later frame.
			resultReciever.isSelect = true;
			resultReciever.isDecide = true;
			resultReciever.nSelectedID = result.item.m_nID;
		}

		return base.OnSelected( result );
	}

	protected override void OnAddItem_Add(GameObject objItem, SimpleSelectItem script)
	{
		// Lets the caller adjust each created row object per entry without subclassing.
		if( script.itemData.m_onAddItem != null )
		{
			script.itemData.m_onAddItem( objItem, script.itemData );
		}
	}//protected override void OnAddItem_Add( GameObject objItem, SimpleSelectItem script )

}//public class SimpleSelect : SelectDlgBase<SimpleSelectItem, SimpleSelect.Item> 
