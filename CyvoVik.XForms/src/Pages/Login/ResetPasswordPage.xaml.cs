/*
 * Backs the password reset page. A button click runs an async handler that sends the reset through
 * the bound view model under a request cancellation token, and goes back to the previous page when
 * a non-empty result returns. Tapping the about label pushes the about page.
 */
using CyvoVik.XForms.Pages.Utils;
using CyvoVik.XForms.ViewModels.Login;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CyvoVik.XForms.Pages.Login
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ResetPasswordPage : ResetPasswordPageXaml
    {
        /// <summary>
        /// Contructor
        /// </summary>
        public ResetPasswordPage()
        {
            this.InitializeComponent();

            this.ResetPasswordButton.Clicked += (sender, e) =>
            {
                this.ResetPasswordButtonEventHandler();
            };

            this.AboutLabel.GestureRecognizers.Add(new TapGestureRecognizer()
            {
                Command = new Command(() => this.AboutCyvoVikHandler())
            });
        }

        /// <summary>
        /// Requests a password reset and returns to the previous view
        /// </summary>
        private async void ResetPasswordButtonEventHandler()
        {
            // The token is taken before the request and released in the finally block, so it is
            // dismissed whether the reset returns or throws.
            var token = this.AcquireCancellationTokenForRequest();

            try
            {
                var result = await this.ViewModel.ResetPassword(token);

                // A null or empty result keeps the user on this page; any other string pops back.
                if (!String.IsNullOrEmpty(result))
                    this.Navigation.PopAsync();
            }
            catch(Exception)
            { }
            finally
            {
                this.DismissCancellationTokenForRequest(token);
            }
        }

        private void AboutCyvoVikHandler()
        {
            this.Navigation.PushAsync(new AboutPage());
        }

        private void OpenMainPage()
        {
            App.Current.GoToBrowser();
        }
    }
}
