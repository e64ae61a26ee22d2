/*
 * Hosts the Xamarin.Forms app on Android. OnCreate records this activity, starts the
 * current-activity plugin and Forms, registers every service implementation with
 * DependencyService, starts the popup host and the Facebook login, and only then loads App. A link
 * intent, read at start or when the single-top activity is launched again, becomes navigation to a
 * company in the browser or to the login page. Android callbacks are passed on to shared code:
 * resumes and permission results go out as MessagingCenter messages, and activity results go out
 * through the ActivityResult event. Google sign-in results are also handed straight to the Google
 * native login service.
 */
using System;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Gms.Auth.Api;
using Android.OS;
using CyvoVik.XForms.Data;
using CyvoVik.XForms.Data.Admin;
using CyvoVik.XForms.Data.Analytics;
using CyvoVik.XForms.Data.Bookmark;
using CyvoVik.XForms.Data.Browse;
using CyvoVik.XForms.Data.Company;
using CyvoVik.XForms.Data.Countries;
using CyvoVik.XForms.Data.Factory;
using CyvoVik.XForms.Data.Interfaces.Admin;
using CyvoVik.XForms.Data.Interfaces.Advertising;
using CyvoVik.XForms.Data.Interfaces.Analytics;
using CyvoVik.XForms.Data.Interfaces.Bookmark;
using CyvoVik.XForms.Data.Interfaces.Browser.AdministratorBrowse;
using CyvoVik.XForms.Data.Interfaces.Browser.Company;
using CyvoVik.XForms.Data.Interfaces.Browser.CompanyBrowse;
using CyvoVik.XForms.Data.Interfaces.Browser.LocationBrowse;
using CyvoVik.XForms.Data.Interfaces.Company;
using CyvoVik.XForms.Data.Interfaces.Countries;
using CyvoVik.XForms.Data.Interfaces.Cryptography;
using CyvoVik.XForms.Data.Interfaces.Localization;
using CyvoVik.XForms.Data.Interfaces.MicroDB;
using CyvoVik.XForms.Data.Interfaces.NativeSocial;
using CyvoVik.XForms.Data.Interfaces.Payment;
using CyvoVik.XForms.Data.Interfaces.Platform;
using CyvoVik.XForms.Data.Interfaces.Provinces;
using CyvoVik.XForms.Data.Interfaces.Register;
using CyvoVik.XForms.Data.Interfaces.Session;
using CyvoVik.XForms.Data.Interfaces.Surveillance;
using CyvoVik.XForms.Data.Interfaces.User;
using CyvoVik.XForms.Data.Interfaces.VersionChecking;
using CyvoVik.XForms.Data.MicroDB;
using CyvoVik.XForms.Data.Payment;
using CyvoVik.XForms.Data.Provinces;
using CyvoVik.XForms.Data.Register;
using CyvoVik.XForms.Data.Session;
using CyvoVik.XForms.Data.Surveillance;
using CyvoVik.XForms.Data.User;
using CyvoVik.XForms.Data.VersionChecking;
using CyvoVik.XForms.Droid.Advertising;
using CyvoVik.XForms.Droid.Analytics;
using CyvoVik.XForms.Droid.Cryptography;
using CyvoVik.XForms.Droid.Links;
using CyvoVik.XForms.Droid.NativeSocial;
using CyvoVik.XForms.Droid.Platform;
using CyvoVik.XForms.Droid.Popups;
using CyvoVik.XForms.Localization;
using CyvoVik.XForms.Service.Platform;
using Plugin.CurrentActivity;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

namespace CyvoVik.XForms.Droid
{
    /// <summary>
    /// The app's activity, which Forms.Context is: the links, native logins and platform services
    /// reach it as CurrentActivity and hear activity results through ActivityResult.
    /// </summary>
    [Activity(Label = "cyvoVik", MainLauncher = true, LaunchMode = LaunchMode.SingleTop)]
    public class MainActivity : FormsAppCompatActivity
    {
        /// <summary>
        /// Request code that OnActivityResult matches to read a Google sign-in result; any other
        /// code only raises ActivityResult.
        /// </summary>
        internal const int GOOGLE_SIGN_IN_REQUEST = 9001;

        /// <summary>
        /// Static and set in OnCreate with no reset, so a later-created instance replaces the
        /// earlier one and the value outlives the activity.
        /// </summary>
        public static Activity CurrentActivity { get; private set; }

        /// <summary>
        /// Raised for every activity result, Google sign-in included, before that result is handed
        /// to the Google login; Data can be null.
        /// </summary>
        public event EventHandler<ActivityResultEventArgs> ActivityResult;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            // The native logins read CurrentActivity as they are built; the platform services read
            // Forms.Context. Every service is registered before the App is built, because the
            // services are fetched once and kept.
            CurrentActivity = this;
            // The plugin tracks the activity for code that asks CrossCurrentActivity rather than
            // reading the static property above.
            CrossCurrentActivity.Current.Init(this, bundle);
            Forms.Init(this, bundle);
            RegisterServices();
            PopupHost.Start();
            // Comes after RegisterServices, because the Facebook login it starts is one of the
            // implementations registered there.
            Services.FacebookNativeLoginService.Initialize();

            LoadApplication(new App());
        }

        /// <summary>
        /// Registers types, not instances; DependencyService builds each on its first Get, so no
        /// constructor here runs until shared code asks for its interface.
        /// </summary>
        static void RegisterServices()
        {
            DependencyService.Register<IHttpClientFactory, HttpClientFactory>();
            DependencyService.Register<IWebServiceExceptionFactory, WebServiceExceptionFactory>();
            DependencyService.Register<IAdminService, AdminService>();
            DependencyService.Register<IBookmarkService, BookmarkService>();
            DependencyService.Register<IAdministratorBrowseService, AdministratorBrowseService>();
            DependencyService.Register<ICompanyBrowseService, CompanyBrowseService>();
            DependencyService.Register<ILocationBrowseService, LocationBrowseService>();
            DependencyService.Register<ICompanyDetailService, CompanyDetailService>();
            DependencyService.Register<ILookingForTwinsService, LookingForTwinsService>();
            DependencyService.Register<ICountriesService, CountriesService>();
            DependencyService.Register<IPaymentService, PaymentService>();
            DependencyService.Register<IProvincesService, ProvincesService>();
            DependencyService.Register<IRegisterService, RegisterService>();
            DependencyService.Register<ISessionService, SessionService>();
            DependencyService.Register<ISurveillanceService, SurveillanceService>();
            DependencyService.Register<IUserService, UserService>();
            DependencyService.Register<IMicroDBService, MicroDBService>();
            DependencyService.Register<IVersionCheckService, VersionCheckService>();
            DependencyService.Register<IGoogleAnalyticsService, GoogleAnalyticsService>();

            DependencyService.Register<IAdService, AdService>();
            DependencyService.Register<ICryptographyService, CryptographyService>();
            DependencyService.Register<IFileService, FileService>();
            DependencyService.Register<ILocationService, LocationService>();
            DependencyService.Register<INotificationService, NotificationService>();
            DependencyService.Register<IPlatformService, PlatformService>();
            DependencyService.Register<IPreferencesService, PreferencesService>();
            DependencyService.Register<IContactService, ContactService>();
            DependencyService.Register<IGoogleNativeLoginService, GoogleNativeLoginService>();
            DependencyService.Register<IFacebookNativeLoginService, FacebookNativeLoginService>();
            DependencyService.Register<IGoogleAnalyticsNativeService, GoogleAnalyticsNativeService>();
            DependencyService.Register<ILocalize, Localize>();
            DependencyService.Register<ITimerService, TimerService>();

            DependencyService.Register<ILocalizationService, LocalizationService>();
            DependencyService.Register<IDynamicPaymentService, DynamicPaymentService>();
            DependencyService.Register<IToast, CustomToastService>();
        }

        protected override void OnStart()
        {
            // The first start runs the app's own start, which sets the first page; a link is
            // followed after it.
            base.OnStart();
            // OnStart runs every time the activity comes back to the foreground, so Intent is read
            // again each time; FollowLink strips the link type, so a link already followed falls
            // through the switch on the next start.
            FollowLink(Intent);
        }

        /// <summary>
        /// With LaunchMode SingleTop, a launch aimed at this running activity arrives here instead
        /// of creating a new one.
        /// </summary>
        protected override void OnNewIntent(Intent intent)
        {
            base.OnNewIntent(intent);
            // Android does not replace the Intent property with this intent, so the link is
            // followed now; the next OnStart still reads the original intent.
            FollowLink(intent);
        }

        /// <summary>Opens what a link activity asked for in the extras of the intent, once.</summary>
        void FollowLink(Intent intent)
        {
            // A null intent or a missing extra gives a null switch value, which matches no case.
            // Values are compared with the member names, so for example "COMPANY" opens the
            // browser with the NIF extra, which may itself be null.
            switch (intent?.GetStringExtra(LinkActivity.PARAM_LINK_TYPE_KEY))
            {
                case nameof(UrlLinks.COMPANY):
                    App.Current.GoToBrowser(intent.GetStringExtra(CompanyLink.PARAM_NIF_KEY));
                    break;
                case nameof(UrlLinks.LOGIN):
                    App.Current.GoToLogin();
                    break;
            }
            // Only the type key is removed: the NIF extra stays, but without the type it can no
            // longer trigger navigation.
            intent?.RemoveExtra(LinkActivity.PARAM_LINK_TYPE_KEY);
        }

        protected override void OnResume()
        {
            base.OnResume();
            // Sent on every resume, so subscribers learn whether all-files access was granted in
            // system settings while the app was in the background.
            MessagingCenter.Send(this, "EXTERNAL_STORAGE_MANAGER_PERMISSION", Android.OS.Environment.IsExternalStorageManager);
        }

        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults)
        {
            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
            // Collects only the granted names. The loop stops at the shorter array, so arrays of
            // different lengths never index past either one.
            var granted = new System.Collections.Generic.List<string>();
            for (int i = 0; i < permissions.Length && i < grantResults.Length; i++)
            {
                // For example, permissions [A, B] with results [Granted, Denied] send ["A"]. A
                // cancelled request comes back with empty arrays and sends an empty array. The
                // request code is not forwarded, so subscribers cannot tell which request this
                // answers.
                if (grantResults[i] == Permission.Granted)
                    granted.Add(permissions[i]);
            }
            MessagingCenter.Send(this, "PERMISSIONS", granted.ToArray());
        }

        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            ActivityResult?.Invoke(this, new ActivityResultEventArgs(requestCode, resultCode, data));

            if (requestCode == GOOGLE_SIGN_IN_REQUEST)
            {
                var googleLogin = Services.GoogleNativeLoginService;
                // Data is null when the user backs out of sign-in; both a null result and an
                // unsuccessful one lead to DidFailConnecion, and only a success passes on the
                // account's email.
                var result = Auth.GoogleSignInApi.GetSignInResultFromIntent(data);
                if (result != null && result.IsSuccess)
                    googleLogin.DidConnected(result.SignInAccount.Email);
                else
                    googleLogin.DidFailConnecion();
            }
        }
    }

    /// <summary>
    /// Read-only carrier for the three OnActivityResult arguments, built once per result and handed
    /// to every ActivityResult subscriber.
    /// </summary>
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
