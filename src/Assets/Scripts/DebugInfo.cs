/*
 * Sends a message to the Unity console, or keeps the latest one in drawText for on-screen display.
 */
using UnityEngine;

// デバッグ出力
public static class DebugInfo
{
	// 画面表示用の最新メッセージ
	public static string drawText = string.Empty;

	public static void Log(string message)
	{
		Debug.Log(message);
	}

	public static void Draw(string message)
	{
		drawText = message;
	}
}
