// Stand-in for Xamarin.Auth's OAuth 2 authenticator on Android: its UI is a web login screen that
// prints "[oauth] <authorize URL>", at once completes the authenticator with an account whose
// access_token is the network's token of this machine's settings (CYVOVIK_GOOGLE_TOKEN,
// CYVOVIK_FACEBOOK_TOKEN, CYVOVIK_LINKEDIN_TOKEN; by default the tokens the replacement server
// knows), and returns Ok to the activity that started it for a result.
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.OS;

namespace Xamarin.Auth
{
    public class Account
    {
        public Account(string username, IDictionary<string, string> properties)
        {
            Username = username;
            Properties = new Dictionary<string, string>(properties);
        }

        public string Username { get; }
        public Dictionary<string, string> Properties { get; }
    }

    public class AuthenticatorCompletedEventArgs : EventArgs
    {
        public AuthenticatorCompletedEventArgs(Account account)
        {
            Account = account;
        }

        public Account Account { get; }
        public bool IsAuthenticated => Account != null;
    }

    public class AuthenticatorErrorEventArgs : EventArgs
    {
        public AuthenticatorErrorEventArgs(string message)
        {
            Message = message;
        }

        public string Message { get; }
    }

    public class OAuth2Authenticator
    {
        internal const string AuthenticatorExtra = "authenticator";
        private static readonly Dictionary<string, OAuth2Authenticator> started = new Dictionary<string, OAuth2Authenticator>();

        public OAuth2Authenticator(string clientId, string scope, Uri authorizeUrl, Uri redirectUrl)
        {
            AuthorizeUrl = authorizeUrl;
        }

        internal Uri AuthorizeUrl { get; }

        public string Title { get; set; }
        public bool AllowCancel { get; set; }
        public bool ShowUIErrors { get; set; }

        public event EventHandler<AuthenticatorCompletedEventArgs> Completed;
        public event EventHandler<AuthenticatorErrorEventArgs> Error;

        public void OnSucceeded(Account account) => Completed?.Invoke(this, new AuthenticatorCompletedEventArgs(account));

        public void OnCancelled() => Completed?.Invoke(this, new AuthenticatorCompletedEventArgs(null));

        public void OnError(string message) => Error?.Invoke(this, new AuthenticatorErrorEventArgs(message));

        /// <summary>The intent of the login screen for this authenticator.</summary>
        public Intent GetUI(Context context)
        {
            string key = Guid.NewGuid().ToString("N");
            lock (started)
                started[key] = this;
            return new Intent(context, typeof(WebAuthenticatorActivity)).PutExtra(AuthenticatorExtra, key);
        }

        internal static OAuth2Authenticator Take(string key)
        {
            lock (started)
            {
                started.TryGetValue(key ?? "", out var authenticator);
                started.Remove(key ?? "");
                return authenticator;
            }
        }
    }

    /// <summary>The web login screen: the user signs in at once.</summary>
    internal class WebAuthenticatorActivity : Activity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            var authenticator = OAuth2Authenticator.Take(Intent.GetStringExtra(OAuth2Authenticator.AuthenticatorExtra));
            Console.WriteLine("[oauth] " + authenticator?.AuthorizeUrl);
            authenticator?.OnSucceeded(new Account(null, new Dictionary<string, string> { { "access_token", Token(authenticator.AuthorizeUrl.Host) } }));
            SetResult(Result.Ok);
            Finish();
        }

        private static string Token(string host)
        {
            var network = host.Contains("google") ? "google" : host.Contains("facebook") ? "facebook" : "linkedin";
            return System.Environment.GetEnvironmentVariable("CYVOVIK_" + network.ToUpperInvariant() + "_TOKEN") ?? network + "-test-token";
        }
    }
}
