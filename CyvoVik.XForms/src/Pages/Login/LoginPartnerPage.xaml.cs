/*
 * Runs partner login from a button: the click takes a cancellation token, awaits the view model's
 * LoginPartner, then moves to the browser only if shared user info now holds partner data, and
 * releases the token on every outcome.
 */
using System;
using CyvoVik.XForms.Data.Interfaces;
using Xamarin.Forms;
using CyvoVik.XForms.Controls;
using SlideOverKit;

namespace CyvoVik.XForms.Pages.Login
{
    public partial class LoginPartnerPage : LoginPartnerPageXaml
    {
        public LoginPartnerPage()
        {
            InitializeComponent();
            LoginPartnerButton.Clicked += (s,e) => { LoginPartnerEventHandler(); };
        }

        async void LoginPartnerEventHandler()
        {
            var cancellationToken = AcquireCancellationTokenForRequest();

            try
            {
                await ViewModel.LoginPartner(cancellationToken);
                // Null partner data after the await leaves the user on this page.
                if (Statics.UserInfo.PartnerData != null)
                {
                    OpenMainPage();
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                // Runs in finally so the token is released even when login throws.
                DismissCancellationTokenForRequest(cancellationToken);
            }
        }

        protected override bool OnBackButtonPressed()
        {
            App.Current.GoToBrowser();
            // Returning true marks the press handled, so Xamarin.Forms does not also pop this
            // page.
            return true;
        }

        private void OpenMainPage()
        {
            App.Current.GoToBrowser();
        }
    }

    /// <summary>
    /// Supplies the typed ViewModel that the handler awaits.
    /// </summary>
    public abstract class LoginPartnerPageXaml : ModelBoundContentPage<ViewModels.Login.LoginPartnerViewModel>
    {
        protected LoginPartnerPageXaml()
        {
        }
    }
}
