// Stand-in for the F.O.X tracking SDK (renamed Galtavex; plug-in, not rebuilt): Fox records the events it is asked to track and sends nothing.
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

    public static class Fox
    {
        public static readonly List<FoxEvent> TrackedEvents = new List<FoxEvent>();

        static Fox() { UnityEngine.EngineHost.OnReset += () => TrackedEvents.Clear(); }

        public static void trackEvent(FoxEvent e) { TrackedEvents.Add(e); }
    }
}
