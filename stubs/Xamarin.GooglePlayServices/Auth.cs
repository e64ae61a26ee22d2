// Stand-in for Google Play services' sign-in (Android.Gms.Auth, .Auth.Api, .Auth.Api.SignIn): the
// sign-in intent opens a sign-in screen that at once signs in the account of the setting
// CYVOVIK_GOOGLE_EMAIL (default ana.garcia@example.com) and returns Ok to the activity that asked;
// GoogleAuthUtil gives that account the token of the setting CYVOVIK_GOOGLE_TOKEN (default
// google-test-token), which the replacement server knows.
using System;
using Android.App;
using Android.Content;
using Android.Gms.Auth.Api.SignIn;
using Android.Gms.Common.Apis;
using Android.OS;

namespace Android.Gms.Auth
{
    public class UserRecoverableAuthException : Java.Lang.Exception
    {
        public Intent Intent { get; }
    }

    public static class GoogleAuthUtil
    {
        public static string GetToken(Context context, Android.Accounts.Account account, string scope) =>
            Setting("CYVOVIK_GOOGLE_TOKEN", "google-test-token");

        internal static string Setting(string name, string defaultValue)
        {
            string value = System.Environment.GetEnvironmentVariable(name);
            return string.IsNullOrEmpty(value) ? defaultValue : value;
        }
    }
}

namespace Android.Gms.Auth.Api
{
    public static class Auth
    {
        public static Common.Apis.Api GOOGLE_SIGN_IN_API { get; } = new Common.Apis.Api();

        public static GoogleSignInApi GoogleSignInApi { get; } = new GoogleSignInApi();
    }

    public class GoogleSignInApi : Java.Lang.Object
    {
        internal const string AccountExtra = "googleSignInAccount";

        public Intent GetSignInIntent(GoogleApiClient client) => new Intent(null, typeof(SignInHubActivity));

        public GoogleSignInResult GetSignInResultFromIntent(Intent data)
        {
            string email = data?.GetStringExtra(AccountExtra);
            return new GoogleSignInResult(email == null ? null : new GoogleSignInAccount(email));
        }
    }

    /// <summary>The sign-in screen: the device's Google account signs in without a question.</summary>
    internal class SignInHubActivity : Activity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            string email = Android.Gms.Auth.GoogleAuthUtil.Setting("CYVOVIK_GOOGLE_EMAIL", "ana.garcia@example.com");
            Console.WriteLine("[google] signed in " + email);
            SetResult(Result.Ok, new Intent().PutExtra(GoogleSignInApi.AccountExtra, email));
            Finish();
        }
    }
}

namespace Android.Gms.Auth.Api.SignIn
{
    public class GoogleSignInOptions : Java.Lang.Object
    {
        public static GoogleSignInOptions DefaultSignIn { get; } = new GoogleSignInOptions();

        public class Builder : Java.Lang.Object
        {
            public Builder(GoogleSignInOptions options) { }

            public Builder RequestEmail() => this;

            public GoogleSignInOptions Build() => new GoogleSignInOptions();
        }
    }

    public class GoogleSignInAccount : Java.Lang.Object
    {
        internal GoogleSignInAccount(string email)
        {
            Email = email;
        }

        public string Email { get; }
    }

    public class GoogleSignInResult : Java.Lang.Object
    {
        internal GoogleSignInResult(GoogleSignInAccount account)
        {
            SignInAccount = account;
        }

        public bool IsSuccess => SignInAccount != null;

        public GoogleSignInAccount SignInAccount { get; }
    }
}
