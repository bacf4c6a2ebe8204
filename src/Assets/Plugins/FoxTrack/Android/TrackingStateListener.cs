/*
 * Implements the Java TrackingStateListener interface by passing its onComplete callback on to
 * LoadTrackComplete on the wrapped listener.
 */
using UnityEngine;
using Galtavex.Common;

namespace Galtavex.Android {
internal class TrackingStateListener : AndroidJavaProxy {

	private IFoxTrackListener listener;

	internal TrackingStateListener(IFoxTrackListener listener) : base("co.cyberz.fox.FoxTrackOption$TrackingStateListener") {
		this.listener = listener;
	}

	/// <summary>
	/// Java calls this by name through the proxy, so the name must match the interface method.
	/// </summary>
	private void onComplete() {
		listener.LoadTrackComplete();
	}
}
}
