// ビルド情報 : 配信プラットフォームのコード (Androidは13)
public static class BuildInfo
{
	public const int PLATFORM__IOS = 12;
	public const int PLATFORM__PS4 = 14;
}
