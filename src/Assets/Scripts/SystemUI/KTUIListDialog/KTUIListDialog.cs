/*
 * A list selection dialog. Set supplies the menu array that GetItemNum and GetItemData expose to
 * the base dialog. A choice or a cancel is reported in two ways: a SendMessage to recieveObject
 * naming decideMethod or cancelMethod, and writes into a Blocked holder whose volatile isSelect
 * flag can be polled. isSendMessage limits the message to the first result only, and every result
 * ends with Exit, which closes the object directly. The back button and a forced close both go
 * through OnCanceled.
 */
using System;
using System.Collections;
using UnityEngine;

public class KTUIListSelect : SelectDlgBase<KTUIListSelect_Item, KTUIListSelect_Item.ListData>
{
	public string text { get; set; }

	public GameObject recieveObject { get; set; }

	public string decideMethod { get; set; }

	public string cancelMethod { get; set; }

	public SE_ID se_Open { get; set; }

	public KTUIListSelect.Blocked resultReciever { get; set; }

	public KTUIListSelect()
	{
		this.resultReciever = null;
		this.recieveObject = null;
		this.decideMethod = null;
		this.cancelMethod = null;
		this.text = "OK?";
		this.methodSelected = "OnSelectListSelect";
		this.methodCanceled = "OnCancelListSelect";
		this.se_Open = SE_ID.Default;
	}

	protected override void OnAwake()
	{
		base.OnAwake();
		this.Hook_BackButton();
		base.gameObject.SetLayerChildAll(base.gameObject, 0);
	}

	protected override void OnStart()
	{
		base.OnStart();
		this.gameObject.Open(this.se_Open);
		this.textObject.ChangeText(this.text);
		this.textObject.SetActive(true);
	}

	public void Set(params KTUIListSelect_Item.ListData[] _menus)
	{
		this.menus = _menus;
	}

	protected override int GetItemNum()
	{
		if (this.menus == null)
		{
			return 0;
		}
		return this.menus.Length;
	}

	protected override KTUIListSelect_Item.ListData GetItemData(int nID)
	{
		if (this.menus != null && nID >= 0 && nID < this.menus.Length)
		{
			return this.menus[nID];
		}
		return null;
	}

	protected override void OnCanceled()
	{
		// "Cancel" is the sentinel id that SelectedItem maps to nSelectedID -1 and isDecide false.
		KTUIListSelect.SelectedItem message = new KTUIListSelect.SelectedItem("Cancel");
		// The message goes out only on the first result; a later cancel or select still overwrites
		// resultReciever and calls Exit again.
		if (this.recieveObject != null && this.cancelMethod != null && !this.isSendMessage)
		{
			this.recieveObject.SendMessage(this.cancelMethod, message, SendMessageOptions.DontRequireReceiver);
		}
		if (this.resultReciever != null)
		{
			// selectedItem is written before the volatile isSelect, so a poller that sees isSelect
			// true also sees the item.
			this.resultReciever.selectedItem = message;
			this.resultReciever.isSelect = true;
		}
		this.isSendMessage = true;
		this.Exit();
	}

	protected override bool OnSelected(SelectDlgBase<KTUIListSelect_Item, KTUIListSelect_Item.ListData>.Result result)
	{
		// The chosen row's string id is passed through unchanged; ids built from ints parse back
		// in nSelectedID.
		KTUIListSelect.SelectedItem message = new KTUIListSelect.SelectedItem(result.item.id);
		if (this.recieveObject != null && this.decideMethod != null && !this.isSendMessage)
		{
			this.recieveObject.SendMessage(this.decideMethod, message, SendMessageOptions.DontRequireReceiver);
		}
		if (this.resultReciever != null)
		{
			this.resultReciever.selectedItem = message;
			this.resultReciever.isSelect = true;
		}
		this.isSendMessage = true;
		this.Exit();
		return true;
	}

	/// <summary>
	/// The back button is treated as a cancel followed by the dialog sound, and the coroutine ends
	/// at once.
	/// </summary>
	public override IEnumerator OnPushBackButton()
	{
		this.OnCanceled();
		SoundManager.Instance.PlaySE(SE_ID.Global_Dialog, 1f, false, 0f);
		yield break;
	}

	protected override void OnExit()
	{
		base.gameObject.CloseDirect(null);
	}

	/// <summary>
	/// A forced close is reported to listeners as a cancel.
	/// </summary>
	protected override void OnForceClose()
	{
		this.OnCanceled();
	}

	/// <summary>
	/// Null until Set is called, in which case the dialog reports zero items and GetItemData
	/// returns null.
	/// </summary>
	private KTUIListSelect_Item.ListData[] menus;

	[SerializeField]
	private GameObject textObject;

	/// <summary>
	/// Becomes true after the first result so that SendMessage is not repeated.
	/// </summary>
	private bool isSendMessage;

	public class SelectedItem
	{
		public SelectedItem(string _szSelectedID)
		{
			this.szSelectedID = _szSelectedID;
		}

		/// <summary>
		/// Returns -1 for "Cancel", otherwise the parsed integer, and 0 when the id is not an
		/// integer (for example "abc" gives 0), so id "0" and an unparsable id read the same here;
		/// szSelectedID keeps the difference.
		/// </summary>
		public int nSelectedID
		{
			get
			{
				if (this.szSelectedID == "Cancel")
				{
					return -1;
				}
				int result = 0;
				try
				{
					result = int.Parse(this.szSelectedID);
				}
				catch (Exception)
				{
				}
				return result;
			}
		}

		public bool isDecide
		{
			get
			{
				return this.szSelectedID != "Cancel";
			}
		}

		public string szSelectedID;
	}

	/// <summary>
	/// Result holder for callers that wait by polling isSelect instead of receiving a message; it
	/// starts empty and unselected and is filled by OnSelected or OnCanceled.
	/// </summary>
	public class Blocked
	{
		public Blocked()
		{
			this.selectedItem = null;
			this.isSelect = false;
		}

		public KTUIListSelect.SelectedItem selectedItem;

		public volatile bool isSelect;
	}
}
