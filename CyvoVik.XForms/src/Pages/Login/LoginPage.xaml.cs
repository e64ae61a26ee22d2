/*
 * Shows a login form, runs the view model's login with a per-request cancellation token, and on
 * success either opens the browser or pops back, depending on a constructor flag. The flags and
 * callbacks given at construction also decide what registration does and which callback runs when
 * this page is popped. Registration and password recovery are pushed onto the same navigation
 * stack. Login errors are shown in a dialog with the exception message.
 */
using System;
using System.Threading;
using CyvoVik.XForms.Controls;
using CyvoVik.XForms.Localization;
using CyvoVik.XForms.Pages.Base;
using CyvoVik.XForms.Pages.Register;
using CyvoVik.XForms.Register;
using CyvoVik.XForms.ViewModels.Login;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using xf.popups;

namespace CyvoVik.XForms.Pages.Login
{
	public partial class LoginPage : LoginPageXaml, INavigationEventReceiver
	{
		#region Control Flags

		/// <summary>
		/// When true, a successful login goes to the browser; when false, it pops back to the
		/// previous page.
		/// </summary>
		private bool mGotoBrowserOnSuccess;
		private Action mSuccessAction;
		private Action mFailAction;

		#endregion

		#region Constructors

		public LoginPage (bool goToBrowerOnSuccess = true, Action successAction = null, Action failAction = null)
		{
			mGotoBrowserOnSuccess = goToBrowerOnSuccess;
			mSuccessAction = successAction;
			mFailAction = failAction;

			// Xamarin's OnPlatform takes iOS, Android, WinPhone and default actions in that order,
			// so the navigation bar is turned on only for iOS and the default case.
			Device.OnPlatform(
				() => { NavigationPage.SetHasNavigationBar(this, true); },
				null,
				null,
				() => { NavigationPage.SetHasNavigationBar(this, true); }
				);

			InitializeComponent ();
			LoginButton.Clicked += (s, e) => LoginEventHandler ();
			CreateAccountButton.Clicked += (s, e) => CreateAccountEventHandler ();

			RecoverCredentialsLabel.GestureRecognizers.Add (new TapGestureRecognizer {
				Command = new Command (() => {
					RecoverCredentialsEventHandler ();
				})
			});

			userNameEntry.Completed += userNameEntryCompletedHandler;
			passwordEntry.Completed += passwordEntryCompletedHandler;
		}

		#endregion

		/// <summary>
		/// Username entry has been completed.
		/// </summary>
		/// <param name="s">View that sends the event</param>
		/// <param name="e">Event parameters</param>
		void userNameEntryCompletedHandler (object s, EventArgs e)
		{
			passwordEntry.SetEntryFocus ();
		}

		/// <summary>
		/// Password entry has been completed.
		/// </summary>
		/// <param name="s">View that sends the event</param>
		/// <param name="e">Event parameters</param>
		void passwordEntryCompletedHandler (object s, EventArgs e)
		{
			// Login starts from the keyboard only when both fields have text; otherwise focus is
			// just removed from the password field.
			if (!string.IsNullOrEmpty (userNameEntry.Text) && !string.IsNullOrEmpty (passwordEntry.Text))
				LoginEventHandler ();
			else
				passwordEntry.SetEntryUnfocus ();
		}

		private async void LoginEventHandler ()
		{
			// Focus is removed from both entries before the request starts.
			userNameEntry.SetEntryUnfocus ();
			passwordEntry.SetEntryUnfocus ();

			// The token is released in the finally block, whether the login succeeds or throws.
			CancellationToken cancellationToken = AcquireCancellationTokenForRequest ();
			try {
				await ViewModel.Login (cancellationToken);
				// Runs only if Login finished without throwing; with no session afterwards it does
				// nothing.
				HandleResult ();
			} catch (Exception ex) {
				ProcessException (ex);
			} finally {
				DismissCancellationTokenForRequest (cancellationToken);
			}
		}

		private void CreateAccountEventHandler ()
		{
			// Without the browser flag, HandleResult is passed as the register page's success
			// callback, so a session created there can pop this page.
			if (mGotoBrowserOnSuccess)
				Navigation.PushAsync (new RegisterPage (true, null, null) { BindingContext = new RegisterViewModel () });
			else
				Navigation.PushAsync (new RegisterPage (false, () => HandleResult (), null) { BindingContext = new RegisterViewModel () });
		}

		private void HandleResult ()
		{
			// If login left no session, the user stays on this page.
			if (Statics.UserInfo.HasSession) {
				if (mGotoBrowserOnSuccess)
					App.Current.GoToBrowser ();
				else
					Navigation.PopAsync ();
			}
		}

		#region NavigationEventReceiver implementation

		public void OnNavigateIn (NavigationSource source)
		{
		}

		public override void OnNavigateOut (NavigationSource source, INavigationEventReceiver target = null)
		{
			base.OnNavigateOut (source, target);

			// Callbacks fire only when the page is popped, and the session state at that moment
			// picks success or failure.
			if (source == NavigationSource.Pop) {
				if (Statics.UserInfo.HasSession) {
					if (mSuccessAction != null)
						mSuccessAction ();
				} else {
					if (mFailAction != null)
						mFailAction ();
				}
			}
		}

		#endregion

		private void RecoverCredentialsEventHandler ()
		{
			Navigation.PushAsync (new ResetPasswordPage { BindingContext = new LoginPartnerViewModel () });
		}

		private void AboutCyvoVikEventHandler ()
		{
		}

		protected override bool OnBackButtonPressed ()
		{
			Navigation.PopAsync ();
			// Returning true marks the back press as handled, so only the PopAsync call above
			// takes effect.
			return true;
		}

		/// <summary>
		/// Process an Exception and warn empathically the user
		/// </summary>
		/// <param name="exception">Exception</param>
		private void ProcessException (Exception exception)
		{
			var title = TextResources.Global_Error;
			this.DisplayOkDialog (title, exception.Message, "Global_Ok_Caps");
		}

		private void backBtnTapped (object sender, EventArgs args)
		{
			App.Current.GoToWelcome ();
		}
	}
}
