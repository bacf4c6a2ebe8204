using Galtavex.Common;

namespace Galtavex {

public class FoxTrackPluginDefaults {

	public FoxTrackPluginDefaults() {}

	/*
	 * [public] activate
	 */
	public static void activate(FoxConfig config) {}

	/*
	 * [public] trackInstall
	 */
	public static void trackInstall() {}

	/*
	 * [public] trackInstall
	 */
	public static void trackInstall(FoxTrackOption option) {}

	/*
	 * [public] trackSession
	 */
	public static void trackSession() {}

	/*
	 * [public] trackEvent
	 */
	public static void trackEvent(FoxEvent foxEvent) {}

	/*
	 * [public] trackEvent (By javascript on browser)
	 */
	public static void trackEventByBrowser(string url) {}

	/*
	 * [public] isConversionCompleted
	 */
	public static bool isConversionCompleted() { return false; }

	/*
	 * [public] setUserInfo
	 */
	public static void setUserInfo(string userInfo) {}

	/*
	 * [public] getUserInfo
	 */
	public static string getUserInfo() { return null; }

	/*
	 * [public] getXuniqId
	 * return null
	 */
	public static string getXuniqId() { return null; }
}

}
