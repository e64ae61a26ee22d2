using System;
using Android.App;
using Android.Content;
using Xamarin.Forms.Platform.Android;

namespace CyvoVik.XForms.Droid
{
    /// <summary>
    /// The app's activity, which Forms.Context is: the links, native logins and platform services
    /// reach it as CurrentActivity and hear activity results through ActivityResult.
    /// </summary>
    [Activity(Label = "cyvoVik", MainLauncher = true)]
    public class MainActivity : FormsAppCompatActivity
    {
        public static Activity CurrentActivity { get; private set; }

        public event EventHandler<ActivityResultEventArgs> ActivityResult;
    }

    public class ActivityResultEventArgs : EventArgs
    {
        public ActivityResultEventArgs(int requestCode, Result resultCode, Intent data)
        {
            RequestCode = requestCode;
            ResultCode = resultCode;
            Data = data;
        }

        public int RequestCode { get; }
        public Result ResultCode { get; }
        public Intent Data { get; }
    }
}
