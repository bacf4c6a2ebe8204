/*
 * Builds a selectable list dialog whose rows come from the subclass's data, and lets the user pick
 * one or many items, optionally split across pages. OnStart calls OnAddItem, which by default runs
 * AddAllItem and then AddFinish. AddAllItem reads GetItemNum and GetItemData, filters the items
 * and queues them in addItemList. AddFinish sorts that queue, builds row objects for the current
 * page into listUI and records them in itemScripts by ID. Row and button presses arrive by object
 * name in OnPushButton, which toggles selections or reports a Result to objectReciever through
 * SendMessage. Selection state is split between on-screen rows and savedSelectedItems, which holds
 * off-page selections, and GetSelectedCount adds the two.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public abstract class SelectDlgBase<SelectDlgItem, DlgItemData> : ZENNEDEXWindowBase where SelectDlgItem : SelectDlgItemBase<DlgItemData> where DlgItemData : class
{
	public SelectDlgBase()
	{
		this.objectHide = null;
		this.nItemNum = 0;
		this.mustDecide = false;
		this.selectCancelOk = false;
		// -1 turns the lock off. Any value of 0 or more makes OnPushButton ignore Cancel/Back,
		// sort, filter, narrow and unrecognised buttons, and accept only the item with this ID.
		this.nOnlySelectID = -1;
		this.bDoubleSort = false;
		this.bScrollToEnd = false;
	}

	protected int nOnlySelectID { get; set; }

	/// <summary>
	/// Derived from nMaxSelect rather than stored separately. For example, nMaxSelect 3 reads as
	/// true. Setting false writes 1, and setting true writes int.MaxValue, so a finite limit such
	/// as 3 is lost once this is assigned.
	/// </summary>
	public bool multiSelect
	{
		get
		{
			return (this.nMaxSelect <= 1) ? false : true;
		}
		set
		{
			this.nMaxSelect = ((!value) ? 1 : int.MaxValue);
		}
	}

	public GameObject objectHide { get; set; }

	/// <summary>
	/// Creates the default settings lazily on first use. SetSortType, SetFilter and
	/// AddItemListItems.CompareTo all read through this virtual, so an override changes which
	/// settings drive sorting.
	/// </summary>
	public virtual SelectDlgSettings GetSettings()
	{
		if (this.__defaultSettings == null)
		{
			this.__defaultSettings = new SelectDlgSettings();
		}
		return this.__defaultSettings;
	}

	/// <summary>
	/// Counts the entries accepted by AddItem, plus the auto "no data" row. AddItemDefault resets
	/// it before each rebuild, and AddFinish uses a value of 0 to show objEmptyListText.
	/// </summary>
	protected int nItemNum { get; private set; }

	public bool mustDecide { get; set; }

	public bool selectCancelOk { get; set; }

	public bool bDoubleSort { get; set; }

	public bool bScrollToEnd { get; set; }

	/// <summary>
	/// Applies the same filters as AddAllItem (skip null, then isItemAdd, then isAdd) without
	/// queuing anything. Each read walks every item, and it is re-read through nPages and
	/// IsUsePager, including inside AddFinish's loop.
	/// </summary>
	private int nTotalValidItemCount
	{
		get
		{
			int num = 0;
			for (int i = 0; i < this.GetItemNum(); i++)
			{
				DlgItemData itemData = this.GetItemData(i);
				if (itemData != null)
				{
					if (this.isItemAdd(itemData))
					{
						if (this.isAdd(itemData))
						{
							num++;
						}
					}
				}
			}
			return num;
		}
	}

	protected int nPages
	{
		get
		{
			// Rounds up. For example, 23 valid items with 10 per page gives ceil(2.3) = 3 pages.
			// An ItemsPerPage of 0 or less gives 0 pages, which keeps IsUsePager false.
			return (this.ItemsPerPage <= 0) ? 0 : Mathf.CeilToInt((float)this.nTotalValidItemCount / (float)this.ItemsPerPage);
		}
	}

	protected int nPageStartIndex
	{
		get
		{
			return this.nCurrentPage * this.ItemsPerPage;
		}
	}

	protected int nPageEndIndex
	{
		get
		{
			// Capped by the raw item count. For example, page 2 with 10 per page and 23 items
			// gives min(30, 23) = 23.
			return Math.Min((this.nCurrentPage + 1) * this.ItemsPerPage, this.GetItemNum());
		}
	}

	protected bool IsUsePager
	{
		get
		{
			// Paging needs more than one page and all five pager objects assigned. Otherwise every
			// queued row is built into a single scrolling list.
			return this.nPages > 1 && this.objPagerGroup != null && this.objSwitchOnSample != null && this.objSwitchOffSample != null && this.objLeftButton != null && this.objRightButton != null;
		}
	}

	protected override void OnAwake()
	{
		// Decides on the paged layout before the base awake runs. It uses the raw GetItemNum
		// count, not the filtered count used by nPages.
		if (this.ItemsPerPage > 0 && this.GetItemNum() > this.ItemsPerPage)
		{
			if (this.objPagerGroup != null && this.objSwitchOnSample != null && this.objSwitchOffSample != null && this.objLeftButton != null && this.objRightButton != null)
			{
				this.AdjustLayoutForPager();
			}
		}
		base.OnAwake();
		base.Hook_ChangeScene();
	}

	/// <summary>
	/// Returns the item for an index in the range 0 to GetItemNum() - 1. The same index becomes the
	/// row's nID, and OnPushButton passes the number parsed from "Item_&lt;nID&gt;" back here.
	/// </summary>
	protected abstract DlgItemData GetItemData(int nID);

	protected virtual int GetItemNum()
	{
		return 0;
	}

	/// <summary>
	/// Rejected items are neither counted nor queued. Accepted entries stay unsorted in addItemList
	/// until AddFinish sorts them.
	/// </summary>
	protected virtual void AddItem(int nID, DlgItemData item, string emptyString = null)
	{
		if (!this.isAdd(item))
		{
			return;
		}
		this.nItemNum++;
		this.addItemList.Add(new SelectDlgBase<SelectDlgItem, DlgItemData>.AddItemListItems(this, nID, item, emptyString));
	}

	/// <summary>
	/// Deferred build path used when isActiveCreateItem is set. AddFinish places a ListItemDummy
	/// whose data holds the queued entry, and this call creates the real row from objectItem and
	/// parents it under that dummy. It then registers the row in itemScripts.
	/// </summary>
	public void CreateListItemRequest(ListItemDummy scriptDummy)
	{
		SelectDlgBase<SelectDlgItem, DlgItemData>.AddItemListItems addItemListItems = scriptDummy.data as SelectDlgBase<SelectDlgItem, DlgItemData>.AddItemListItems;
		DlgItemData item = addItemListItems.item;
		string emptyString = addItemListItems.emptyString;
		int nID = addItemListItems.nID;
		// int.MinValue is the ID that AddFinish gives the automatic "no data" row.
		bool flag = this.isAutoNoData && nID == -2147483648;
		GameObject gameObject = UnityEngine.Object.Instantiate<GameObject>(this.objectItem);
		gameObject.name = scriptDummy.gameObject.name;
		SelectDlgItem component = gameObject.GetComponent<SelectDlgItem>();
		component.emptyString = emptyString;
		component.itemData = item;
		ZENNEDEXListButton ktuilistButton = null;
		// The "no data" row has its button components removed so it cannot be pushed.
		if (flag)
		{
			ktuilistButton = gameObject.GetComponent<ZENNEDEXListButton>();
			if (ktuilistButton == null)
			{
				ZENNEDEXButton component2 = gameObject.GetComponent<ZENNEDEXButton>();
				if (component2 != null)
				{
					UnityEngine.Object.Destroy(component2);
				}
			}
			else
			{
				UnityEngine.Object.Destroy(ktuilistButton);
			}
			ktuilistButton = null;
		}
		else
		{
			// Reuses an existing list button, or replaces a plain ZENNEDEXButton with a new
			// ZENNEDEXListButton. Presses are routed to this dialog's GameObject.
			ktuilistButton = gameObject.GetComponent<ZENNEDEXListButton>();
			if (ktuilistButton == null)
			{
				ZENNEDEXButton component3 = gameObject.GetComponent<ZENNEDEXButton>();
				if (component3 != null)
				{
					UnityEngine.Object.Destroy(component3);
				}
				ktuilistButton = gameObject.AddComponent<ZENNEDEXListButton>();
			}
			ktuilistButton.objFlashOnPush = component.objFlashOnPush;
			ktuilistButton.ignoreDisable = component.objIgnoreDisable;
			ktuilistButton.mouseProcessType = MouseProcessType.LongTouch;
			ktuilistButton.messageReciever = base.gameObject;
			if (!this.isFlashOnPush)
			{
				ktuilistButton.isFlashOnPush = false;
			}
			// When presses toggle a selection instead of closing the dialog, the minimum push
			// delay is dropped to zero.
			if (this.multiSelect || this.mustDecide)
			{
				ktuilistButton.pushDelayMin = 0f;
			}
			component.buttonScript = ktuilistButton;
			string text;
			if (!this.isEnabled(item, out text))
			{
				component.Disable(text);
				ktuilistButton.color_disable = Color.white;
			}
			else if (this.isShowNormalText(item, out text))
			{
				component.ShowNormalText(true, text);
			}
			// Checked after the enabled state, so an already-selected item gets the DisableSp look
			// even when it was also disabled.
			if (this.isAlreadySelected(item, out text))
			{
				component.DisableSp(text);
				ktuilistButton.color_disable = Color.white;
			}
			if (this.isItemNameChange(item, out text))
			{
				component.ItemNameChange(text);
			}
			if (this.multiSelect && this.isSelected(item))
			{
				// Numbers rows in creation order. For example, with two items already selected,
				// this row shows 3.
				component.Selected(true, this.GetSelectedCount() + 1);
			}
		}
		gameObject.ToChildObject(scriptDummy.gameObject);
		this.OnAddItem_Add(gameObject, component);
		// Dictionary.Add throws ArgumentException if two rows share an nID.
		this.itemScripts.Add(nID, component);
		scriptDummy.objChild = gameObject;
	}

	protected virtual void AdditionalItem()
	{
	}

	protected void AddFinish()
	{
		// Pulls the page back into range after the list shrinks. For example, on page 2 when a
		// filter leaves only 1 page, nCurrentPage becomes 0.
		if (this.IsUsePager)
		{
			if (this.nCurrentPage >= this.nPages)
			{
				this.nCurrentPage = 0;
			}
		}
		this.OnAddItemBegin();
		// Cleared before rebuilding so GetSelectedCount counts only rows of this build.
		this.itemScripts.Clear();
		// Uses AddItemListItems.CompareTo. With bDoubleSort set, the same comparer runs a second
		// pass.
		this.addItemList.Sort();
		if (this.bDoubleSort)
		{
			this.addItemList.Sort();
		}
		this.hiddenItemList.Clear();
		// Runs after sorting, so anything the hook queues through AddItem is appended unsorted at
		// the end.
		this.AdditionalItem();
		int count = this.addItemList.Count;
		// Adds a placeholder with ID int.MinValue and a null item only when nothing was queued.
		// nItemNum then becomes 1, so the empty-list text stays hidden.
		if (this.isAutoNoData && count <= 0)
		{
			this.nItemNum++;
			count++;
			this.addItemList.Add(new SelectDlgBase<SelectDlgItem, DlgItemData>.AddItemListItems(this, int.MinValue, null, null));
		}
		float num = 0f;
		List<DlgItemData> list = new List<DlgItemData>();
		Rect rect = default(Rect);
		// Measures one throwaway instance placed off-screen to size the dummies. The rect is
		// rewritten with its centre as x and y before the instance is destroyed.
		if (this.isActiveCreateItem)
		{
			GameObject gameObject = UnityEngine.Object.Instantiate<GameObject>(this.objectItem, new Vector3(-10000f, 0f, 1f), Quaternion.identity);
			rect = gameObject.GetBound(true, false);
			rect = new Rect(rect.xMin + rect.width * 0.5f, rect.yMin + rect.height * 0.5f, rect.width, rect.height);
			UnityEngine.Object.Destroy(gameObject);
		}
		for (int i = 0; i < count; i++)
		{
			SelectDlgBase<SelectDlgItem, DlgItemData>.AddItemListItems addItemListItems = this.addItemList[i] as SelectDlgBase<SelectDlgItem, DlgItemData>.AddItemListItems;
			DlgItemData item = addItemListItems.item;
			// Every item goes into the list, including off-page ones, so sortedItemList keeps the
			// whole sorted order.
			list.Add(item);
			if (this.IsUsePager)
			{
				// Pages are cut by position in the sorted queue. For example, with 10 per page,
				// page 1 builds positions 10 to 19 and records all other items in hiddenItemList.
				if (i < this.nPageStartIndex || i >= this.nPageEndIndex)
				{
					this.hiddenItemList.Add(item);
					continue;
				}
			}
			int nID = addItemListItems.nID;
			bool flag = this.isAutoNoData && nID == -2147483648;
			string emptyString = addItemListItems.emptyString;
			if (this.isActiveCreateItem)
			{
				// Deferred path: a dummy scaled to the measured size stands in for the row. It
				// carries the queued entry until CreateListItemRequest builds the real object.
				GameObject gameObject2 = UnityEngine.Object.Instantiate<GameObject>(SpriteCorrecter.GetPrefab(SpriteCorrecter.Prefab.ListItemDummy), new Vector3(-10000f, 0f, 1f), Quaternion.identity);
				if (flag)
				{
					gameObject2.name = "NoData";
				}
				else
				{
					gameObject2.name = "Item_" + nID;
				}
				gameObject2.transform.localScale = new Vector3(rect.width, rect.height, 1f);
				ZENNEDEXBoundObject ktuiboundObject = gameObject2.AddComponent<ZENNEDEXBoundObject>();
				ktuiboundObject.bound = new Rect(0f, 0f, 1f, 1f);
				gameObject2.GetComponent<ListItemDummy>().objRoot = base.gameObject;
				gameObject2.GetComponent<ListItemDummy>().data = addItemListItems;
				// Staggers the slide-in. With the default showAnimeDelay of 0.2, rows start at 0,
				// 0.2, 0.4 seconds, and so on.
				if (this.isShowAnime)
				{
					AnimationSlide animationSlide = gameObject2.AddComponent<AnimationSlide>();
					animationSlide.posAnime = new Vector2(-6.4f, 0f);
					animationSlide.animeDelay = num;
					animationSlide.animeLength = this.showAnimeTime;
					animationSlide.se_Slide = this.se_Show;
					animationSlide.objVisibleCheck = gameObject2;
					animationSlide.UpdateProcess();
					num += this.showAnimeDelay;
				}
				this.listUI.AddListItem(gameObject2);
			}
			else
			{
				GameObject gameObject3 = UnityEngine.Object.Instantiate<GameObject>(this.objectItem, new Vector3(-10000f, 0f, 1f), Quaternion.identity);
				if (flag)
				{
					gameObject3.name = "NoData";
				}
				else
				{
					gameObject3.name = "Item_" + nID;
				}
				SelectDlgItem component = gameObject3.GetComponent<SelectDlgItem>();
				component.emptyString = emptyString;
				component.itemData = item;
				component.messageReceiver = base.gameObject;
				component.listUI = this.listUI.gameObject;
				if (this.isShowAnime)
				{
					AnimationSlide animationSlide2 = gameObject3.AddComponent<AnimationSlide>();
					animationSlide2.posAnime = new Vector2(-6.4f, 0f);
					animationSlide2.animeDelay = num;
					animationSlide2.animeLength = this.showAnimeTime;
					animationSlide2.se_Slide = this.se_Show;
					// The visibility check uses the row's objShowCheck when one is set, otherwise
					// the whole row.
					if (component.objShowCheck == null)
					{
						animationSlide2.objVisibleCheck = gameObject3;
					}
					else
					{
						animationSlide2.objVisibleCheck = component.objShowCheck;
					}
					animationSlide2.UpdateProcess();
					num += this.showAnimeDelay;
				}
				if (flag)
				{
					ZENNEDEXListButton ktuilistButton = gameObject3.GetComponent<ZENNEDEXListButton>();
					if (ktuilistButton == null)
					{
						ZENNEDEXButton component2 = gameObject3.GetComponent<ZENNEDEXButton>();
						if (component2 != null)
						{
							UnityEngine.Object.Destroy(component2);
						}
					}
					else
					{
						UnityEngine.Object.Destroy(ktuilistButton);
					}
				}
				else if (this.createButton)
				{
					ZENNEDEXListButton ktuilistButton = gameObject3.GetComponent<ZENNEDEXListButton>();
					if (ktuilistButton == null)
					{
						ZENNEDEXButton component3 = gameObject3.GetComponent<ZENNEDEXButton>();
						if (component3 != null)
						{
							UnityEngine.Object.Destroy(component3);
						}
						ktuilistButton = gameObject3.AddComponent<ZENNEDEXListButton>();
					}
					ktuilistButton.objFlashOnPush = component.objFlashOnPush;
					ktuilistButton.ignoreDisable = component.objIgnoreDisable;
					ktuilistButton.mouseProcessType = MouseProcessType.LongTouch;
					ktuilistButton.messageReciever = base.gameObject;
					if (!this.isFlashOnPush)
					{
						ktuilistButton.isFlashOnPush = false;
					}
					if (this.multiSelect || this.mustDecide)
					{
						ktuilistButton.pushDelayMin = 0f;
					}
					component.buttonScript = ktuilistButton;
					string text;
					if (!this.isEnabled(item, out text))
					{
						component.Disable(text);
						ktuilistButton.color_disable = Color.white;
					}
					else if (this.isShowNormalText(item, out text))
					{
						component.ShowNormalText(true, text);
					}
					if (this.isAlreadySelected(item, out text))
					{
						component.DisableSp(text);
						ktuilistButton.color_disable = Color.white;
					}
					if (this.isItemNameChange(item, out text))
					{
						component.ItemNameChange(text);
					}
					// A row selected on another page gets its saved number back. Its entry moves
					// out of savedSelectedItems, so GetSelectedCount does not count it twice.
					if (this.multiSelect && component.itemData != null && this.savedSelectedItems.ContainsKey(component.itemData))
					{
						component.Selected(true, this.savedSelectedItems[component.itemData]);
						this.savedSelectedItems.Remove(component.itemData);
					}
					else if (this.multiSelect && this.isSelected(item))
					{
						component.Selected(true, this.GetSelectedCount() + 1);
					}
					// Enforces the selection cap. For example, with nMaxSelect 3 and three items
					// chosen, every unselected row is built disabled.
					if (!component.isSelected() && this.multiSelect)
					{
						if (this.GetSelectedCount() >= this.nMaxSelect)
						{
							component.Disable(null);
						}
					}
				}
				this.OnAddItem_Add(gameObject3, component);
				this.listUI.AddListItem(gameObject3);
				this.itemScripts.Add(nID, component);
			}
		}
		// Off-page items that the subclass reports as selected are saved with the next number, so
		// they stay counted while not shown.
		foreach (DlgItemData dlgItemData in this.hiddenItemList)
		{
			if (this.isSelected(dlgItemData))
			{
				if (!this.savedSelectedItems.ContainsKey(dlgItemData))
				{
					this.savedSelectedItems.Add(dlgItemData, this.GetSelectedCount() + 1);
				}
			}
		}
		if (this.objEmptyListText != null)
		{
			// nItemNum is still 0 here only when nothing was queued and no placeholder was added.
			this.objEmptyListText.SetActive(this.nItemNum == 0);
			this.objEmptyListText.ChangeText(this.sEmptyText.Localize());
		}
		this.OnAddItemFinish();
		// The queue is emptied once the full order has been captured.
		this.sortedItemList = list.ToArray();
		this.addItemList.Clear();
		this.RefreshPageSwitches();
		if (!this.bScrollToEnd)
		{
			this.listUI.ScrollToTop();
		}
		else
		{
			this.listUI.ScrollToEnd();
		}
	}

	protected virtual bool isAdd(DlgItemData item)
	{
		return true;
	}

	/// <summary>
	/// Returning false makes the row disabled with the given text. Such items cannot be picked in
	/// OnPushButton or SetSelectItem.
	/// </summary>
	protected virtual bool isEnabled(DlgItemData item, out string text)
	{
		text = null;
		return true;
	}

	/// <summary>
	/// Returning true shows the row in its DisableSp state and blocks picking it. In multi-select
	/// it also clears any selection the row had.
	/// </summary>
	protected virtual bool isAlreadySelected(DlgItemData item, out string text)
	{
		text = null;
		return false;
	}

	/// <summary>
	/// Queried in multi-select to pre-select rows, to save hidden selections, and in
	/// UpdateSelectedStatus to sync each row's state.
	/// </summary>
	protected virtual bool isSelected(DlgItemData item)
	{
		return false;
	}

	/// <summary>
	/// Supplies the number shown on a selected row when UpdateSelectedStatus re-syncs selections
	/// from the subclass.
	/// </summary>
	protected virtual int getSelectSequence(DlgItemData item)
	{
		return 0;
	}

	protected virtual bool isItemNameChange(DlgItemData item, out string text)
	{
		text = null;
		return false;
	}

	protected virtual bool isShowNormalText(DlgItemData item, out string text)
	{
		text = null;
		return false;
	}

	protected virtual void OnAddItem()
	{
		this.AddItemDefault();
	}

	/// <summary>
	/// Order matters: the count resets, AddAllItem queues, and AddFinish builds the rows.
	/// </summary>
	protected void AddItemDefault()
	{
		this.nItemNum = 0;
		this.AddAllItem();
		this.AddFinish();
		this.addItemList.Clear();
	}

	/// <summary>
	/// Rebuilds savedSelectedItems from scratch. A saved selection survives only if its item is
	/// still returned as non-null and passes isItemAdd, which drops selections for items that were
	/// filtered out.
	/// </summary>
	protected virtual void AddAllItem()
	{
		Dictionary<object, int> dictionary = new Dictionary<object, int>();
		for (int i = 0; i < this.GetItemNum(); i++)
		{
			DlgItemData itemData = this.GetItemData(i);
			if (itemData != null)
			{
				if (this.isItemAdd(itemData))
				{
					this.AddItem(i, itemData, null);
					if (this.savedSelectedItems.ContainsKey(itemData))
					{
						dictionary.Add(itemData, this.savedSelectedItems[itemData]);
					}
				}
			}
		}
		this.savedSelectedItems = dictionary;
	}

	/// <summary>
	/// Checked before isAdd in AddAllItem and nTotalValidItemCount. An item must pass both to
	/// appear in the list.
	/// </summary>
	protected virtual bool isItemAdd(DlgItemData item)
	{
		return true;
	}

	protected virtual int GetItemSortScore(DlgItemData item)
	{
		return 0;
	}

	/// <summary>
	/// Shared by CompareTo and GetSelectedItem. A value of 0 means "equal", in which case CompareTo
	/// orders by nID.
	/// </summary>
	protected virtual int GetItemSortResult(DlgItemData item, DlgItemData itemComp)
	{
		return 0;
	}

	protected override void OnStart()
	{
		// Cameras under objectHide are switched off while the dialog is open, and Finish turns
		// them back on.
		if (this.objectHide != null)
		{
			this.objectHide.EnableCameraAll(false);
		}
		base.OnStart();
		// Single-select without mustDecide reports on the first tap, so the decide button is
		// destroyed.
		if (!this.multiSelect && !this.mustDecide)
		{
			if (this.objectDecide != null)
			{
				UnityEngine.Object.Destroy(this.objectDecide);
			}
		}
		if (this.sortTypeInfo.Count == 0)
		{
			if (this.objectSort != null)
			{
				UnityEngine.Object.Destroy(this.objectSort);
				this.objectSort = null;
			}
		}
		if (this.narrowTypeInfo.Count == 0)
		{
			if (this.objectNarrow != null)
			{
				UnityEngine.Object.Destroy(this.objectNarrow);
				this.objectNarrow = null;
			}
		}
		if (this.listUI != null)
		{
			// With the show animation on, the list does not use its visible-rect handling.
			this.listUI.isUseVisibleRect = !this.isShowAnime;
		}
		this.SetSortButtonText();
		this.OnAddItem();
		if (this.isOpenSe)
		{
			SoundManager.Instance.PlaySE(SE_ID.Global_Dialog, 1f, false, 0f);
		}
	}

	/// <summary>
	/// Order matters. Settings are stored and saved first. SaveSelectedItems captures on-page
	/// selections before UpdateList destroys the rows, and status refresh runs on the rebuilt rows.
	/// </summary>
	public void SetSortType(int nType, bool isReverseSort)
	{
		this.GetSettings().isReverseSort = isReverseSort;
		this.GetSettings().nSortType = nType;
		this.SortSettingSave(nType, isReverseSort);
		this.OnSetSortType();
		this.SaveSelectedItems();
		this.UpdateList();
		this.UpdateListItemEnableStatusAll();
		this.SetSortButtonText();
		this.PostUpdateList();
	}

	/// <summary>
	/// Only stores and saves the filter masks; the list is not rebuilt here. OnSelectFilter does
	/// the rebuild.
	/// </summary>
	public void SetFilter(BitArray property, BitArray military, BitArray cost, BitArray rank, BitArray job)
	{
		this.GetSettings().property = property;
		this.GetSettings().military = military;
		this.GetSettings().cost = cost;
		this.GetSettings().rank = rank;
		this.GetSettings().job = job;
		this.FilterSettingSave(property, military, cost, rank, job);
	}

	protected void SetSortButtonText()
	{
	}

	/// <summary>
	/// Closes the gap left by removing selection number nNumber. For example, with numbers 1, 2, 3
	/// and 4, removing 2 turns 3 into 2 and 4 into 3, in both saved and on-screen selections.
	/// </summary>
	protected void RefleshSelectedNumber(int nNumber)
	{
		// Keys are collected first because changing dictionary values while enumerating it would
		// throw.
		List<DlgItemData> list = new List<DlgItemData>();
		foreach (KeyValuePair<object, int> keyValuePair in this.savedSelectedItems)
		{
			if (keyValuePair.Value > nNumber)
			{
				list.Add((DlgItemData)keyValuePair.Key);
			}
		}
		foreach (DlgItemData key in list)
		{
			this.savedSelectedItems[key]--;
		}
		foreach (KeyValuePair<int, object> keyValuePair2 in this.itemScripts)
		{
			SelectDlgItem selectDlgItem = (SelectDlgItem)keyValuePair2.Value;
			if (selectDlgItem.isSelected())
			{
				if (selectDlgItem.nSelectNumber > nNumber)
				{
					selectDlgItem.Selected(true, selectDlgItem.nSelectNumber - 1);
				}
			}
		}
	}

	protected int GetSelectedCount()
	{
		// Off-page saved selections plus selected on-screen rows. This relies on the two sets not
		// overlapping, which AddFinish keeps by removing restored entries.
		int num = this.savedSelectedItems.Count;
		foreach (KeyValuePair<int, object> keyValuePair in this.itemScripts)
		{
			SelectDlgItem selectDlgItem = keyValuePair.Value as SelectDlgItem;
			if (selectDlgItem.isSelected())
			{
				num++;
			}
		}
		return num;
	}

	/// <summary>
	/// Returns null, not an empty array, when nothing is selected. Saved selections are copied
	/// first, then on-screen ones, and the array is sorted.
	/// </summary>
	protected DlgItemData[] GetSelectedItem()
	{
		int selectedCount = this.GetSelectedCount();
		DlgItemData[] array;
		if (selectedCount > 0)
		{
			array = new DlgItemData[selectedCount];
			int num = 0;
			foreach (KeyValuePair<object, int> keyValuePair in this.savedSelectedItems)
			{
				array[num++] = (DlgItemData)keyValuePair.Key;
			}
			foreach (KeyValuePair<int, object> keyValuePair2 in this.itemScripts)
			{
				SelectDlgItem selectDlgItem = (SelectDlgItem)keyValuePair2.Value;
				if (selectDlgItem.isSelected())
				{
					array[num++] = selectDlgItem.itemData;
				}
			}
			// The comparer is used without the negation CompareTo applies. A positive result
			// therefore puts item1 after item2 here, while it puts item1 first in the list's
			// normal order.
			Array.Sort<DlgItemData>(array, (DlgItemData item1, DlgItemData item2) => this.GetItemSortResult(item1, item2));
		}
		else
		{
			array = null;
		}
		return array;
	}

	protected virtual void OnCanceled()
	{
	}

	protected virtual bool OnSelected(SelectDlgBase<SelectDlgItem, DlgItemData>.Result result)
	{
		return true;
	}

	protected virtual void OnSelectItem(int id)
	{
	}

	/// <summary>
	/// Destroys every row and rebuilds through the overridable OnAddItem, so subclass overrides
	/// apply on each refresh.
	/// </summary>
	public void UpdateList()
	{
		this.listUI.DeleteAllItems();
		this.OnAddItem();
	}

	protected virtual void PostUpdateList()
	{
	}

	/// <summary>
	/// Only rows whose isNeedUpdate accepts data are redrawn. UpdateListItemEnableStatusAll passes
	/// null.
	/// </summary>
	public void UpdateListItem(object data = null)
	{
		foreach (KeyValuePair<int, object> keyValuePair in this.itemScripts)
		{
			SelectDlgItem selectDlgItem = (SelectDlgItem)keyValuePair.Value;
			if (selectDlgItem.isNeedUpdate(data))
			{
				selectDlgItem.UpdateItem();
			}
		}
	}

	/// <summary>
	/// Clears on-screen selections one at a time, renumbering after each. Off-page entries in
	/// savedSelectedItems are left alone, and ClearSavedItems drops them.
	/// </summary>
	public void ResetSelection()
	{
		foreach (KeyValuePair<int, object> keyValuePair in this.itemScripts)
		{
			SelectDlgItem selectDlgItem = (SelectDlgItem)keyValuePair.Value;
			if (selectDlgItem.isSelected())
			{
				int nSelectNumber = selectDlgItem.nSelectNumber;
				selectDlgItem.Selected(false, -1);
				this.RefleshSelectedNumber(nSelectNumber);
			}
		}
	}

	public void UpdateEnableStatus()
	{
		// With paging, saved selections are dropped when their item is now already selected,
		// disabled, or filtered out. Numbers above each one are closed up before it is removed.
		if (this.IsUsePager)
		{
			List<DlgItemData> list = new List<DlgItemData>();
			foreach (KeyValuePair<object, int> keyValuePair in this.savedSelectedItems)
			{
				DlgItemData dlgItemData = (DlgItemData)keyValuePair.Key;
				string text;
				if (this.isAlreadySelected(dlgItemData, out text))
				{
					list.Add(dlgItemData);
					continue;
				}
				if (!this.isEnabled(dlgItemData, out text))
				{
					list.Add(dlgItemData);
					continue;
				}
				if (!this.isAdd(dlgItemData))
				{
					list.Add(dlgItemData);
					continue;
				}
				if (!this.isItemAdd(dlgItemData))
				{
					list.Add(dlgItemData);
					continue;
				}
			}
			foreach (DlgItemData dlgItemData2 in list)
			{
				this.RefleshSelectedNumber(this.savedSelectedItems[dlgItemData2]);
				this.savedSelectedItems.Remove(dlgItemData2);
			}
		}
		foreach (KeyValuePair<int, object> keyValuePair2 in this.itemScripts)
		{
			// Priority per row is already-selected, then disabled, then the cap in multi-select,
			// then enabled. For example, with nMaxSelect 2 and two items picked, unselected rows
			// disable; after one is deselected the count is 1, so they enable again.
			SelectDlgItem selectDlgItem = (SelectDlgItem)keyValuePair2.Value;
			string text2;
			if (this.isAlreadySelected(selectDlgItem.itemData, out text2))
			{
				selectDlgItem.DisableSp(text2);
				if (selectDlgItem.isSelected())
				{
					int nSelectNumber = selectDlgItem.nSelectNumber;
					selectDlgItem.Selected(false, -1);
					this.RefleshSelectedNumber(nSelectNumber);
				}
			}
			else if (!this.isEnabled(selectDlgItem.itemData, out text2))
			{
				selectDlgItem.Disable(text2);
				if (selectDlgItem.isSelected())
				{
					int nSelectNumber2 = selectDlgItem.nSelectNumber;
					selectDlgItem.Selected(false, -1);
					this.RefleshSelectedNumber(nSelectNumber2);
				}
			}
			else if (!selectDlgItem.isSelected() && this.multiSelect)
			{
				if (this.GetSelectedCount() >= this.nMaxSelect)
				{
					selectDlgItem.Disable(null);
				}
				else
				{
					selectDlgItem.Enable();
				}
			}
			else
			{
				selectDlgItem.Enable();
			}
		}
	}

	public void UpdateSelectedStatus()
	{
		// Re-syncs selection numbers from the subclass's getSelectSequence. Saved entries whose
		// number changed are gathered first and written afterwards to avoid changing the
		// dictionary while enumerating it.
		if (this.multiSelect)
		{
			if (this.IsUsePager)
			{
				List<DlgItemData> list = new List<DlgItemData>();
				foreach (KeyValuePair<object, int> keyValuePair in this.savedSelectedItems)
				{
					DlgItemData dlgItemData = (DlgItemData)keyValuePair.Key;
					if (keyValuePair.Value != this.getSelectSequence(dlgItemData))
					{
						list.Add(dlgItemData);
					}
				}
				foreach (DlgItemData dlgItemData2 in list)
				{
					this.savedSelectedItems[dlgItemData2] = this.getSelectSequence(dlgItemData2);
				}
				foreach (DlgItemData dlgItemData3 in this.hiddenItemList)
				{
					if (this.isSelected(dlgItemData3))
					{
						if (!this.savedSelectedItems.ContainsKey(dlgItemData3))
						{
							this.savedSelectedItems.Add(dlgItemData3, this.getSelectSequence(dlgItemData3));
						}
					}
				}
			}
			foreach (KeyValuePair<int, object> keyValuePair2 in this.itemScripts)
			{
				SelectDlgItem selectDlgItem = (SelectDlgItem)keyValuePair2.Value;
				if (!this.isSelected(selectDlgItem.itemData))
				{
					selectDlgItem.Selected(false, -1);
				}
				else
				{
					selectDlgItem.Selected(true, this.getSelectSequence(selectDlgItem.itemData));
				}
			}
		}
	}

	/// <summary>
	/// Content is refreshed first, then selections, then enable states, which depend on the
	/// selected count.
	/// </summary>
	public void UpdateListItemEnableStatusAll()
	{
		this.UpdateListItem(null);
		this.UpdateSelectedStatus();
		this.UpdateEnableStatus();
		this.UpdateListItemEnableStatusAllFinish();
	}

	/// <summary>
	/// Coroutine dispatched by the name of the pressed object. Only the single-select item path can
	/// wait, on the CheckSelected coroutine. The fallback waits on OnPushButtonOthersCoroutine.
	/// </summary>
	public IEnumerator OnPushButton(string name)
	{
		if (name == "Cancel" || name == "Back")
		{
			if (this.nOnlySelectID >= 0)
			{
				yield break;
			}
			if (this.objectReciever != null)
			{
				// An empty methodCanceled skips the message, while OnCanceled and Finish still
				// run.
				if (this.methodCanceled != string.Empty)
				{
					this.objectReciever.SendMessage(this.methodCanceled, SendMessageOptions.DontRequireReceiver);
				}
			}
			this.OnCanceled();
			if (this.isAutoFinish)
			{
				this.Finish();
			}
		}
		else if (name == "Decide")
		{
			// Decide does nothing in plain single-select, where OnStart already removed its
			// button. OnSelected's return value is not used here.
			if (this.multiSelect || this.mustDecide)
			{
				DlgItemData[] itemParam = this.GetSelectedItem();
				SelectDlgBase<SelectDlgItem, DlgItemData>.Result result = new SelectDlgBase<SelectDlgItem, DlgItemData>.Result(itemParam);
				this.OnSelected(result);
				if (this.objectReciever != null)
				{
					if (this.methodSelected != string.Empty)
					{
						this.objectReciever.SendMessage(this.methodSelected, result, SendMessageOptions.DontRequireReceiver);
					}
				}
				if (this.isAutoFinish)
				{
					this.Finish();
				}
			}
		}
		else if (name.SplitName(0, '_') == "Item")
		{
			// Row objects are named "Item_<nID>" in AddFinish, so the second '_' part is the row's
			// ID.
			int num = name.SplitNameInt(1, '_');
			// While the protect toggle is active, item presses go to OnProtectItem instead of
			// changing selections.
			if (this.objectProtectSelected != null && this.objectProtectSelected.activeSelf)
			{
				this.OnProtectItem(this.GetItemData(num));
			}
			else if (this.multiSelect)
			{
				SelectDlgItem selectDlgItem = this.itemScripts[num] as SelectDlgItem;
				string text;
				if (this.isEnabled(this.GetItemData(num), out text))
				{
					if (!this.isAlreadySelected(this.GetItemData(num), out text))
					{
						// Pressing a selected row deselects it and renumbers the rest. An
						// unselected row is selected only under the cap. For example, with 2 of 3
						// chosen, it gets number 3.
						if (selectDlgItem.isSelected())
						{
							int nSelectNumber = selectDlgItem.nSelectNumber;
							selectDlgItem.Selected(false, -1);
							this.RefleshSelectedNumber(nSelectNumber);
						}
						else if (this.GetSelectedCount() < this.nMaxSelect)
						{
							selectDlgItem.Selected(true, this.GetSelectedCount() + 1);
						}
						this.UpdateEnableStatus();
						this.OnSelectedItem(this.GetItemData(num));
					}
				}
			}
			else if (this.mustDecide)
			{
				// mustDecide highlights a single row until Decide is pressed. With selectCancelOk,
				// pressing the highlighted row clears it.
				if (!this.selectCancelOk)
				{
					this.SetSelectItem(num);
				}
				else
				{
					SelectDlgItem selectDlgItem2 = this.itemScripts[num] as SelectDlgItem;
					if (selectDlgItem2.isSelected())
					{
						selectDlgItem2.Selected(false, -1);
						this.OnSelectedItem(this.GetItemData(num));
					}
					else
					{
						this.SetSelectItem(num);
					}
				}
			}
			else if (this.isShowOnly)
			{
				this.OnDetail(this.GetItemData(num));
			}
			else if (this.nOnlySelectID < 0 || num == this.nOnlySelectID)
			{
				if (num >= 0)
				{
					string text;
					if (this.isEnabled(this.GetItemData(num), out text))
					{
						if (!this.isAlreadySelected(this.GetItemData(num), out text))
						{
							SelectDlgBase<SelectDlgItem, DlgItemData>.Result r = new SelectDlgBase<SelectDlgItem, DlgItemData>.Result(this.GetItemData(num));
							// A subclass may return a coroutine that is waited on. Clearing r.isOK
							// vetoes the selection.
							Coroutine checkCoroutine = this.CheckSelected(r);
							if (checkCoroutine != null)
							{
								yield return checkCoroutine;
							}
							if (r.isOK)
							{
								this.OnSelected(r);
								this.OnSelectItem(num);
								if (this.objectReciever != null)
								{
									this.objectReciever.SendMessage(this.methodSelected, r, SendMessageOptions.DontRequireReceiver);
								}
								if (this.isAutoFinish)
								{
									this.Finish();
								}
								else if (this.dispSelectAuto)
								{
									this.SetSelectItem(num);
									this.UpdateEnableStatus();
								}
							}
						}
					}
				}
				else
				{
					// A negative ID reports a Result whose item is null.
					SelectDlgBase<SelectDlgItem, DlgItemData>.Result r = new SelectDlgBase<SelectDlgItem, DlgItemData>.Result((DlgItemData)null);
					Coroutine checkCoroutine = this.CheckSelected(r);
					if (checkCoroutine != null)
					{
						yield return checkCoroutine;
					}
					if (r.isOK)
					{
						this.OnSelected(r);
						if (this.objectReciever != null)
						{
							this.objectReciever.SendMessage(this.methodSelected, r, SendMessageOptions.DontRequireReceiver);
						}
						if (this.isAutoFinish)
						{
							this.Finish();
						}
					}
				}
			}
		}
		else if (this.objectSort != null && name == this.objectSort.name)
		{
			if (this.nOnlySelectID >= 0)
			{
				yield break;
			}
			// The receiver is notified through CoutionWindowNumOver before the sort menu is
			// prepared.
			this.CoutionWindowNumOver();
			this.SortSettingMenu();
		}
		else if (this.objectFilter != null && name == this.objectFilter.name)
		{
			if (this.nOnlySelectID >= 0)
			{
				yield break;
			}
			this.CoutionWindowNumOver();
			this.FilterSettingMenu();
		}
		else if (this.objectNarrow != null && name == this.objectNarrow.name)
		{
			if (this.nOnlySelectID >= 0)
			{
				yield break;
			}
			int nNum = this.narrowTypeInfo.Count;
			if (nNum > 0)
			{
				SimpleSelect.Item[] akSelectItem = new SimpleSelect.Item[nNum];
				for (int i = 0; i < nNum; i++)
				{
					SelectDlgBase<SelectDlgItem, DlgItemData>.SortTypeInfo sortTypeInfo = this.narrowTypeInfo[i] as SelectDlgBase<SelectDlgItem, DlgItemData>.SortTypeInfo;
					if (sortTypeInfo != null)
					{
						akSelectItem[i] = new SimpleSelect.Item(sortTypeInfo.m_nID, sortTypeInfo.m_szName, ProgressManager.Condition.None, false, null);
					}
				}
				// The narrow options are shown as a SimpleSelect on this object, with objectHide
				// set to null so it does not switch cameras off.
				SimpleSelect ss = this.gameObject.SimpleSelect(akSelectItem);
				ss.objectHide = null;
			}
		}
		else if (this.objectProtect != null && name == this.objectProtect.name)
		{
			// Turning protect mode off first sends the protection through OnSendProtect.
			if (this.objectProtectSelected.activeSelf)
			{
				this.OnSendProtect();
			}
			this.objectProtectSelected.SetActive(!this.objectProtectSelected.activeSelf);
		}
		else if (this.IsUsePager && name == this.objLeftButton.name)
		{
			this.PrevPage();
		}
		else if (this.IsUsePager && name == this.objRightButton.name)
		{
			this.NextPage();
		}
		else
		{
			if (this.nOnlySelectID >= 0)
			{
				yield break;
			}
			this.OnPushButtonOthers(name);
			// Both hooks run: the plain one first, then the coroutine one, which is waited on.
			yield return base.StartCoroutine(this.OnPushButtonOthersCoroutine(name));
		}
		yield break;
	}

	/// <summary>
	/// Builds SortSetting.Item entries from sortTypeInfo. Entries that are not SortTypeInfo are
	/// left null.
	/// </summary>
	private void SortSettingMenu()
	{
		int count = this.sortTypeInfo.Count;
		if (count > 0)
		{
			SortSetting.Item[] akSortItem = new SortSetting.Item[count];
			for (int i = 0; i < count; i++)
			{
				SelectDlgBase<SelectDlgItem, DlgItemData>.SortTypeInfo sortTypeInfo = this.sortTypeInfo[i] as SelectDlgBase<SelectDlgItem, DlgItemData>.SortTypeInfo;
				if (sortTypeInfo != null)
				{
					akSortItem[i] = new SortSetting.Item(sortTypeInfo.m_nID, sortTypeInfo.m_szName);
				}
			}
		}
	}

	private void FilterSettingMenu()
	{
		int count = this.sortTypeInfo.Count;
		if (count > 0)
		{
			SortSetting.Item[] akSortItem = new SortSetting.Item[count];
			for (int i = 0; i < count; i++)
			{
				SelectDlgBase<SelectDlgItem, DlgItemData>.SortTypeInfo sortTypeInfo = this.sortTypeInfo[i] as SelectDlgBase<SelectDlgItem, DlgItemData>.SortTypeInfo;
				if (sortTypeInfo != null)
				{
					akSortItem[i] = new SortSetting.Item(sortTypeInfo.m_nID, sortTypeInfo.m_szName);
				}
			}
		}
	}

	/// <summary>
	/// Single highlight: every row is cleared, then this one is marked with number -1. Unknown IDs,
	/// disabled items and already-selected items are ignored.
	/// </summary>
	protected void SetSelectItem(int nID)
	{
		if (this.itemScripts.ContainsKey(nID))
		{
			SelectDlgItem selectDlgItem = this.itemScripts[nID] as SelectDlgItem;
			string text;
			if (this.isEnabled(this.GetItemData(nID), out text))
			{
				if (!this.isAlreadySelected(this.GetItemData(nID), out text))
				{
					foreach (KeyValuePair<int, object> keyValuePair in this.itemScripts)
					{
						SelectDlgItem selectDlgItem2 = (SelectDlgItem)keyValuePair.Value;
						selectDlgItem2.Selected(false, -1);
					}
					selectDlgItem.Selected(true, -1);
					this.OnSelectedItem(this.GetItemData(nID));
				}
			}
		}
	}

	protected void OnPushButtonOthersFinish()
	{
		this.Finish();
	}

	protected virtual void OnSetSortType()
	{
	}

	protected virtual void OnAddItemBegin()
	{
	}

	protected virtual void OnAddItem_Add(GameObject objItem, SelectDlgItem script)
	{
	}

	protected virtual void OnAddItemFinish()
	{
	}

	protected virtual void UpdateListItemEnableStatusAllFinish()
	{
	}

	protected virtual Coroutine CheckSelected(SelectDlgBase<SelectDlgItem, DlgItemData>.Result r)
	{
		return null;
	}

	protected virtual void OnSelectedItem(DlgItemData item)
	{
	}

	protected virtual void OnProtectItem(DlgItemData item)
	{
	}

	protected virtual void OnSendProtect()
	{
	}

	protected virtual void OnPushButtonOthers(string name)
	{
	}

	protected virtual IEnumerator OnPushButtonOthersCoroutine(string name)
	{
		yield return null;
	}

	protected virtual void OnPushButtonLongOthers(string name)
	{
	}

	protected virtual void SortSettingSave(int nSortType, bool isReverseSort)
	{
	}

	protected virtual void FilterSettingSave(BitArray property, BitArray military, BitArray cost, BitArray rank, BitArray job)
	{
	}

	/// <summary>
	/// A choice from the sort list always resets to non-reversed order.
	/// </summary>
	public void OnSelectSortList(SelectDlgBase<SimpleSelectItem, SimpleSelect.Item>.Result param)
	{
		this.SetSortType(param.item.m_nID, false);
	}

	public void OnSelectSortListUp(int nID)
	{
		this.SetSortType(nID, true);
	}

	public void OnSelectSortListDown(int nID)
	{
		this.SetSortType(nID, false);
	}

	/// <summary>
	/// The filter argument is not read; the rebuild uses the settings stored earlier by SetFilter.
	/// </summary>
	public void OnSelectFilter(ClientSettingData.FilterSetting filter)
	{
		this.UpdateList();
		this.PostUpdateList();
	}

	protected virtual void OnDetail(DlgItemData item)
	{
	}

	/// <summary>
	/// A long press on a row opens its detail. Negative IDs are ignored, and other names go to
	/// OnPushButtonLongOthers.
	/// </summary>
	public void OnPushButtonLong(string name)
	{
		if (name.SplitName(0, '_') == "Item")
		{
			int itemIndex = name.SplitNameInt(1, '_');
			if (itemIndex >= 0)
			{
				this.OnDetail(this.GetItemData(itemIndex));
			}
		}
		else
		{
			this.OnPushButtonLongOthers(name);
		}
	}

	protected virtual void OnFinish()
	{
		UnityEngine.Object.Destroy(base.gameObject);
	}

	public void Finish()
	{
		// Restores the cameras that OnStart switched off under objectHide.
		if (this.objectHide != null)
		{
			this.objectHide.EnableCameraAll(true);
		}
		this.Exit();
	}

	public override ExMonoBehaviour.ChangeSceneResult OnChangeScene()
	{
		// When enabled, a scene change acts like a cancel. The result is OK whether or not this
		// runs.
		if (this.isCallOnChangeScene)
		{
			if (this.objectReciever != null)
			{
				this.objectReciever.SendMessage(this.methodCanceled, SendMessageOptions.DontRequireReceiver);
			}
			if (this.isAutoFinish)
			{
				this.Finish();
			}
		}
		return ExMonoBehaviour.ChangeSceneResult.OK;
	}

	/// <summary>
	/// Copies on-page selections, with their numbers, into savedSelectedItems before rows are
	/// destroyed, so they survive a page or sort change. Entries already saved keep their old
	/// numbers.
	/// </summary>
	protected void SaveSelectedItems()
	{
		if (this.multiSelect && this.IsUsePager)
		{
			foreach (KeyValuePair<int, object> keyValuePair in this.itemScripts)
			{
				SelectDlgItem selectDlgItem = (SelectDlgItem)keyValuePair.Value;
				if (selectDlgItem.isSelected())
				{
					if (!this.savedSelectedItems.ContainsKey(selectDlgItem.itemData))
					{
						this.savedSelectedItems.Add(selectDlgItem.itemData, selectDlgItem.nSelectNumber);
					}
				}
			}
		}
	}

	public void ClearSavedItems()
	{
		this.savedSelectedItems.Clear();
	}

	protected void PrevPage()
	{
		// Wraps around. For example, from page 0 of 3, it goes to page 2.
		this.nCurrentPage = ((this.nCurrentPage - 1 >= 0) ? (this.nCurrentPage - 1) : (this.nPages - 1));
		this.OnPageChange();
		this.SaveSelectedItems();
		this.UpdateList();
	}

	protected void NextPage()
	{
		// Wraps around. For example, from page 2 of 3, it goes back to page 0.
		this.nCurrentPage = ((this.nCurrentPage + 1 < this.nPages) ? (this.nCurrentPage + 1) : 0);
		this.OnPageChange();
		this.SaveSelectedItems();
		this.UpdateList();
	}

	protected void GoToPage(int page)
	{
		// A request for the current page or an out-of-range page does nothing.
		if (page != this.nCurrentPage)
		{
			if (page >= 0)
			{
				if (page < this.nPages)
				{
					this.nCurrentPage = page;
					this.OnPageChange();
					this.SaveSelectedItems();
					this.UpdateList();
				}
			}
		}
	}

	protected virtual void OnPageChange()
	{
	}

	protected virtual void AdjustLayoutForPager()
	{
		// Swaps the list's range object and the window background for their pager versions, but
		// only when both objects of each pair are assigned.
		if (this.listUI != null)
		{
			if (this.listUI.objectRange != null)
			{
				if (this.objPagerRange != null)
				{
					this.listUI.objectRange.SetActive(false);
					this.objPagerRange.SetActive(true);
					this.listUI.objectRange = this.objPagerRange;
				}
			}
		}
		if (this.objBaseWindow && this.objPagerWindow)
		{
			this.objBaseWindow.SetActive(false);
			this.objPagerWindow.SetActive(true);
		}
	}

	protected void RefreshPageSwitches()
	{
		// Without paging, the whole pager group is hidden, or, with no group, each pager piece one
		// by one.
		if (!this.IsUsePager)
		{
			if (this.objPagerGroup)
			{
				this.objPagerGroup.SetActive(false);
			}
			else
			{
				if (this.objSwitchOnSample)
				{
					this.objSwitchOnSample.SetActive(false);
				}
				if (this.objSwitchOffSample)
				{
					this.objSwitchOffSample.SetActive(false);
				}
				if (this.objLeftButton)
				{
					this.objLeftButton.SetActive(false);
				}
				if (this.objRightButton)
				{
					this.objRightButton.SetActive(false);
				}
			}
			return;
		}
		this.objPagerGroup.SetActive(true);
		this.objLeftButton.SetActive(true);
		this.objRightButton.SetActive(true);
		int num = this.nPages;
		// Indicators are rebuilt only when the page count changes. nOldPages starts at 0.
		if (this.nOldPages != num)
		{
			if (this.objSwitches != null)
			{
				foreach (GameObject[] array in this.objSwitches)
				{
					foreach (GameObject obj in array)
					{
						UnityEngine.Object.Destroy(obj);
					}
				}
			}
			this.objSwitches = new GameObject[num][];
			// Spacing equals the "on" sprite width x, and the first indicator sits at -x/2*(n-1)
			// so the row is centred. For example, with n = 3 and x = 1, dots sit at -1, 0 and 1.
			// The left arrow goes to min(-2, -2) = -2. After the loop num2 is 2, so the right
			// arrow goes to max(2, 2) = 2.
			float x = this.objSwitchOnSample.GetComponent<SpriteRenderer>().bounds.size.x;
			float num2 = -x / 2f * (num - 1);
			float num3 = Math.Min(num2 - x, x * -2f);
			// The samples are activated during cloning so the clones start active, then hidden
			// again.
			this.objSwitchOnSample.SetActive(true);
			this.objSwitchOffSample.SetActive(true);
			for (int j = 0; j < num; j++)
			{
				this.objSwitches[j] = new GameObject[2];
				this.objSwitches[j][0] = UnityEngine.Object.Instantiate<GameObject>(this.objSwitchOffSample, new Vector3(num2, this.objSwitchOffSample.transform.localPosition.y, this.objSwitchOffSample.transform.localPosition.z), this.objSwitchOffSample.transform.localRotation);
				this.objSwitches[j][1] = UnityEngine.Object.Instantiate<GameObject>(this.objSwitchOnSample, new Vector3(num2, this.objSwitchOnSample.transform.localPosition.y, this.objSwitchOnSample.transform.localPosition.z), this.objSwitchOnSample.transform.localRotation);
				// With worldPositionStays false, the position given to Instantiate becomes the
				// local position under the pager group.
				this.objSwitches[j][0].transform.SetParent(this.objPagerGroup.transform, false);
				this.objSwitches[j][1].transform.SetParent(this.objPagerGroup.transform, false);
				num2 += x;
			}
			this.objSwitchOnSample.SetActive(false);
			this.objSwitchOffSample.SetActive(false);
			this.objLeftButton.transform.localPosition = new Vector3(num3, this.objLeftButton.transform.localPosition.y, this.objLeftButton.transform.localPosition.z);
			ZENNEDEXButton component = this.objLeftButton.GetComponent<ZENNEDEXButton>();
			if (component)
			{
				component.ResetPositionOrg();
			}
			num3 = Math.Max(num2, x * 2f);
			this.objRightButton.transform.localPosition = new Vector3(num3, this.objRightButton.transform.localPosition.y, this.objRightButton.transform.localPosition.z);
			component = this.objRightButton.GetComponent<ZENNEDEXButton>();
			if (component)
			{
				component.ResetPositionOrg();
			}
			this.nOldPages = num;
		}
		// For each page, index 0 is the "off" dot and index 1 the "on" dot. Only the current page
		// shows "on".
		for (int k = 0; k < num; k++)
		{
			if (k == this.nCurrentPage)
			{
				this.objSwitches[k][0].SetActive(false);
				this.objSwitches[k][1].SetActive(true);
			}
			else
			{
				this.objSwitches[k][0].SetActive(true);
				this.objSwitches[k][1].SetActive(false);
			}
		}
	}

	protected virtual void CoutionWindowNumOver()
	{
		if (this.objectReciever != null)
		{
			this.objectReciever.SendMessage("CoutionWindowNumOver", SendMessageOptions.DontRequireReceiver);
		}
	}

	public GameObject objectItem;

	public ZENNEDEXListBox listUI;

	public GameObject objectDecide;

	public GameObject objectSort;

	public GameObject objectSortSelected;

	public GameObject objectFilter;

	public GameObject objectNarrow;

	public GameObject objectProtect;

	public GameObject objectProtectSelected;

	/// <summary>
	/// Receives the methodSelected and methodCanceled messages, plus CoutionWindowNumOver, through
	/// SendMessage.
	/// </summary>
	public GameObject objectReciever;

	public bool isShowOnly;

	public bool isShowAnime;

	public bool isOpenSe;

	public bool dispSelectAuto;

	public bool isCallOnChangeScene;

	public bool isAutoNoData;

	private SelectDlgSettings __defaultSettings;

	/// <summary>
	/// The default of 1 means single-select. multiSelect reads true for any value above 1.
	/// </summary>
	public int nMaxSelect = 1;

	/// <summary>
	/// Holds SortTypeInfo entries. When it is empty, OnStart destroys the sort button;
	/// narrowTypeInfo does the same for the narrow button.
	/// </summary>
	public ArrayList sortTypeInfo = new ArrayList();

	public ArrayList narrowTypeInfo = new ArrayList();

	public string methodSelected = "OnSelectItem";

	public string methodCanceled = "OnCancelSelectItem";

	/// <summary>
	/// When set, Cancel, Decide and a confirmed single pick close the dialog through Finish.
	/// </summary>
	public bool isAutoFinish = true;

	public bool isFlashOnPush = true;

	public SE_ID se_Show = SE_ID.None;

	public float showAnimeDelay = 0.2f;

	public float showAnimeTime = 0.35f;

	public float fTimeDisable = 0.5f;

	public bool createButton = true;

	/// <summary>
	/// Queue of AddItemListItems filled by AddItem and emptied by AddFinish.
	/// </summary>
	protected ArrayList addItemList = new ArrayList();

	/// <summary>
	/// On-screen rows keyed by nID. Values are SelectDlgItem components.
	/// </summary>
	public Dictionary<int, object> itemScripts = new Dictionary<int, object>();

	/// <summary>
	/// Items selected while off the current page, mapped to their selection number. Kept apart from
	/// on-screen selected rows.
	/// </summary>
	private Dictionary<object, int> savedSelectedItems = new Dictionary<object, int>();

	protected Dictionary<int, int> itemCount = new Dictionary<int, int>();

	protected DlgItemData[] sortedItemList;

	/// <summary>
	/// 0 or less turns paging off.
	/// </summary>
	public int ItemsPerPage;

	/// <summary>
	/// Indexed as [page][0 = off dot, 1 = on dot].
	/// </summary>
	private GameObject[][] objSwitches;

	private int nOldPages;

	protected int nCurrentPage;

	public GameObject objPagerGroup;

	public GameObject objSwitchOnSample;

	public GameObject objSwitchOffSample;

	public GameObject objLeftButton;

	public GameObject objRightButton;

	public GameObject objBaseWindow;

	public GameObject objPagerWindow;

	public GameObject objPagerRange;

	public GameObject objEmptyListText;

	/// <summary>
	/// When set, rows are built on request through ListItemDummy placeholders instead of
	/// immediately.
	/// </summary>
	public bool isActiveCreateItem;

	protected bool IsSortFilter;

	protected bool IsCardSortFilter;

	protected bool HaveCommonJobFilter;

	/// <summary>
	/// Items skipped as off-page in the last AddFinish. Used to save their selections.
	/// </summary>
	private List<DlgItemData> hiddenItemList = new List<DlgItemData>();

	public string sEmptyText = "NO DATA";

	public class Result
	{
		public Result(DlgItemData p)
		{
			this.item = p;
			this.items = new DlgItemData[1];
			this.items[0] = p;
			this.isOK = true;
		}

		/// <summary>
		/// A null array gives a null item and a null items array. A non-null array must hold at
		/// least one element, since p[0] is read.
		/// </summary>
		public Result(DlgItemData[] p)
		{
			if (p != null)
			{
				this.item = p[0];
				this.items = p;
			}
			else
			{
				this.item = null;
				this.items = null;
			}
			this.isOK = true;
		}

		public DlgItemData item;

		public DlgItemData[] items;

		public bool isOK;
	}

	protected class AddItemListItems : IComparable
	{
		public AddItemListItems(SelectDlgBase<SelectDlgItem, DlgItemData> s, int id, DlgItemData i, string e)
		{
			this.script = s;
			this.nID = id;
			this.item = i;
			this.emptyString = e;
		}

		/// <summary>
		/// Null items sort first. Equal results fall back to ascending nID. Otherwise the subclass
		/// result is negated unless reverse sort is on. For example, a result of 5 becomes -5,
		/// putting this entry first.
		/// </summary>
		public int CompareTo(object obj)
		{
			DlgItemData item = (obj as SelectDlgBase<SelectDlgItem, DlgItemData>.AddItemListItems).item;
			if (this.item == null)
			{
				return (item != null) ? (-1) : 0;
			}
			if (item == null)
			{
				return 1;
			}
			int itemSortResult = this.script.GetItemSortResult(this.item, item);
			if (itemSortResult == 0)
			{
				return this.nID - (obj as SelectDlgBase<SelectDlgItem, DlgItemData>.AddItemListItems).nID;
			}
			return (!this.script.GetSettings().isReverseSort) ? (-itemSortResult) : itemSortResult;
		}

		private SelectDlgBase<SelectDlgItem, DlgItemData> script;

		public int nID;

		public DlgItemData item;

		public string emptyString;
	}

	public class SortTypeInfo
	{
		public SortTypeInfo(int nID, string szName)
		{
			this.m_nID = nID;
			this.m_szName = szName;
		}

		public int m_nID;

		public string m_szName;
	}

	public class SelectDlgSettings
	{
		/// <summary>
		/// All filter masks start with every bit false.
		/// </summary>
		public SelectDlgSettings()
		{
			this.nSortType = 0;
			this.isReverseSort = false;
			this.property = new BitArray(5);
			this.military = new BitArray(3);
			this.cost = new BitArray(6);
			this.rank = new BitArray(7);
			this.job = new BitArray(10);
		}

		public int nSortType { get; set; }

		public bool isReverseSort { get; set; }

		public BitArray property { get; set; }

		public BitArray military { get; set; }

		public BitArray cost { get; set; }

		public BitArray rank { get; set; }

		public BitArray job { get; set; }
	}
}
