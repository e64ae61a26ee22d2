/*
 * Welcome screen that sends the user to login, registration, guest browsing or the about page,
 * each through its own button or tap handler. Login and registration go through App navigation
 * methods, while the about page is pushed onto this page's own navigation stack.
 */
using Xamarin.Forms;
using CyvoVik.XForms.Controls;
using CyvoVik.XForms.Localization;
using CyvoVik.XForms.Statics;
using CyvoVik.XForms.Pages.Utils;
using CyvoVik.XForms.Pages.Base;

namespace CyvoVik.XForms.Pages.Welcome
{
    public partial class WelcomePage : WelcomePageXaml, INavigationEventReceiver
    {
        private Rectangle? rect = null;

        public WelcomePage(bool hasNavigation = false, bool trackEvent = true)
        {
            InitializeComponent();

            // The default of false hides the navigation bar.
            NavigationPage.SetHasNavigationBar(this, hasNavigation);

            this.LoginButton.Clicked += (s, e) =>
            {
                LoginHandler();
            };

            this.CreateAccountButton.Clicked += (s, e) =>
            {
                CreateAccountHandler();
            };
            
            this.ContinueAsGuestButton.Clicked += (s, e) =>
            {
                ContinueAsGuestHandler();
            };

            this.AboutLabel.GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = new Command(() => AboutCyvoVikHandler())
            });
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Runs on every appearance of the page, not only the first.
            App.VerifyVersion();
        }

        public void OnNavigateIn(NavigationSource source)
        {
            App.Current.GoToWelcome();
        }

        public void OnNavigateOut(NavigationSource source)
        {
        }

        private void LoginHandler()
        {
            // The bar text colour is set on the main page before navigating, so it is in place
            // when the login page appears.
            App.Current.MainPage.SetValue(NavigationPage.BarTextColorProperty, Color.White);
            App.Current.GoToLogin();
        }

        private void CreateAccountHandler()
        {
            App.Current.MainPage.SetValue(NavigationPage.BarTextColorProperty, Color.White);
            App.Current.GoToRegister();
        }

        private void ContinueAsGuestHandler()
        {
            // The guest login comes before navigation so the browser opens with it in place.
            ViewModel.LoginAsGuest();
            App.Current.GoToBrowser();
        }

        private void AboutCyvoVikHandler()
        {
            // The push is not awaited.
            Navigation.PushAsync(new AboutPage());
        }
    }
}
