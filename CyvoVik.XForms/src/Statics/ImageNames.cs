/*
 * Collects the file names of image assets as shared string fields, so code refers to an image by
 * field rather than by a repeated literal. Many fields come in families whose file names differ
 * only by a suffix such as White, Filled, _sel or _mul, and MENU_VERTICAL_LINES_WHITE and
 * SLIDE_OUT share one file. Values mix letter case, for example CompanyBrowser.png beside pin.png,
 * and are passed on exactly as written.
 */
namespace CyvoVik.XForms.Statics
{
	/// <summary>
	/// Fields are static readonly rather than const, so they are read at run time and cannot appear
	/// in switch case labels or attribute arguments, but changing a value needs no rebuild of code
	/// in other assemblies that reads it.
	/// </summary>
	public static class ImageNames
	{
		//File Types
		public static readonly string CLEAR_ICON = "clearIcon.png";
		public static readonly string DOWNLOAD_ICON_WHITE = "downloadIcon.png";
		public static readonly string UP_GREEN = "up_green.png";
		public static readonly string DOWN_GREEN = "down_green.png";
		public static readonly string UP_RED = "up_red.png";
		public static readonly string DOWN_RED = "down_red.png";
		public static readonly string PHONE_ICON = "phoneIcon.png";
		public static readonly string WEBLINK_ICON = "webIcon.png";
		public static readonly string FAX_ICON = "faxIcon.png";
		public static readonly string EMAIL_ICON = "emailIcon.png";
		public static readonly string DIRECTION_ICON = "markerIcon.png";
		public static readonly string LOGO_APP = "logoApp.png";
		public static readonly string LOGO_MENU = "logoMenu.png";
		public static readonly string APP_ICON = "icon.png";
		public static readonly string PARTNER_ICON = "partnerIcon.png";
		public static readonly string COMPANY_BROWSER_ICON = "CompanyBrowser.png";
		public static readonly string GOTO_MAP_ICON = "GoToIcon.png";
		public static readonly string ADMINISTRATOR_BROWSER_ICON = "AdministratorBrowser.png";
		/// <summary>
		/// Pin files follow one scheme: pin, then _partner for partner pins, then _mul for grouped
		/// pins, then _sel for the active state; for example the active partner group pin is
		/// pin_partner_mul_sel.png.
		/// </summary>
		public static readonly string COMPANY_PIN = "pin.png";
		public static readonly string COMPANY_PIN_ACTIVE = "pin_sel.png";
		public static readonly string COMPANY_PARTNER_PIN = "pin_partner.png";
		public static readonly string COMPANY_PARTNER_PIN_ACTIVE = "pin_partner_sel.png";
		public static readonly string MAP_SCOPE = "Scope.png";
		public static readonly string COMPANY_GROUP_PIN = "pin_mul.png";
		public static readonly string COMPANY_GROUP_PIN_ACTIVE = "pin_mul_sel.png";
		public static readonly string COMPANY_PARTNER_GROUP_PIN = "pin_partner_mul.png";
		public static readonly string COMPANY_PARTNER_GROUP_PIN_ACTIVE = "pin_partner_mul_sel.png";
		public static readonly string MENU_VERTICAL_DOTS = "ellipsisv.png";
		public static readonly string MENU_VERTICAL_DOTS_WHITE = "ellipsisvWhite.png";
		/// <summary>
		/// Shares slideout.png with SLIDE_OUT, so both fields always resolve to the same image.
		/// </summary>
		public static readonly string MENU_VERTICAL_LINES_WHITE = "slideout.png";
		public static readonly string SURVEILLANCE = "surveillance.png";
		/// <summary>
		/// Each _REMOVE field names the Filled file of its pair, here surveillanceFilled.png beside
		/// surveillance.png; the favourites fields follow the same pattern.
		/// </summary>
		public static readonly string SURVEILLANCE_REMOVE = "surveillanceFilled.png";
		/// <summary>
		/// The white surveillance pair uses the googlesWhite base rather than surveillance, so the
		/// two pairs are separate files.
		/// </summary>
		public static readonly string SURVEILLANCE_WHITE = "googlesWhite.png";
		public static readonly string SURVEILLANCE_WHITE_REMOVE = "googlesWhiteFilled.png";
		public static readonly string SETTINGS = "settings.png";
		public static readonly string WEB = "globe.png";
		public static readonly string MAP_MARKER = "mapmarker.png";
		public static readonly string MAP_MARKER_WHITE = "mapmarkerWhite.png";
		public static readonly string PHONE = "phone.png";
		public static readonly string EMAIL = "envelope.png";
		public static readonly string FAVOURITES = "star.png";
		public static readonly string FAVOURITES_REMOVE = "starFilled.png";
		public static readonly string FAVOURITES_WHITE = "starWhite.png";
		public static readonly string FAVOURITES_WHITE_REMOVE = "starWhiteFilled.png";
		public static readonly string ADDRESSBOOK = "contacts.png";
		public static readonly string ADDRESSBOOK_WHITE = "contactsWhite.png";
		public static readonly string SHARE = "share.png";
		public static readonly string SEARCH = "search.png";
		public static readonly string SEARCH_WHITE = "searchWhite.png";
		public static readonly string LINE_CHART = "linechart.png";
		public static readonly string BUILDING = "building.png";
		/// <summary>
		/// Points at CompanyBrowserWhite.png, the white counterpart of COMPANY_BROWSER_ICON, not at
		/// a building-named file.
		/// </summary>
		public static readonly string BUILDING_WHITE = "CompanyBrowserWhite.png";
		public static readonly string CREDIT_CARD = "creditcard.png";
		public static readonly string EXCLAMATION = "info.png";
		public static readonly string EXCLAMATION_BLUE = "ExclamationBlue.png";
		public static readonly string QUESION_BLUE = "QuestionBlue.png";
		public static readonly string SORT_ASC = "sortasc.png";
		public static readonly string SORT_DESC = "sortdesc.png";
		public static readonly string ARROW_DOWN = "chevrondown.png";
		public static readonly string ARROW_DOWN_WHITE = "chevrondownWhite.png";
		public static readonly string HELP_ICON = "questionCircle.png";
		public static readonly string BACK_ICON = "backBtnIcon.png";
		public static readonly string USER_ICON = "user2.png";
		public static readonly string USER_LINK_ICON = "user.png";
		public static readonly string COMPANY_LINK_ICON = "company.png";
		/// <summary>
		/// Likewise the white counterpart of ADMINISTRATOR_BROWSER_ICON; LOCATION_BROWSE_ICON below
		/// is the white counterpart of WEB.
		/// </summary>
		public static readonly string USER_TAB = "AdministratorBrowserWhite.png";
		public static readonly string LOCATION_BROWSE_ICON = "globeWhite.png";
		public static readonly string GOTOMAPS = "entericon.png";
		public static readonly string MY_DATA = "userData.png";
		public static readonly string SLIDE_OUT = "slideout.png";
		public static readonly string EXIT = "exitIcon.png";
		public static readonly string PAYPAL = "PayPal.png";
		public static readonly string VISA = "Visa.png";
		public static readonly string MASTER_CARD = "MasterCard.png";
		public static readonly string AMERICAN_EXPRESS = "AmericanExpress.png";
		/// <summary>
		/// CHECK_ON and CHECK_OFF are the two states of one checkOn/checkOff file pair.
		/// </summary>
		public static readonly string CHECK_ON = "checkOn.png";
		public static readonly string CHECK_OFF = "checkOff.png";
		public static readonly string MENU_HELP = "help.png";
	}
}
