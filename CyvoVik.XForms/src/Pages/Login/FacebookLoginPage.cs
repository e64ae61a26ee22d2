/*
 * Declares a two-level login page: the public constructor passes its flag and both callbacks
 * unchanged through a protected intermediate class to BaseSocialLoginPage, then hides the
 * navigation bar.
 */
using System;
using CyvoVik.XForms.Statics;
using Xamarin.Forms;

namespace CyvoVik.XForms.Pages.Login {
	public partial class FacebookLoginPage : FacebookLoginPageXaml {
		public FacebookLoginPage (bool goToBrowerOnSuccess = true, Action successAction = null, Action failAction = null)
		    : base (goToBrowerOnSuccess, successAction, failAction) {
		    // Runs only after the base constructor has returned.
		    NavigationPage.SetHasNavigationBar (this, false);
		}
	}

	public class FacebookLoginPageXaml : BaseSocialLoginPage {
	    protected FacebookLoginPageXaml (bool goToBrowerOnSuccess = true, Action successAction = null, Action failAction = null)
	        : base (goToBrowerOnSuccess, successAction, failAction) {
	    }
	}
}
