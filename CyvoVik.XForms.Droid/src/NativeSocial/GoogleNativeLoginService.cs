/*
 * Signs in with Google through a GoogleApiClient, fetches an OAuth token for the chosen account
 * and sends it to the app's server. Login starts the sign-in activity and then waits on mEvt. The
 * wait ends only when DidConnected, DidFailConnecion or OnConnectionFailed sets that event, each
 * after storing mToken and mResult in the shared fields. DidConnected and DidFailConnecion are
 * public and take the outcome of the sign-in activity; the token request in DidConnected runs on a
 * pool thread.
 */
using System;
using CyvoVik.XForms.Data.Interfaces.NativeSocial;
using Android.Gms.Common.Apis;
using Android.OS;
using Android.Gms.Common;
using System.Threading;
using CyvoVik.XForms.Data.Interfaces.NativeSocial.Model;
using Android.Gms.Auth.Api.SignIn;
using Android.Gms.Auth.Api;
using System.Threading.Tasks;
using Android.Gms.Auth;
using Android.Accounts;
using Android.App;
using static CyvoVik.XForms.Data.Services;
using Android.Content;
using CyvoVik.XForms.Utils.Enum;



namespace CyvoVik.XForms.Droid.NativeSocial
{
    public class GoogleNativeLoginService : IGoogleNativeLoginService
    {
        /// <summary>
        /// Adapts the client's Java connection callbacks to the delegates passed in; a null
        /// delegate makes the matching callback do nothing.
        /// </summary>
        class GApiCallbacks : Java.Lang.Object, GoogleApiClient.IConnectionCallbacks, GoogleApiClient.IOnConnectionFailedListener
        {
            Action<Bundle> mOnConnected;
            Action<ConnectionResult> mOnConnectionFailed;
            Action<int> mOnConnectionSuspended;

            public GApiCallbacks(Action<Bundle> onConnected, Action<ConnectionResult> onConnectionFailed, Action<int> onConnectionSuspended)
            {
                mOnConnected = onConnected;
                mOnConnectionFailed = onConnectionFailed;
                mOnConnectionSuspended = onConnectionSuspended;
            }

            public void OnConnected(Bundle connectionHint)
            {
                mOnConnected?.Invoke(connectionHint);
            }

            public void OnConnectionFailed(ConnectionResult result)
            {
                mOnConnectionFailed?.Invoke(result);
            }

            public void OnConnectionSuspended(int cause)
            {
                mOnConnectionSuspended?.Invoke(cause);
            }
        }

        /// <summary>
        /// mResolve allows automatic resolution of connection failures, and mResolving marks a
        /// resolution in progress, so a failure during one ends the login instead of starting
        /// another.
        /// </summary>
        bool mResolve = true;
        GoogleApiClient mGApiClient;
        GApiCallbacks mCallbacks;
        bool mResolving = false;

        /// <summary>
        /// Shared between Login and the completion methods: each Login call recreates mEvt, and
        /// mToken and mResult hold what the completion path found.
        /// </summary>
        ManualResetEventSlim mEvt;
        string mToken;
        NativeLoginResult mResult;

        /// <summary>
        /// The current MainActivity must be a support FragmentActivity, because the client is
        /// auto-managed by it and the cast throws otherwise.
        /// </summary>
        public GoogleNativeLoginService()
        {

            mCallbacks = new GApiCallbacks(OnConnected,
                                           OnConnectionFailed,
                                           OnConnectionSuspended);

            var gso = new GoogleSignInOptions.Builder(GoogleSignInOptions.DefaultSignIn)
                .RequestEmail()
                .Build();

            // An auto-managed client connects and disconnects with the activity's lifecycle and
            // reports unresolved failures to mCallbacks.
            mGApiClient = new GoogleApiClient.Builder(MainActivity.CurrentActivity)
                .EnableAutoManage((Android.Support.V4.App.FragmentActivity)MainActivity.CurrentActivity, mCallbacks)
                .AddApi(Auth.GOOGLE_SIGN_IN_API, gso)
                .AddConnectionCallbacks(mCallbacks)
                .Build();
        }

        public void Initialize()
        {
        }

        public async Task<NativeLoginResult> Login()
        {
            await Task.Delay(1000);
            var signInIntent = Auth.GoogleSignInApi.GetSignInIntent(mGApiClient);
            // The sign-in activity returns its result to MainActivity under request code
            // GOOGLE_SIGN_IN_REQUEST.
            MainActivity.CurrentActivity.StartActivityForResult(signInIntent, MainActivity.GOOGLE_SIGN_IN_REQUEST);
            // Preset to Success so that the server login below runs with mToken unless a
            // completion path stores Failed or Cancelled.
            mResult = NativeLoginResult.Success;

            mEvt = new ManualResetEventSlim(false);
            // Waiting on a pool thread leaves the UI thread free to deliver the activity result
            // that leads to a completion call.
            await Task.Run(() => { mEvt.Wait(); });

            // si ha ido bien, hacemos login en el servidor
            if (mResult == NativeLoginResult.Success)
            {
                // Server exceptions are not caught here and propagate to the caller.
                await UserService.LoginRRSSAsync(mToken, (int)SocialMedia.Google);
                mResult = NativeLoginResult.Success;
            }
            return mResult;
        }

        /// <summary>
        /// Takes the signed-in account name and fetches its token on a pool thread, because
        /// GoogleAuthUtil.GetToken blocks on network access and must not run on the main thread.
        /// </summary>
        public void DidConnected(string accountName)
        {
            string account = accountName;
            Task.Run(
            () =>
            {
                try
                {
                    mToken = GetToken(account);
                    mResult = NativeLoginResult.Success;
                    mEvt.Set();
                }
                catch (UserRecoverableAuthException e)
                {
                    // The user must first give consent, so the consent screen is started under
                    // request code 9002.
                    MainActivity.CurrentActivity.StartActivityForResult(e.Intent, 9002);
                }
                catch (Exception)
                {
                    mResult = NativeLoginResult.Failed;
                    mEvt.Set();
                }
            }
            );
        }

        /// <summary>
        /// Marks the login as failed and releases Login's wait.
        /// </summary>
        public void DidFailConnecion()
        {
            Task.Run(
            () =>
            {
                mResult = NativeLoginResult.Failed;
                mEvt.Set();
            }
            );
        }

        void OnConnected(Bundle connectionHint)
        {
        }

        /// <summary>
        /// Requests a token for the named Google account with the profile and email scopes.
        /// </summary>
        string GetToken(string account)
        {
            // Fetch the authentication token
            var googleAccount = new Account(account, "com.google");
            var scope = "oauth2:https://www.googleapis.com/auth/userinfo.profile https://www.googleapis.com/auth/userinfo.email";
            return GoogleAuthUtil.GetToken(MainActivity.CurrentActivity, googleAccount, scope);
        }

        void OnConnectionFailed(ConnectionResult result)
        {
            // The first resolvable failure starts the resolution flow under request code 9001; if
            // that flow cannot start, the flag is reset and the client reconnects. A failure while
            // a resolution is in progress, or with resolution disabled, ends the login.
            if (!mResolving && mResolve)
            {
                if (result.HasResolution)
                {
                    try
                    {
                        mResolving = true;
                        result.StartResolutionForResult(MainActivity.CurrentActivity, 9001);
                    }
                    catch
                    {
                        mResolving = false;
                        mGApiClient.Connect();
                    }
                }
            }
            else
            {
                mToken = null;
                // Error code 4 is reported as Cancelled and any other code as Failed.
                if (result.ErrorCode == 4)
                    mResult = NativeLoginResult.Cancelled;
                else
                    mResult = NativeLoginResult.Failed;
                mEvt.Set();
            }
        }

        void OnConnectionSuspended(int cause)
        {
        }
    }
}
