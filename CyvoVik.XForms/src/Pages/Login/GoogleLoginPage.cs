/*
 * Builds the Google page the same way, with the public constructor's defaults (true and two null
 * actions) forwarded unchanged to BaseSocialLoginPage.
 */
using CyvoVik.XForms.Statics;
using Xamarin.Forms;

namespace CyvoVik.XForms.Pages.Login {
	public partial class GoogleLoginPage : GoogleLoginPageXaml {
		public GoogleLoginPage (bool goToBrowerOnSuccess = true, System.Action successAction = null, System.Action failAction = null)
		: base (goToBrowerOnSuccess, successAction, failAction) {
	        NavigationPage.SetHasNavigationBar (this, false);
		}
	}

	public class GoogleLoginPageXaml : BaseSocialLoginPage {
		/// <summary>
		/// Protected, so only derived pages such as GoogleLoginPage can call it.
		/// </summary>
		protected GoogleLoginPageXaml (bool goToBrowerOnSuccess = true, System.Action successAction = null, System.Action failAction = null)
		: base (goToBrowerOnSuccess, successAction, failAction) {
	    }
	}
}
