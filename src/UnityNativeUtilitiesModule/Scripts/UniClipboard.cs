using UnityEngine;
using UniClipboardHelper;

public static class UniClipboard
{
    public static string value
    {
        set
        {
            Android.SetClipboard(value);
        }
        get
        {
            return PC.clipBoard;
        }
    }
}
