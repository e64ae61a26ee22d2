/*
 * Registration page that moves focus through four entry fields in turn and submits through the
 * view model's SignIn. The constructor stores where to go after success, and both submit paths
 * read those fields once SignIn returns. Each path acquires a cancellation token, awaits SignIn,
 * and releases the token in a finally block. It then either opens the browser or pops this page,
 * and runs the optional success callback. The tap handlers push a login page or a web page onto
 * the same navigation stack.
 */
namespace CyvoVik.XForms.Pages.Register {
    
    
    public partial class RegisterPage : global::CyvoVik.XForms.Pages.Register.RegisterPageXaml {
        
        private bool mGotoBrowserOnSuccess;
        
        private global::System.Action mSuccessAction;
        
        private global::System.Action mFailAction;
        
        public global::System.Windows.Input.ICommand CreateCommand { get; protected set; }
        
        /// <summary>
        /// Callers leave the defaults to go to the browser after success with no callbacks. The
        /// stored fields are read only after SignIn returns true.
        /// </summary>
        public RegisterPage(bool goToBrowerOnSuccess = true, global::System.Action successAction = null, global::System.Action failAction = null) {
            this.mGotoBrowserOnSuccess = goToBrowerOnSuccess;
            this.mSuccessAction = successAction;
            this.mFailAction = failAction;
            // The first action and the fallback delegate both show the navigation bar; the two
            // null slots pass no platform-specific action.
            Xamarin.Forms.Device.OnPlatform(() => Xamarin.Forms.NavigationPage.SetHasNavigationBar(this, true), null, null, delegate () {
                    Xamarin.Forms.NavigationPage.SetHasNavigationBar(this, true);
            });
            // The named controls are created here, so the event wiring below must follow this
            // call.
            this.InitializeComponent();
            BtnCreateAccount.Clicked += BtnCreateAccount_Clicked;
            nombreEntry.Completed += nombreEntryCompletedHandler;
            apellidosEntry.Completed += apellidosEntryCompletedHandler;
            emailEntry.Completed += emailEntryCompletedHandler;
            passwordEntry.Completed += passwordEntryCompletedHandler;
        }
        
        private void BtnCreateAccount_Clicked(object sender, global::System.EventArgs e) {
            this.CreateHandler();
        }
        
        private async void CreateHandler() {
            // The token is released in finally even if SignIn throws. A caught exception leaves
            // result false, so the page neither navigates nor runs the callback.
            global::System.Threading.CancellationToken cancellationToken = this.AcquireCancellationTokenForRequest();
            bool result = false;
            try {
                result = await this.ViewModel.SignIn(cancellationToken);
            }
            catch (global::System.Exception) {
            }
            finally {
                this.DismissCancellationTokenForRequest(cancellationToken);
            }
            if (result) {
                // The browser opens only when the flag is set and SessionData exists. For example,
                // with the flag true but SessionData null, the page pops instead.
                if (this.mGotoBrowserOnSuccess && (global::CyvoVik.XForms.Data.Services.SessionService.SessionData != null)) {
                    App.Current.GoToBrowser();
                }
                else {
                    this.Navigation.PopAsync();
                }
                if ((this.mSuccessAction != null)) {
                    this.mSuccessAction();
                }
            }
        }
        
        private void nombreEntryCompletedHandler(object s, global::System.EventArgs e) {
            this.apellidosEntry.SetEntryFocus();
        }
        
        private void apellidosEntryCompletedHandler(object s, global::System.EventArgs e) {
            this.emailEntry.SetEntryFocus();
        }
        
        private void emailEntryCompletedHandler(object s, global::System.EventArgs e) {
            this.passwordEntry.SetEntryFocus();
        }
        
        private void passwordEntryCompletedHandler(object s, global::System.EventArgs e) {
            // Completing the password submits through CreateCommandHandler only when the view
            // model reports all fields filled. Otherwise focus is dropped and nothing is sent.
            if (this.ViewModel.RegisterInfoCompleted) {
                this.CreateCommandHandler(null);
            }
            else {
                this.passwordEntry.SetEntryUnfocus();
            }
        }
        
        protected override async void OnAppearing() {
            base.OnAppearing();
        }
        
        /// <summary>
        /// Returning true marks the back press as handled, after this page has popped itself.
        /// </summary>
        protected override bool OnBackButtonPressed() {
            base.OnBackButtonPressed();
            this.Navigation.PopAsync();
            return true;
        }
        
        private void LoginButtonTapped() {
            // The login page gets its own new LoginViewModel as binding context and no callbacks.
            this.Navigation.PushAsync(new CyvoVik.XForms.Pages.Login.LoginPage(true, null, null) {
                        BindingContext = new CyvoVik.XForms.ViewModels.Login.LoginViewModel()});
        }
        
        private void CondicionesButtonTapped() {
            // The close callback calls PopAsync on the shared stack, removing whatever page is on
            // top, normally this WebPage.
            this.Navigation.PushAsync(new CyvoVik.XForms.Pages.Utils.WebPage(CyvoVik.XForms.Localization.TextResources.URL_Condiciones, () => {
                        this.Navigation.PopAsync();
            }));
        }
        
        private void PrivacidadButtonTapped() {
            this.Navigation.PushAsync(new CyvoVik.XForms.Pages.Utils.WebPage(CyvoVik.XForms.Localization.TextResources.URL_Privacidad, () => {
                        this.Navigation.PopAsync();
            }));
        }
        
        private void backBtnTapped(object sender, global::System.EventArgs args) {
            this.Navigation.PopAsync();
        }
        
        private async void CreateCommandHandler(object parameter) {
            global::System.Threading.CancellationToken cancellationToken = this.AcquireCancellationTokenForRequest();
            bool result = false;
            try {
                result = await this.ViewModel.SignIn(cancellationToken);
            }
            catch (global::System.Exception) {
            }
            finally {
                this.DismissCancellationTokenForRequest(cancellationToken);
            }
            if (result) {
                // This path checks only the flag and does not look at SessionData, unlike
                // CreateHandler.
                if (this.mGotoBrowserOnSuccess) {
                    App.Current.GoToBrowser();
                }
                else {
                    this.Navigation.PopAsync();
                }
                if ((this.mSuccessAction != null)) {
                    this.mSuccessAction();
                }
            }
        }
    }
}
