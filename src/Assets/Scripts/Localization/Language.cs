// 言語 (ClientSettingData.language に数値で保存)
public enum Language
{
	JP = 0,
	ZH_TW = 1,
}
