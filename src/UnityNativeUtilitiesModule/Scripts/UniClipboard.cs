/*
 * Writes go to the Android helper on Android and to PC.clipBoard elsewhere; reads always come from
 * PC.clipBoard.
 */
using UnityEngine;
using UniClipboardHelper;

public static class UniClipboard
{
    public static string value
    {
        set
        {
            if (Application.platform == RuntimePlatform.Android)
                Android.SetClipboard(value);
            else
                PC.clipBoard = value;
        }
        get
        {
            return PC.clipBoard;
        }
    }
}
