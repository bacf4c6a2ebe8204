/*
 * Turns the C# FoxConfig into a Java config object for the native Android tracking library and
 * activates it. The Java object is created only when the app id is positive and the key and salt
 * are non-null. Otherwise it stays null, the settings step is skipped and activate does nothing.
 */
using UnityEngine;

namespace Galtavex.Android {

public class AndroidFoxConfigClient {

	private AndroidJavaObject foxConfig;
	private AndroidJavaObject currentActivity = new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity");

	public AndroidFoxConfigClient(FoxConfig config) {
		if(	0 < config.androidAppId &&
			config.androidAppKey != null &&
			config.androidAppSalt != null) {

			foxConfig = new AndroidJavaObject("co.cyberz.fox.FoxConfig", currentActivity, config.androidAppId, config.androidAppKey, config.androidAppSalt);
			createFoxConfig(config);
		}
	}

	public void activate() {
		if(foxConfig != null) {
			foxConfig.Call("activate");
		}
	}

	private void createFoxConfig(FoxConfig config) {
		bool boolTrue = true;
		if(config.serverUrl != null) {
			foxConfig.Set("serverUrl", config.serverUrl);
		}
		if(config.analyticsServerUrl != null) {
			foxConfig.Set("aServerUrl", config.analyticsServerUrl);
		}
		foxConfig.Set("isDebug", config.isDebug);
		// isOffline is a nullable flag: null leaves the offline option unset, and only true or
		// false add it.
		if(config.isOffline != null) {
			if(config.isOffline == boolTrue) {
				foxConfig.Call<AndroidJavaObject>("addOfflineModeOption", new object[1] {true});
			} else {
				foxConfig.Call<AndroidJavaObject>("addOfflineModeOption", new object[1] {false});
			}
		}
	}
}

}
