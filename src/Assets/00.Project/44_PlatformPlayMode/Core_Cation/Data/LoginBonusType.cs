// ログインボーナスの種類 (LoginBonusData.tp)
public enum LoginBonusType
{
	ACCUMULATIVE = 0,	// 累計
	SERIAL = 1,			// 連続
}
