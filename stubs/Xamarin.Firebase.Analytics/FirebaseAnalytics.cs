// Stand-in for Firebase Analytics (Xamarin.Firebase.Analytics): the app's user id, screens and
// events are taken and sent nowhere (this machine reaches no analytics).
using Android.App;
using Android.Content;
using Android.OS;

namespace Firebase.Analytics
{
    public class FirebaseAnalytics : Java.Lang.Object
    {
        private static readonly FirebaseAnalytics instance = new FirebaseAnalytics();

        public static FirebaseAnalytics GetInstance(Context context) => instance;

        public void SetUserId(string id) { }

        public void SetCurrentScreen(Activity activity, string screenName, string screenClassOverride) { }

        public void LogEvent(string name, Bundle parameters) { }

        public static class Param
        {
            public const string ItemId = "item_id";
            public const string ItemName = "item_name";
        }
    }
}
