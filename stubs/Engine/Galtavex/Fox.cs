// Stand-in for the F.O.X tracking SDK (renamed Galtavex; plug-in, not rebuilt): Fox records the install and the events it is asked to track and passes
// the calls to the game's platform plug-in (whose Java side is the AndroidJavaObject stand-in, which records them).
using System.Collections.Generic;

namespace Galtavex.Common
{
    public interface IFoxTrackListener
    {
        void LoadTrackComplete();
    }
}

namespace Galtavex
{
    public class FoxConfig
    {
        public int androidAppId;
        public string androidAppKey, androidAppSalt, serverUrl, analyticsServerUrl;
        public bool isDebug;
        public bool? isOffline;
    }

    public class FoxTrackOption : Common.IFoxTrackListener
    {
        public string buid, redirectURL;
        public bool optout;
        public virtual void LoadTrackComplete() { }
    }

    public class FoxEvent
    {
        public string eventName, sku, currency, buid, orderId, itemName, eventInfo;
        public int ltvPointId, quantity;
        public double price, value;
        readonly Dictionary<string, string> extraParams = new Dictionary<string, string>();

        public FoxEvent(string eventName, int ltvPointId) { this.eventName = eventName; this.ltvPointId = ltvPointId; }

        public static FoxEvent makePurchase(string eventName, int ltvPointId, double price, string currency) =>
            new FoxEvent(eventName, ltvPointId) { price = price, currency = currency };

        public Dictionary<string, string> getParams() => extraParams;
    }

    // The SDK's facade: hands each call to the platform plug-in the game ships (Galtavex.Android.FoxTrackPluginAndroid on
    // Android, Galtavex.FoxTrackPluginDefaults elsewhere), found by name as the facade's #if would pick it.
    public static class Fox
    {
        public static readonly List<FoxEvent> TrackedEvents = new List<FoxEvent>();
        public static bool InstallTracked;

        static Fox() { UnityEngine.EngineHost.OnReset += () => { TrackedEvents.Clear(); InstallTracked = false; }; }

        public static void activate(FoxConfig config) { Plugin("activate", config); }
        public static void trackInstall() { InstallTracked = true; Plugin("trackInstall"); }
        public static void trackEvent(FoxEvent e) { TrackedEvents.Add(e); Plugin("trackEvent", e); }

        static void Plugin(string method, params object[] args)
        {
            var t = System.Type.GetType(UnityEngine.Application.platform == UnityEngine.RuntimePlatform.Android
                ? "Galtavex.Android.FoxTrackPluginAndroid, Assembly-CSharp" : "Galtavex.FoxTrackPluginDefaults, Assembly-CSharp");
            t?.GetMethod(method, System.Array.ConvertAll(args, a => a.GetType()))?.Invoke(null, args);
        }
    }
}
