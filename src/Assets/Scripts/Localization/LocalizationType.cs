// 言語の別名 (LocalizationManager.GetLanguage() と比較する)
public static class LocalizationType
{
	public const Language jpn = Language.JP;
}
