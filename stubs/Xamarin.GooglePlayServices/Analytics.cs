// Stand-in for Google Play services' Analytics (Android.Gms.Analytics, HitBuilders): trackers are
// made and hits built as the app asks, and sent nowhere (this machine reaches no analytics).
using System.Collections.Generic;
using Android.Content;

namespace Android.Gms.Analytics
{
    public class GoogleAnalytics : Java.Lang.Object
    {
        private static readonly GoogleAnalytics instance = new GoogleAnalytics();

        public static GoogleAnalytics GetInstance(Context context) => instance;

        public void SetLocalDispatchPeriod(int dispatchPeriodInSeconds) { }

        public Tracker NewTracker(string trackingId) => new Tracker();
    }

    public class Tracker : Java.Lang.Object
    {
        /// <summary>
        /// Every setter and Send here ignores its argument and keeps nothing, whereas the real
        /// Tracker stores set values for later hits and queues each sent hit for dispatch.
        /// </summary>
        public void Set(string key, string value) { }
        public void SetAppName(string value) { }
        public void SetAppVersion(string value) { }
        public void SetScreenName(string value) { }
        public void Send(IDictionary<string, string> hit) { }
    }
}

namespace Android.Gms.Analytics.HitBuilders
{
    public class ScreenViewBuilder : Java.Lang.Object
    {
        public IDictionary<string, string> Build() => new Dictionary<string, string> { { "&t", "screenview" } };
    }

    public class EventBuilder : Java.Lang.Object
    {
        private readonly Dictionary<string, string> hit = new Dictionary<string, string> { { "&t", "event" } };

        public EventBuilder SetCategory(string category) { hit["&ec"] = category; return this; }
        public EventBuilder SetAction(string action) { hit["&ea"] = action; return this; }
        public EventBuilder SetLabel(string label) { hit["&el"] = label; return this; }
        public EventBuilder SetValue(long value) { hit["&ev"] = value.ToString(); return this; }

        public IDictionary<string, string> Build() => new Dictionary<string, string>(hit);
    }
}
