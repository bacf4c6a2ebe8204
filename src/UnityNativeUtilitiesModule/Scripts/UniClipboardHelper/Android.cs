/*
 * Passes text to other Android apps by starting a plain-text ACTION_SEND intent from the current
 * Unity activity, then releases the Java object references it created.
 */
using UnityEngine;

namespace UniClipboardHelper
{
    public static class Android
    {
        public static void SetClipboard(string exportData)
        {
            AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
            AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent");

            intentObject.Call<AndroidJavaObject>("setAction", "android.intent.action.SEND");
            intentObject.Call<AndroidJavaObject>("setType", "text/plain");
            intentObject.Call<AndroidJavaObject>("putExtra", "android.intent.extra.TEXT", exportData);
            // The intent carries the text as its EXTRA_TEXT, and the system routes it to an app
            // that accepts plain-text sends.
            currentActivity.Call("startActivity", intentObject);

            intentObject.Dispose();
            currentActivity.Dispose();
        }
    }
}
