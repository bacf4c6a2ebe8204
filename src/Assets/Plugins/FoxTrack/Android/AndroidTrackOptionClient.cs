/*
 * Builds a Java FoxTrackOption from a FoxTrackOption by copying in a non-empty buid and redirect
 * URL and the opt-out flag, and by registering the option itself as the tracking-state listener;
 * callers read the built object through getAndroidTrackOptionClient.
 */
using UnityEngine;
using Galtavex.Common;

namespace Galtavex.Android {
internal class AndroidTrackOptionClient {

	private AndroidJavaObject option;

	public AndroidTrackOptionClient(FoxTrackOption tOption) {
		option = new AndroidJavaObject("co.cyberz.fox.FoxTrackOption");

		if(!isEmpty(tOption.buid)) {
			addBuid(tOption.buid);
		}
		if(!isEmpty(tOption.redirectURL)) {
			addRedirectUrl(tOption.redirectURL);
		}
		// Only true is ever passed to Java, so a false optout adds nothing.
		if(tOption.optout) {
			doOptOut();
		}
		if(tOption != null) {
			setTrackingStateListener(tOption);
		}
	}

	public AndroidJavaObject getAndroidTrackOptionClient() {
		return option;
	}

	/// <summary>
	/// Null and zero-length strings both count as empty, so neither is sent to Java.
	/// </summary>
	private bool isEmpty(string str) {
		if(str != null && 0 < str.Length) {
			return false;
		}
		return true;
	}

	private void addRedirectUrl(string redirectUrl) {
		option.Call<AndroidJavaObject>("addRedirectUrl", redirectUrl);
	}

	private void addBuid(string buid) {
		option.Call<AndroidJavaObject>("addBuid", buid);
	}

	private void doOptOut() {
		option.Call<AndroidJavaObject>("addOptOut", true);
	}

	private void setTrackingStateListener(IFoxTrackListener listener) {
		option.Call<AndroidJavaObject>("setTrackingStateListener", new TrackingStateListener(listener));
	}
}

}
