/*
 * Holds the current user and session state for the whole app in static members taken from
 * Data.Services, classifies the user from the session's TIPO_USUARIO code, and routes to the
 * browser or welcome screen from that.
 */
using System.Collections.Generic;
using CyvoVik.XForms.Data.Interfaces.Provinces.Model;
using CyvoVik.XForms.Data.Interfaces.Session;
using CyvoVik.XForms.Data.Interfaces.User;
using CyvoVik.XForms.Data.Interfaces.User.Model;
using CyvoVik.XForms.Localization;
using Xamarin.Forms;

namespace CyvoVik.XForms.Statics
{
	public static class UserInfo
	{
		public enum UserType
		{
			GUEST,
			REGISTERED,
			CUSTOMER
		};

		public static IUserService UserService { get; private set; }
		public static ISessionService Session { get; private set; }

		// Defines common text response when call a ws and doesnt was
		// found any response
		public static string DEFAULT_RESPONSE = TextResources.DEFAULT_SERVICE_RESPONSE;

		/**
         * Access to current session id
         */
		public static string SessionIdentifier => Session?.Session;

		public static IList<Province> Provinces { get; set; }

		/**
         * Defines the current session user type
         */
		public static UserType Type
		{
			get
			{
				// A null Session, null session data or empty code all yield GUEST; only "0" and
				// "2" map elsewhere, so "1" also counts as GUEST.
				if (string.IsNullOrEmpty(SessionData?.TIPO_USUARIO))
					return UserType.GUEST;
				switch (SessionData.TIPO_USUARIO)
				{
					case "0": return UserType.CUSTOMER;
					case "2": return UserType.REGISTERED;
					default: return UserType.GUEST;
				}
			}
		}

		/**
         * Access to current session data
         */
		public static SessionDataModel SessionData => Session?.SessionData;
		/// <summary>
		/// Dereferences Session without ?. unlike SessionData, so it needs Session to be set.
		/// </summary>
		public static PartnerDataModel PartnerData => Session.PartnerData;

		/// <summary>
		/// Runs once before any member is first used, so Session and UserService are set before
		/// readers see them.
		/// </summary>
		static UserInfo()
		{
			Xamarin.Forms.DependencyService.Get<ISessionService>();
			UserService = Data.Services.UserService;
			Session = Data.Services.SessionService;
		}

		public static bool HasSession => SessionData != null;

		public static bool IsPartner() => PartnerData != null;

		public static void NavigateOnUserType()
		{
			var type = Type;
			switch (type)
			{
				case UserType.CUSTOMER:
				case UserType.REGISTERED:
					App.Current.GoToBrowser();
					break;
				default:
					App.Current.GoToWelcome();
					break;
			}
		}

		/// <summary>
		/// Being async void it cannot be awaited, so Provinces keeps its prior value until the load
		/// finishes, and becomes null if it throws.
		/// </summary>
		internal static async void InitializeProvinces()
		{
			try
			{
				Provinces = await Data.Services.ProvincesService.GetAllAsync();
			}
			catch
			{
				Provinces = null;
			}
		}
	}
}
