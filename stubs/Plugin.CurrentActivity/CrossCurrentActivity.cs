// Stand-in for Plugin.CurrentActivity: CrossCurrentActivity.Current.Activity is the activity that
// the app gave it (Init(activity, bundle) from its OnCreate, or the Activity setter).
using Android.App;
using Android.OS;

namespace Plugin.CurrentActivity
{
    public interface ICurrentActivity
    {
        Activity Activity { get; set; }

        void Init(Activity activity, Bundle bundle);
    }

    public static class CrossCurrentActivity
    {
        public static ICurrentActivity Current { get; } = new CurrentActivityImplementation();
    }

    internal sealed class CurrentActivityImplementation : ICurrentActivity
    {
        public Activity Activity { get; set; }

        public void Init(Activity activity, Bundle bundle) => Activity = activity;
    }
}
