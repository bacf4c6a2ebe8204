// 決戦のお題 (WrestleInfoData.theme、文言は MSG_WRESTLE_REQUIREMENT_<値>)
public enum WrestleMainTheme
{
	NONE = 0,		// 条件なし
	YARI_ONLY = 1,	// 槍兵のみ
	KIBA_ONLY = 2,	// 騎馬のみ
	TEPPO_ONLY = 3,	// 鉄砲のみ
}
