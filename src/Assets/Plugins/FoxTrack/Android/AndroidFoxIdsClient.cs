/*
 * Reads the xuniq identifier by calling the Java Ids class's static get with the current Unity
 * activity and the key "xuniq".
 */
using UnityEngine;

namespace Galtavex.Android {
public class AndroidFoxIdsClient {

	private const string KEY_XUNIQ = "xuniq";

	/// <summary>
	/// These Java handles are created once, when the class is first used, and are shared by every
	/// instance.
	/// </summary>
	private static AndroidJavaObject foxIds = new AndroidJavaObject("co.cyberz.fox.extra.Ids");
	private static AndroidJavaObject currentActivity = new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity");

	public AndroidFoxIdsClient() {}

	public string getXuniq() {
		string xuniqId = foxIds.CallStatic<string>("get", currentActivity, KEY_XUNIQ);
		return xuniqId;
	}
}

}
