using System;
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
using Xamarin.Forms;

namespace CyvoVik.XForms.Data
{
	/// <summary>
	/// Contains instances to all services that are defined and implemented in the CyvoVik.XForms.Data
	/// To access it, the instances have to be accessed through<see cref="Services"/>.
	/// Configuration is done at the Dependency Service.
	/// It works through SOLID principles. Depends on interfaces, not the implementation.
	/// </summary>
	public static class Services
	{
		#region Private readonly fields

		/// <summary>The service instance of <see cref="IAdminService"/>.</summary>
		private static readonly Lazy<IAdminService> sAdminService =
			new Lazy<IAdminService>(() => DependencyService.Get<IAdminService>());

		/// <summary>The service instance of <see cref="IAdService"/>.</summary>
		private static readonly Lazy<IAdService> sAdService =
			new Lazy<IAdService>(() => DependencyService.Get<IAdService>());

		/// <summary>The service instance of <see cref="IGoogleAnalyticsService"/>.</summary>
		private static readonly Lazy<IGoogleAnalyticsService> sGoogleAnalyticsService =
			new Lazy<IGoogleAnalyticsService>(() => DependencyService.Get<IGoogleAnalyticsService>());

		/// <summary>The service instance of <see cref="IBookmarkService"/>.</summary>
		private static readonly Lazy<IBookmarkService> sBookmarkService =
			new Lazy<IBookmarkService>(() => DependencyService.Get<IBookmarkService>());

		/// <summary>The service instance of <see cref="IAdministratorBrowseService"/>.</summary>
		private static readonly Lazy<IAdministratorBrowseService> sAdministratorBrowseService =
			new Lazy<IAdministratorBrowseService>(() => DependencyService.Get<IAdministratorBrowseService>());

		/// <summary>The service instance of <see cref="ICompanyBrowseService"/>.</summary>
		private static readonly Lazy<ICompanyBrowseService> sCompanyBrowseService =
			new Lazy<ICompanyBrowseService>(() => DependencyService.Get<ICompanyBrowseService>());

		/// <summary>The service instance of <see cref="ILocationBrowseService"/>.</summary>
		private static readonly Lazy<ILocationBrowseService> sLocationBrowseService =
			new Lazy<ILocationBrowseService>(() => DependencyService.Get<ILocationBrowseService>());

		/// <summary>The service instance of <see cref="ICompanyDetailService"/>.</summary>
		private static readonly Lazy<ICompanyDetailService> sCompanyDetailService =
			new Lazy<ICompanyDetailService>(() => DependencyService.Get<ICompanyDetailService>());

		/// <summary>The service instance of <see cref="ILookingForTwinsService"/>.</summary>
		private static readonly Lazy<ILookingForTwinsService> sLookingForTwinsService =
			new Lazy<ILookingForTwinsService>(() => DependencyService.Get<ILookingForTwinsService>());

		/// <summary>The service instance of <see cref="ICountriesService"/>.</summary>
		private static readonly Lazy<ICountriesService> sCountriesService =
			new Lazy<ICountriesService>(() => DependencyService.Get<ICountriesService>());

		/// <summary>The service instance of <see cref="ICryptographyService"/>.</summary>
		private static readonly Lazy<ICryptographyService> sCryptographyService =
			new Lazy<ICryptographyService>(() => DependencyService.Get<ICryptographyService>());

		/// <summary>The service instance of <see cref="ILocalizationService"/>.</summary>
		private static readonly Lazy<ILocalizationService> sLocalizationService =
			new Lazy<ILocalizationService>(() => DependencyService.Get<ILocalizationService>());

		/// <summary>The service instance of <see cref="ILocalize"/>.</summary>
		private static readonly Lazy<ILocalize> sLocalize =
			new Lazy<ILocalize>(() => DependencyService.Get<ILocalize>());

		/// <summary>The service instance of <see cref="IPaymentService"/>.</summary>
		private static readonly Lazy<IPaymentService> sPaymentService =
			new Lazy<IPaymentService>(() => DependencyService.Get<IPaymentService>());

		/// <summary>The service instance of <see cref="IDynamicPaymentService"/>.</summary>
		private static readonly Lazy<IDynamicPaymentService> sDynamicPaymentService =
			new Lazy<IDynamicPaymentService>(() => DependencyService.Get<IDynamicPaymentService>());

		/// <summary>The service instance of <see cref="IContactService"/>.</summary>
		private static readonly Lazy<IContactService> sContactService =
			new Lazy<IContactService>(() => DependencyService.Get<IContactService>());

		/// <summary>The service instance of <see cref="IFileService"/>.</summary>
		private static readonly Lazy<IFileService> sFileService =
			new Lazy<IFileService>(() => DependencyService.Get<IFileService>());

		/// <summary>The service instance of <see cref="ILocationService"/>.</summary>
		private static readonly Lazy<ILocationService> sLocationService =
			new Lazy<ILocationService>(() => DependencyService.Get<ILocationService>());

		/// <summary>The service instance of <see cref="INotificationService"/>.</summary>
		private static readonly Lazy<INotificationService> sNotificationService =
			new Lazy<INotificationService>(() => DependencyService.Get<INotificationService>());

		/// <summary>The service instance of <see cref="IPlatformService"/>.</summary>
		private static readonly Lazy<IPlatformService> sPlatformService =
			new Lazy<IPlatformService>(() => DependencyService.Get<IPlatformService>());

		/// <summary>The service instance of <see cref="IPreferencesService"/>.</summary>
		private static readonly Lazy<IPreferencesService> sPreferencesService =
			new Lazy<IPreferencesService>(() => DependencyService.Get<IPreferencesService>());

		/// <summary>The service instance of <see cref="IToast"/>.</summary>
		private static readonly Lazy<IToast> sToast =
			new Lazy<IToast>(() => DependencyService.Get<IToast>());

		/// <summary>The service instance of <see cref="IProvincesService"/>.</summary>
		private static readonly Lazy<IProvincesService> sProvincesService =
			new Lazy<IProvincesService>(() => DependencyService.Get<IProvincesService>());

		/// <summary>The service instance of <see cref="IRegisterService"/>.</summary>
		private static readonly Lazy<IRegisterService> sRegisterService =
			new Lazy<IRegisterService>(() => DependencyService.Get<IRegisterService>());

		/// <summary>The service instance of <see cref="ISessionService"/>.</summary>
		private static readonly Lazy<ISessionService> sSessionService =
			new Lazy<ISessionService>(() => DependencyService.Get<ISessionService>());

		/// <summary>The service instance of <see cref="ISurveillanceService"/>.</summary>
		private static readonly Lazy<ISurveillanceService> sSurveillanceService =
			new Lazy<ISurveillanceService>(() => DependencyService.Get<ISurveillanceService>());

		/// <summary>The service instance of <see cref="IUserService"/>.</summary>
		private static readonly Lazy<IUserService> sUserService =
			new Lazy<IUserService>(() => DependencyService.Get<IUserService>());

		/// <summary>The service instance of <see cref="IMicroDBService"/>.</summary>
		private static readonly Lazy<IMicroDBService> sMicroDBService =
			new Lazy<IMicroDBService>(() => DependencyService.Get<IMicroDBService>());

		/// <summary>The service instance of <see cref="IHttpClientFactory"/>.</summary>
		private static readonly Lazy<IHttpClientFactory> sHttpCLientFactory =
			new Lazy<IHttpClientFactory>(() => DependencyService.Get<IHttpClientFactory>());

		/// <summary>The service instance of <see cref="IWebServiceExceptionFactory"/>.</summary>
		private static readonly Lazy<IWebServiceExceptionFactory> sWebServiceExceptionFactory =
			new Lazy<IWebServiceExceptionFactory>(() => DependencyService.Get<IWebServiceExceptionFactory>());

		/// <summary>The service instance of <see cref="IGoogleNativeLoginService"/>.</summary>
		private static readonly Lazy<IGoogleNativeLoginService> sGoogleNativeLoginService =
			new Lazy<IGoogleNativeLoginService>(() => DependencyService.Get<IGoogleNativeLoginService>());

		/// <summary>The service instance of <see cref="IFacebookNativeLoginService"/>.</summary>
		private static readonly Lazy<IFacebookNativeLoginService> sFacebookNativeLoginService =
			new Lazy<IFacebookNativeLoginService>(() => DependencyService.Get<IFacebookNativeLoginService>());
		
		/// <summary>The service instance of <see cref="IVersionCheckService"/>.</summary>
		private static readonly Lazy<IVersionCheckService> sVersionCheckService =
			new Lazy<IVersionCheckService>(() => DependencyService.Get<IVersionCheckService>());
		#endregion

		/// <summary>
		/// Gets the instance associated with <see cref="IAdminService"/>.
		/// </summary>
		public static IAdminService AdminService => sAdminService.Value;

		/// <summary>
		/// Gets the instance associated with <see cref="IAdService"/>.
		/// </summary>
		public static IAdService AdService => sAdService.Value;

		/// <summary>
		/// Gets the instance associated with <see cref="IGoogleAnalyticsService"/>.
		/// </summary>
		public static IGoogleAnalyticsService GoogleAnalyticsService => sGoogleAnalyticsService.Value;

		/// <summary>
		/// Gets the instance associated with <see cref="IBookmarkService"/>.
		/// </summary>
		public static IBookmarkService BookmarkService => sBookmarkService.Value;

		/// <summary>
		/// Gets the instance associated with <see cref="IAdministratorBrowseService"/>.
		/// </summary>
		public static IAdministratorBrowseService AdministratorBrowseService => sAdministratorBrowseService.Value;

		/// <summary>
		/// Gets the instance associated with <see cref="ICompanyBrowseService"/>.
		/// </summary>
		public static ICompanyBrowseService CompanyBrowseService => sCompanyBrowseService.Value;

		/// <summary>
		/// Gets the instance associated with <see cref="ILocationBrowseService"/>.
		/// </summary>
		public static ILocationBrowseService LocationBrowseService => sLocationBrowseService.Value;

		/// <summary>
		/// Gets the instance associated with <see cref="ICompanyDetailService"/>.
		/// </summary>
		public static ICompanyDetailService CompanyDetailService => sCompanyDetailService.Value;

		/// <summary>
		/// Gets the instance associated with <see cref="ILookingForTwinsService"/>.
		/// </summary>
		public static ILookingForTwinsService LookingForTwinsService => sLookingForTwinsService.Value;

		/// <summary>
		/// Gets the instance associated with <see cref="ICountriesService"/>.
		/// </summary>
		public static ICountriesService CountriesService => sCountriesService.Value;

		/// <summary>
		/// Gets the instance associated with <see cref="ICryptographyService"/>.
		/// </summary>
		public static ICryptographyService CryptographyService => sCryptographyService.Value;

		/// <summary>
		/// Gets the instance associated with <see cref="ILocalizationService"/>.
		/// </summary>
		public static ILocalizationService LocalizationService => sLocalizationService.Value;

		/// <summary>
		/// Gets the instance associated with <see cref="ILocalize"/>.
		/// </summary>
		public static ILocalize Localize => sLocalize.Value;

		/// <summary>
		/// Gets the instance associated with <see cref="IPaymentService"/>.
		/// </summary>
		public static IPaymentService PaymentService => sPaymentService.Value;

		/// <summary>
		/// Gets the instance associated with <see cref="IDynamicPaymentService"/>.
		/// </summary>
		public static IDynamicPaymentService DynamicPaymentService => sDynamicPaymentService.Value;

		/// <summary>
		/// Gets the instance associated with <see cref="IContactService"/>.
		/// </summary>
		public static IContactService ContactService => sContactService.Value;

		/// <summary>
		/// Gets the instance associated with <see cref="IFileService"/>.
		/// </summary>
		public static IFileService FileService => sFileService.Value;

		/// <summary>
		/// Gets the instance associated with <see cref="ILocationService"/>.
		/// </summary>
		public static ILocationService LocationService => sLocationService.Value;

		/// <summary>
		/// Gets the instance associated with <see cref="INotificationService"/>.
		/// </summary>
		public static INotificationService NotificationService => sNotificationService.Value;

		/// <summary>
		/// Gets the instance associated with <see cref="IPlatformService"/>.
		/// </summary>
		public static IPlatformService PlatformService => sPlatformService.Value;

		/// <summary>
		/// Gets the instance associated with <see cref="IPreferencesService"/>.
		/// </summary>
		public static IPreferencesService PreferencesService => sPreferencesService.Value;

		/// <summary>
		/// Gets the instance associated with <see cref="IToast"/>.
		/// </summary>
		public static IToast Toast => sToast.Value;

		/// <summary>
		/// Gets the instance associated with <see cref="IProvincesService"/>.
		/// </summary>
		public static IProvincesService ProvincesService => sProvincesService.Value;

		/// <summary>
		/// Gets the instance associated with <see cref="IRegisterService"/>.
		/// </summary>
		public static IRegisterService RegisterService => sRegisterService.Value;

		/// <summary>
		/// Gets the instance associated with <see cref="ISessionService"/>.
		/// </summary>
		public static ISessionService SessionService => sSessionService.Value;

		/// <summary>
		/// Gets the instance associated with <see cref="ISurveillanceService"/>.
		/// </summary>
		public static ISurveillanceService SurveillanceService => sSurveillanceService.Value;

		/// <summary>
		/// Gets the instance associated with <see cref="IUserService"/>.
		/// </summary>
		public static IUserService UserService => sUserService.Value;

		/// <summary>
		/// Gets the instance associated with <see cref="IMicroDBService"/>.
		/// </summary>
		public static IMicroDBService MicroDBService => sMicroDBService.Value;

		/// <summary>
		/// Gets the instance associated with <see cref="IHttpClientFactory"/>.
		/// </summary>
		  internal static IHttpClientFactory HttpClientFactory => sHttpCLientFactory.Value;

		/// <summary>
		/// Gets the instance associated with <see cref="IWebServiceExceptionFactory"/>.
		/// </summary>
		  internal static IWebServiceExceptionFactory WebServiceExceptionFactory => sWebServiceExceptionFactory.Value;
		
		/// <summary>
		/// Gets the instance associated with <see cref="IGoogleNativeLoginService"/>.
		/// </summary>
		public static IGoogleNativeLoginService GoogleNativeLoginService => sGoogleNativeLoginService.Value;

		/// <summary>
		/// Gets the instance associated with <see cref="IFacebookNativeLoginService"/>.
		/// </summary>
		public static IFacebookNativeLoginService FacebookNativeLoginService => sFacebookNativeLoginService.Value;
		
		/// <summary>
		/// Gets the instance associated with <see cref="IVersionCheckService"/>
		/// </summary>
		public static IVersionCheckService VersionCheckService => sVersionCheckService.Value;
	}
}
