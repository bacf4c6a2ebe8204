/*
 * Title menu entry row. ListData holds an ID, a display name and whether the entry can be chosen,
 * and each data change copies the name into objName.
 */
using UnityEngine;

public class TitleMenuItem : SelectDlgItemBase<TitleMenuItem.ListData> {
	public class ListData {
		public int		id;		// ID情報
		public string	name;	// アイテム名
		public bool		isEnable;	// 選択可能

		public ListData(int _id, string _name, bool _enable = true) {
			id = _id;
			name = _name;
			isEnable = _enable;
		}
	}

	public GameObject	objName;	// 名前

	/// <summary>
	/// データ変更に伴う表示変更処理
	/// </summary>
	protected override void OnChangeItemData() {
		objName.ChangeText(itemData.name);
	}
}
