/*
 * Builds the Java event object that FoxTrackPluginAndroid.trackEvent sends, from a C# FoxEvent.
 * The constructor picks a Java constructor from the name and point id. It then copies the price,
 * identifiers, the JSON info string and the extra parameters onto that object. An event that fits
 * neither constructor case leaves the object null and nothing is copied.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Galtavex.Android {
public class AndroidFoxEventClient {

	private AndroidJavaObject foxEvent;

	public AndroidFoxEventClient(FoxEvent e) {
		// A positive ltvPointId uses the two-argument constructor and zero uses the name-only one.
		// A negative id, or a null or empty name, returns before any field is set.
		if(0 < e.ltvPointId && e.eventName != null && 0 < e.eventName.Length) {
			foxEvent = new AndroidJavaObject("co.cyberz.fox.service.FoxEvent", e.eventName, e.ltvPointId);
		} else if( e.ltvPointId == 0 &&
				e.eventName != null && 0 < e.eventName.Length) {
			foxEvent = new AndroidJavaObject("co.cyberz.fox.service.FoxEvent", e.eventName);
		} else {
			return;
		}
		createFoxEvent(e);
	}

	public AndroidJavaObject getFoxEventJavaObject() {
		return foxEvent;
	}

	private void createFoxEvent(FoxEvent e) {
		// Non-positive numbers are written as zero, so a price of -5 is sent as 0.0; the same rule
		// applies to value and quantity.
		if(0 < e.price) {
			foxEvent.Set("price", e.price);
		} else {
			foxEvent.Set("price", 0D);
		}
		if(e.sku != null) {
			foxEvent.Set("sku", e.sku);
		}
		if(e.currency != null) {
			foxEvent.Set("currency", e.currency);
		}
		if(e.buid != null) {
			foxEvent.Set("buid", e.buid);
		}
		if(0 < e.value) {
			foxEvent.Set("value", e.value);
		} else {
			foxEvent.Set("value", 0);
		}
		if(e.orderId != null) {
			foxEvent.Set("orderId", e.orderId);
		}
		if(e.itemName != null) {
			foxEvent.Set("itemName", e.itemName);
		}
		if(0 < e.quantity) {
			foxEvent.Set("quantity", e.quantity);
		} else {
			foxEvent.Set("quantity", 0);
		}
		addEventInfo(e);
		addParams(e);
	}

	private void addEventInfo(FoxEvent e) {
		if(e.eventInfo != null && 0 < e.eventInfo.Length) {
			AndroidJavaObject json = new AndroidJavaObject("org.json.JSONObject", e.eventInfo);
			foxEvent.Set("eventInfo", json);
		}
	}

	private void addParams(FoxEvent e) {
		Dictionary<string, string> param = e.getParams();
		if(param == null) {
			return;
		}
		foreach (string key in param.Keys) {
			foxEvent.Call<AndroidJavaObject>("addExtraInfo", key, param[key]);
		}
	}
}

}
