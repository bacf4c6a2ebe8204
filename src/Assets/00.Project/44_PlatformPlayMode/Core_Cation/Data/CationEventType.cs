// 出陣の種類 (GameWorkData.chosenEventType)
public enum CationEventType
{
	NONE = 0,
	DAIMYO,		// 大名依頼
	NONDAIMYO,	// 依頼
	MOCK,		// 演習
	WRESTLE,	// 決戦
	WAR,		// 国盗り
}
