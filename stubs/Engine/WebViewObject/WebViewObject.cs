// Stand-in for gree unity-webview's WebViewObject (plug-in, not rebuilt): no browser; it records the page it is told to show so the screen can print it.
using UnityEngine;

public class WebViewObject : MonoBehaviour
{
    public delegate void Callback(string msg);

    Callback onJS;

    public string Url { get; private set; }
    public bool Visibility { get; private set; }
    public int[] Margins { get; private set; } = new int[4];

    public void Init(Callback cb = null) { onJS = cb; }
    public void LoadURL(string url) { Url = url; }
    public void SetMargins(int left, int top, int right, int bottom) { Margins = new[] { left, top, right, bottom }; }
    public void SetVisibility(bool v) { Visibility = v; }

    // What the page's script sends through Unity.call(msg).
    public void CallFromJS(string message) => onJS?.Invoke(message);
}
