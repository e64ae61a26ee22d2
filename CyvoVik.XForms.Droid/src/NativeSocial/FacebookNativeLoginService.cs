/*
 * Runs a Facebook login through the Facebook SDK, then signs the user in to the app's own server
 * with the access token it obtained. Initialize must be called first: it sets up the SDK and the
 * callback manager and subscribes to MainActivity's activity results, which is how the SDK learns
 * the login outcome. Login blocks a pool thread on an event until the nested callback reports
 * success, cancel or error, and on success calls UserService.LoginRRSSAsync.
 */
using System;
using CyvoVik.XForms.Data.Interfaces.NativeSocial;
using CyvoVik.XForms.Data.Interfaces.NativeSocial.Model;
using static CyvoVik.XForms.Data.Services;
using Xamarin.Facebook;
using Xamarin.Facebook.Login;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using System.Collections.Generic;
using Android.Content;
using CyvoVik.XForms.Data.Exceptions;
using CyvoVik.XForms.Utils.Enum;

namespace CyvoVik.XForms.Droid.NativeSocial
{
    public class FacebookNativeLoginService : IFacebookNativeLoginService
    {
        ICallbackManager mCallbackManager;

        public void Initialize()
        {
            // inicializamos facebook
            FacebookSdk.SdkInitialize(MainActivity.CurrentActivity);
            mCallbackManager = CallbackManagerFactory.Create();
            // recogemos los eventos
            ((MainActivity)MainActivity.CurrentActivity).ActivityResult += FacebookNativeLoginService_ActivityResult;
        }

        /// <summary>
        /// Passes every activity result of MainActivity to the callback manager, which then invokes
        /// the callback that Login registered.
        /// </summary>
        private void FacebookNativeLoginService_ActivityResult(object sender, ActivityResultEventArgs e)
        {
            mCallbackManager.OnActivityResult(e.RequestCode, (int)e.ResultCode, e.Data);
        }

        public async Task<NativeLoginResult> Login()
        {
            var result = NativeLoginResult.Failed;

            try
            {
                // configuramos el evento de respuesta
                ManualResetEventSlim evt = new ManualResetEventSlim(false);
                // convertimos al login de fb que queremos utilizar
                var loginManager = LoginManager.Instance;
                // Uses the installed Facebook app when it is available and falls back to a web
                // dialog otherwise.
                loginManager.SetLoginBehavior(LoginBehavior.NativeWithFallback);
                // configuramos nuestro callback
                var callback = new FacebookCallBack(evt);
                // forzamos el logout
                loginManager.RegisterCallback(mCallbackManager, callback);
                // Logging out first sends the user through the login flow every time instead of
                // reusing a cached session.
                loginManager.LogOut();
                // lanzamos el login
                loginManager.LogInWithReadPermissions(MainActivity.CurrentActivity, new List<string> { "public_profile", "email" });
                // esperamos el evento
                await Task.Run(() => { evt.Wait(); });
                result = callback.Result;
                // si ha ido bien, hacemos login en el servidor
                if (result == NativeLoginResult.Success)
                {
                    await UserService.LoginRRSSAsync(callback.Token, (int)SocialMedia.Facebook);
                    result = NativeLoginResult.Success;
                }
            }
            catch (BaseWebServiceException ex)
            {
                // Server errors flagged with HasToast propagate to the caller; any other failure,
                // including a server error without a toast, returns Failed.
                if (ex.HasToast)
                    throw;
                else
                    result = NativeLoginResult.Failed;
            }
            catch
            {
                result = NativeLoginResult.Failed;
            }
            return result;
        }

        /// <summary>
        /// Bridges the Java callback to .NET: each outcome stores Result and Token (Result starts
        /// as Failed) and then sets the shared event, which releases Login.
        /// </summary>
        class FacebookCallBack : Java.Lang.Object, IFacebookCallback
        {
            public NativeLoginResult Result { get; private set; } = NativeLoginResult.Failed;

            public FacebookCallBack(ManualResetEventSlim evt)
            {
                Event = evt;
            }

            ManualResetEventSlim Event { get; set; }

            public string Token { get; private set; }

            public FacebookException Exception { get; private set; }

            public void OnSuccess(Java.Lang.Object p0)
            {
                // The token read here is the Facebook access token string that Login later sends
                // to the server.
                var result = (LoginResult)p0;
                Token = result.AccessToken.Token;
                Result = NativeLoginResult.Success;
                Event.Set();
            }

            public void OnCancel()
            {
                Token = null;
                Result = NativeLoginResult.Cancelled;
                Event.Set();
            }

            public void OnError(FacebookException p0)
            {
                Token = null;
                Result = NativeLoginResult.Failed;
                Exception = p0;
                Event.Set();
            }
        }
    }
}
