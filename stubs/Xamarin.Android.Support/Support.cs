// Stand-in for the Android Support libraries' Xamarin bindings: ActivityCompat (the permission
// prompt: this device grants what is asked and answers the activity's OnRequestPermissionsResult),
// ContextCompat (drawables from the app's resources), FragmentActivity/AppCompatActivity (activities
// as the v4/v7 libraries extend them) and the v7 Toolbar (a view group keeping its navigation icon).
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Views;

namespace Android.Support.V4.App
{
    public class FragmentActivity : Activity
    {
    }

    public static class ActivityCompat
    {
        public static void RequestPermissions(Activity activity, string[] permissions, int requestCode)
        {
            var results = new Permission[permissions.Length];
            for (int i = 0; i < results.Length; i++)
                results[i] = activity.CheckCallingOrSelfPermission(permissions[i]);
            new Handler(Looper.MainLooper).Post(() => activity.OnRequestPermissionsResult(requestCode, permissions, results));
        }
    }
}

namespace Android.Support.V4.Content
{
    public static class ContextCompat
    {
        public static Drawable GetDrawable(Context context, int id) => context.Resources.GetDrawable(id);
    }
}

namespace Android.Support.V7.App
{
    public class AppCompatActivity : Android.Support.V4.App.FragmentActivity
    {
    }
}

namespace Android.Support.V7.Widget
{
    public class Toolbar : ViewGroup
    {
        public Toolbar(Context context) : base(context) { }

        public Drawable NavigationIcon { get; set; }

        public void SetNavigationIcon(int resId) => NavigationIcon = Resources.GetDrawable(resId);

        public void SetTitleTextColor(Color color) { }
    }
}
