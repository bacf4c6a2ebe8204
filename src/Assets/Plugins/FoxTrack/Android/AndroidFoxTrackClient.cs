/*
 * Static Android entry points for tracking; each call forwards to static methods of one Java
 * wrapper object created once with the class. Configs, install options and events are first
 * converted to Java objects by their client classes. User info crosses the boundary as JSON text.
 */
using UnityEngine;

namespace Galtavex.Android {
public class FoxTrackPluginAndroid {

	private static AndroidJavaObject foxTrack = new AndroidJavaObject("co.cyberz.fox.support.unity.Fox");

	public FoxTrackPluginAndroid() {}

	public static void activate(FoxConfig config) {
		AndroidFoxConfigClient foxConfigClient = new AndroidFoxConfigClient(config);
		foxConfigClient.activate();
	}

	public static void trackInstall() {
		foxTrack.CallStatic("trackInstall");
	}

	public static void trackInstall(FoxTrackOption option) {
		AndroidJavaObject tOption = new AndroidTrackOptionClient(option).getAndroidTrackOptionClient();
		foxTrack.CallStatic("trackInstall", tOption);
	}

	public static void trackSession() {
		foxTrack.CallStatic("trackSession");
	}

	public static void trackEvent(FoxEvent e) {
		AndroidFoxEventClient foxEvent = new AndroidFoxEventClient(e);
		// When the event client built no Java object, the value passed here is null.
		foxTrack.CallStatic("trackEvent", foxEvent.getFoxEventJavaObject());
	}

	public static void trackEventByBrowser(string url) {
		foxTrack.CallStatic("trackEventByBrowser", url);
	}

	public static bool isConversionCompleted() {
		return foxTrack.CallStatic<bool>("isConversionCompleted");
	}

	public static void setUserInfo(string userInfo) {
		// Null or empty text is ignored; anything else is parsed into a Java JSONObject before
		// being handed over.
		if(userInfo != null && 0 < userInfo.Length) {
			AndroidJavaObject json = new AndroidJavaObject("org.json.JSONObject", userInfo);
			foxTrack.CallStatic("setUserInfo", json);
		}
	}

	public static string getUserInfo() {
		AndroidJavaObject json = foxTrack.CallStatic<AndroidJavaObject>("getUserInfo");
		return json.Call<string>("toString");
	}

	public static string getXuniqId() {
		AndroidFoxIdsClient foxIdsClient = new AndroidFoxIdsClient();
		string result = foxIdsClient.getXuniq();
		return result;
	}
}

}
