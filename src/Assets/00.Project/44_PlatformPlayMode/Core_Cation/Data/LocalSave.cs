/*
 * Wraps PlayerPrefs for strings. A missing key reads as an empty string, a null value is refused
 * with false, and Save writes pending changes to disk.
 */
using UnityEngine;

// 端末に文字列を保存する (PlayerPrefs)
public static class LocalSave
{
	public static string GetString(string key)
	{
		return PlayerPrefs.GetString(key, string.Empty);
	}

	public static bool SetString(string key, string value)
	{
		if (value == null) return false;
		PlayerPrefs.SetString(key, value);
		return true;
	}

	public static void Save()
	{
		PlayerPrefs.Save();
	}
}
