/*
 * Builds the LinkedIn page the same way: arguments pass unchanged through both constructors to
 * BaseSocialLoginPage before the page hides its navigation bar.
 */
using System;
using CyvoVik.XForms.Statics;
using Xamarin.Forms;

namespace CyvoVik.XForms.Pages.Login {
	public partial class LinkedInLoginPage : LinkedInLoginPageXaml {
		public LinkedInLoginPage (bool goToBrowerOnSuccess = true, System.Action successAction = null, System.Action failAction = null)
		: base (goToBrowerOnSuccess, successAction, failAction) {
	        // The setting is read by a NavigationPage, so it only matters when this page is pushed
	        // onto one.
	        NavigationPage.SetHasNavigationBar (this, false);
		}
	}

	public class LinkedInLoginPageXaml : BaseSocialLoginPage {
		protected LinkedInLoginPageXaml (bool goToBrowerOnSuccess = true, System.Action successAction = null, System.Action failAction = null)
		: base (goToBrowerOnSuccess, successAction, failAction) {
	    }
	}
}
