using System;
using Android.App;
using Android.Content;
using Android.OS;
using static CyvoVik.XForms.Data.Services;
using CyvoVik.XForms.Droid.Renderers;
using CyvoVik.XForms.Pages.Login;
using CyvoVik.XForms.Utils.Enum;
using Xamarin.Auth;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Application = Android.App.Application;

namespace CyvoVik.XForms.Droid.Renderers
{
    /// <summary>
    /// Base social login renderer used for Facebook and Google
    /// </summary>
    public abstract class SocialNetworkLoginRenderer: PageRenderer
    {

        //definimos la red social y el autenticador que usaremos
        protected abstract SocialMedia Media { get; }
        /// <summary>
        /// Subclasses supply the network and the authenticator. OnElementChanged is sealed, so
        /// every network goes through the flow below.
        /// </summary>
        protected abstract OAuth2Authenticator GetAuthenticator();


        //Se realizan las acciones relacionadas con el activity correspondiente.
        protected sealed override void OnElementChanged(ElementChangedEventArgs<Page> e)
        {
            base.OnElementChanged(e);

            var auth = GetAuthenticator();
            auth.Title = LocalizationService.TryTranslate("LoginRRSSTitle");
            auth.AllowCancel = true;
            auth.ShowUIErrors = false;

            // The login result comes back through this MainActivity's ActivityResult event.
            var activity = MainActivity.CurrentActivity as MainActivity;
            // The Completed and Error handlers only record what to do. The page is told the
            // outcome later, when the activity result arrives and this action runs.
            Action activityResultAction = null;
            var hasError = false;
            var reportingError = false;

            //genera la respuesta en el activity.
            EventHandler<ActivityResultEventArgs> activityResultHandler = delegate (object sender, ActivityResultEventArgs eventArgs)
            {
                activityResultAction?.Invoke();
            };
            //Evento que salta cuando la autenticación se ha completado
            EventHandler<AuthenticatorCompletedEventArgs> handler = (sender, eventArgs) =>
            {
                // After an error, a non-authenticated Completed is ignored, so the pending error
                // action is not replaced by a cancel.
                if (!eventArgs.IsAuthenticated && hasError)
                    return;

                activityResultAction = () =>
                {
                    //se elimina el evento que ha salido en el activity
                    activity.ActivityResult -= activityResultHandler;

                    //se ha autenticado correctamente
                    if (eventArgs.IsAuthenticated)
                    {
                        // A missing access_token leaves token null, and null is still passed on as
                        // a completed login.
                        eventArgs.Account.Properties.TryGetValue("access_token", out var token);
                        (Element as BaseSocialLoginPage)?.RaiseLoginCompleted(token, Media);
                        return;
                    }
                    (Element as BaseSocialLoginPage)?.RaiseLoginCancelled();
                };
            };
            //Evento que salta cuando la autenticación produce un error en el flujo.
            EventHandler<AuthenticatorErrorEventArgs> errorHandler = delegate (object sender, AuthenticatorErrorEventArgs eventArgs)
            {
                if (reportingError)
                    return;
                hasError = true;
                activityResultAction = () =>
                {
                    //se elimina el evento que ha salido en el activity
                    activity.ActivityResult -= activityResultHandler;

                    // El error se produce si el usuario se cancela el acceso
                    if (eventArgs.Message == "the+user+denied+your+request")
                    {
                        (Element as BaseSocialLoginPage)?.RaiseLoginCancelled();
                        return; 
                    }
                    (Element as BaseSocialLoginPage)?.RaiseLoginError(Media);
                };

                // A denied request is turned into a cancel on the authenticator. Any other message
                // is passed to OnError.
                if (eventArgs.Message == "the+user+denied+your+request")
                {
                    auth.OnCancelled();
                    return;
                }
                reportingError = true;
                try
                {
                    auth.OnError(eventArgs.Message);
                }
                finally
                {
                    reportingError = false;
                }
            };
            auth.Completed += handler;
            auth.Error += errorHandler;


            // Iniciar el activity de Facebook o Google
            var ui = auth.GetUI(activity);
            // The handler is subscribed before the activity starts, so its result cannot arrive
            // unobserved.
            activity.ActivityResult += activityResultHandler;
            activity.StartActivityForResult(ui, 228, Bundle.Empty);

        }

    }

}
