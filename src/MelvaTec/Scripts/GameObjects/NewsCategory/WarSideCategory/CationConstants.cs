// ゲーム共通の定数
public static class CationConstants
{
	// 国盗り : どちらの陣営にも属していない
	public const int WAR_SIDE_NEUTRAL = 0;
}
