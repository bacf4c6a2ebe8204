// Stand-in for the OneSignal push SDK (plug-in, not rebuilt): records the tags it is sent.
using System.Collections.Generic;

public class OneSignal
{
    public static readonly Dictionary<string, string> SentTags = new Dictionary<string, string>();

    static OneSignal() { UnityEngine.EngineHost.OnReset += () => SentTags.Clear(); }

    public static void SendTag(string tagName, string tagValue) { SentTags[tagName] = tagValue; }
}
