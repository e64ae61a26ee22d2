// Stand-in for the Facebook SDK (Xamarin.Facebook, Xamarin.Facebook.Login): logging in opens a
// Facebook login screen (for a result, request code 64206) that at once accepts and hands back the
// access token of the setting CYVOVIK_FACEBOOK_TOKEN (default facebook-test-token), which the
// replacement server knows; the activity passes that result to the callback manager, whose
// registered callback gets OnSuccess (OnCancel when the screen returned no token).
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.OS;

namespace Xamarin.Facebook
{
    public static class FacebookSdk
    {
        /// <summary>
        /// Does nothing in this stub, whereas the real SDK initializes itself from the application
        /// context.
        /// </summary>
        public static void SdkInitialize(Context applicationContext) { }
    }

    public class FacebookException : Java.Lang.RuntimeException
    {
        public FacebookException(string message) : base(message) { }
    }

    public class AccessToken : Java.Lang.Object
    {
        internal AccessToken(string token)
        {
            Token = token;
        }

        public string Token { get; }
    }

    public interface IFacebookCallback : Android.Runtime.IJavaObject
    {
        void OnSuccess(Java.Lang.Object result);
        void OnCancel();
        void OnError(FacebookException error);
    }

    public interface ICallbackManager : Android.Runtime.IJavaObject
    {
        bool OnActivityResult(int requestCode, int resultCode, Intent data);
    }

    public static class CallbackManagerFactory
    {
        public static ICallbackManager Create() => new CallbackManager();
    }

    internal sealed class CallbackManager : Java.Lang.Object, ICallbackManager
    {
        private readonly Dictionary<int, Action<int, Intent>> callbacks = new Dictionary<int, Action<int, Intent>>();

        public void Register(int requestCode, Action<int, Intent> callback) => callbacks[requestCode] = callback;

        public bool OnActivityResult(int requestCode, int resultCode, Intent data)
        {
            if (!callbacks.TryGetValue(requestCode, out var callback))
                return false;
            callback(resultCode, data);
            return true;
        }
    }
}

namespace Xamarin.Facebook.Login
{
    public enum LoginBehavior
    {
        NativeWithFallback = 0,
        NativeOnly = 1,
        WebOnly = 2
    }

    public class LoginResult : Java.Lang.Object
    {
        internal LoginResult(AccessToken accessToken)
        {
            AccessToken = accessToken;
        }

        public AccessToken AccessToken { get; }
    }

    public class LoginManager : Java.Lang.Object
    {
        internal const int LoginRequestCode = 64206;
        internal const string TokenExtra = "access_token";

        public static LoginManager Instance { get; } = new LoginManager();

        /// <summary>
        /// This stub ignores the behavior; the real LoginManager uses it to choose between the
        /// native Facebook app and a web dialog.
        /// </summary>
        public void SetLoginBehavior(LoginBehavior behavior) { }

        /// <summary>
        /// Does nothing in this stub, unlike the real LoginManager, which clears the current access
        /// token and profile.
        /// </summary>
        public void LogOut() { }

        public void RegisterCallback(ICallbackManager callbackManager, IFacebookCallback callback)
        {
            ((CallbackManager)callbackManager).Register(LoginRequestCode, (resultCode, data) =>
            {
                string token = data?.GetStringExtra(TokenExtra);
                if (resultCode == (int)Result.Ok && token != null)
                    callback.OnSuccess(new LoginResult(new AccessToken(token)));
                else
                    callback.OnCancel();
            });
        }

        /// <summary>
        /// This stub ignores the permissions; the real SDK asks the user to grant them.
        /// </summary>
        public void LogInWithReadPermissions(Activity activity, ICollection<string> permissions) =>
            activity.StartActivityForResult(new Intent(activity, typeof(FacebookActivity)), LoginRequestCode);
    }

    /// <summary>Facebook's login screen: the device's Facebook user accepts at once.</summary>
    internal class FacebookActivity : Activity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            string token = System.Environment.GetEnvironmentVariable("CYVOVIK_FACEBOOK_TOKEN");
            if (string.IsNullOrEmpty(token))
                token = "facebook-test-token";
            Console.WriteLine("[facebook] logged in");
            SetResult(Result.Ok, new Intent().PutExtra(LoginManager.TokenExtra, token));
            Finish();
        }
    }
}
