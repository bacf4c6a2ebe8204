/// <summary>
/// Title menu dialog filled through Set with an array of entries. The item count and lookups read
/// that array, giving 0 items or null for a missing array or an out-of-range index. Each entry's
/// isEnable decides whether it can be chosen, and the constructor names OnSelectTitleMenu and
/// OnCancelTitleMenu as the selection and cancel methods.
/// </summary>
public class TitleMenuSelect : SelectDlgBase<TitleMenuItem, TitleMenuItem.ListData> {
	private	TitleMenuItem.ListData[]	menus;

	public TitleMenuSelect() : base() {
		methodSelected = "OnSelectTitleMenu";
		methodCanceled = "OnCancelTitleMenu";
	}

	public void Set(params TitleMenuItem.ListData[] _menus) {
		menus = _menus;
	}

	protected override void OnAwake() {
		base.OnAwake();
	}

	protected override void OnStart() {
		base.OnStart();
	}

	/// <summary>
	/// 総数の取得
	/// </summary>
	/// <returns></returns>
	protected override int GetItemNum() {
		if(menus == null) { return 0; }
		return menus.Length;
	}

	/// <summary>
	/// アイテムデータ取得
	/// </summary>
	/// <param name="nID"></param>
	/// <returns></returns>
	protected override TitleMenuItem.ListData GetItemData(int nID) {
		if(menus != null && nID >= 0 && nID < menus.Length) { return menus[nID]; }
		return null;
	}

	protected override bool isEnabled(TitleMenuItem.ListData item, out string text) {
		text = null;
		return item.isEnable;
	}
}
