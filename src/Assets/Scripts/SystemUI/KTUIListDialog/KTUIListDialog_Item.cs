/*
 * A list dialog row that writes its ListData text onto objName in OnChangeItemData; ListData pairs
 * a string id with display text, turning int ids into strings.
 */
using UnityEngine;

public class KTUIListSelect_Item : SelectDlgItemBase<KTUIListSelect_Item.ListData>
{
	protected override void OnChangeItemData()
	{
		this.objName.ChangeText(this.itemData.text);
	}

	public GameObject objName;

	public class ListData
	{
		public ListData(string _id, string _text)
		{
			this.id = _id;
			this.text = _text;
		}

		public ListData(int _id, string _text)
		{
			this.id = _id.ToString();
			this.text = _text;
		}

		public string id;

		public string text;
	}
}
