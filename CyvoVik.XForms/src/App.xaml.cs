/*
 * Central application class: it sets up shared service error messages, checks the installed
 * version, forwards resume events to whichever page wants them, and turns session errors into a
 * logout followed by a return to the welcome screen. Its navigation methods replace MainPage with
 * a freshly built root page: either a navigation page started from the welcome screen, or a
 * RootNavigationPage whose root is a BrowserPage and onto whose Detail a section page is pushed.
 * Most async entry points are async void or swallow exceptions, so a failing step ends quietly
 * instead of reaching the caller.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using CyvoVik.XForms.Data;
using CyvoVik.XForms.Data.Interfaces.Common.Model;
using CyvoVik.XForms.Data.Interfaces.Company;
using CyvoVik.XForms.Data.Interfaces.Session;
using CyvoVik.XForms.Data.Interfaces.User.Model;
using CyvoVik.XForms.Data.Interfaces.VersionChecking.Model;
using CyvoVik.XForms.Localization;
using CyvoVik.XForms.Pages;
using CyvoVik.XForms.Pages.Browser;
using CyvoVik.XForms.Pages.Login;
using CyvoVik.XForms.Pages.RootNavigation;
using CyvoVik.XForms.Pages.Surveillance;
using CyvoVik.XForms.Pages.Welcome;
using CyvoVik.XForms.Pages.Register;
using CyvoVik.XForms.Pages.Utils;
using CyvoVik.XForms.Pages.UserProfile;
using CyvoVik.XForms.Pages.Bookmark;
using CyvoVik.XForms.Popups;
using CyvoVik.XForms.Register;
using CyvoVik.XForms.Statics;
using CyvoVik.XForms.Utils;
using CyvoVik.XForms.Utils.Enum;
using CyvoVik.XForms.ViewModels.Welcome;
using CyvoVik.XForms.ViewModels.Browser;
using CyvoVik.XForms.ViewModels.Company;
using CyvoVik.XForms.ViewModels.Login;
using CyvoVik.XForms.ViewModels.Surveillance;
using CyvoVik.XForms.ViewModels.UserProfile;
using CyvoVik.XForms.ViewModels.Bookmark;
using CyvoVik.XForms.ViewModels.Base;
using Xamarin.Forms;
using xf.popups;

namespace CyvoVik.XForms
{
    public partial class App : Application
    {
        /// <summary>
        /// Once true, VerifyVersion skips the service call. It is set after an empty or failed
        /// check, an up-to-date result, or a dialog whose Actualizacion.Obligado is false.
        /// </summary>
        private static bool VersionVerified { get; set; } = false;

        public static int DPIs;
        public static int iOSSizeProportion;
        public static int ScreenWidth;
        public static int ScreenHeight;
        public static uint AnimationSpeed = 250;
        public static uint AnimationRate = 16;

        private const string EVENT_ON_RESUME = "OnResume";

        /// <summary>
        /// Used by DisplayPopUp, the fallback in LoadWebView and the non-welcome branches of
        /// GoToLogin and GoToRegister. It is separate from MainPage.Navigation.
        /// </summary>
        public INavigation Navigation { get; set; }
        public NavigationPage NavigationPage { get; set; }

        /// <summary>
        /// GoToLogin and GoToRegister reset this to false before building their pages.
        /// </summary>
        public static bool isLoginPartner { get; set; }
        public static bool AvoidDissapearingIfNativeWindowIsShown { get; set; }

        public CultureInfo culture = new CultureInfo("es-ES");

        /// <summary>
        /// The session error handler is attached here once and then detaches and reattaches itself
        /// each time it runs.
        /// </summary>
        public App()
        {
            InitializeComponent();

            BaseService.SetGenericMenssageConfiguration(
                new GenericMessagesConfiguration
                {
                    InternalServerErrorKey = TextResources.InternalServerErrorMsg,
                    RelogKey = TextResources.ReLogIn_Exception
                });

            BaseService.SessionErrorEvent += SubscribeToSessionErrors;
            UserInfo.InitializeProvinces();
        }

        /// <summary>
        /// Async void, so callers cannot await the check or see its exceptions. Example: a result
        /// with Actualizada false and Obligado true shows the dialog with its third argument false
        /// and leaves VersionVerified false, so the next call checks again. Accepting the dialog
        /// opens UrlDestino and terminates the app.
        /// </summary>
        public static async void VerifyVersion()
        {
            VersionCheckResult versionResult = null;

            // Prefers the top of this App's Navigation stack and falls back to MainPage when that
            // stack is missing or empty.
            var page = Current.Navigation?.NavigationStack?.LastOrDefault() ?? Current.MainPage;
            var viewModel = page?.BindingContext as BaseViewModel;
            page.IsEnabled = false;

            if (viewModel != null)
                viewModel.IsBusy = true;

            // The page stays disabled and the view model busy while the service runs. The finally
            // block restores both even if the check throws.
            try
            {
                if (!VersionVerified)
                    versionResult = await CyvoVik.XForms.Data.Services.VersionCheckService.check();
            }
            catch
            {
                // A failed check is treated like no result, so it falls into the else branch and
                // marks the version as verified.
                versionResult = null;
            }
            finally
            {
                if (viewModel != null)
                    viewModel.IsBusy = false;

                page.IsEnabled = true;
            }

            // A null result covers three cases: the check was skipped, the check failed, or the
            // service returned nothing. All of them end with VersionVerified set to true.
            if (versionResult != null && !versionResult.Actualizacion.Actualizada)
            {
                var dialog = new UpdateVersionDialog(versionResult.Actualizacion.Texto, versionResult.Actualizacion.Texto_Boton, !versionResult.Actualizacion.Obligado);
                await XfPopups.ShowPopup(page, dialog);

                // An Obligado result never sets the flag, so the dialog is shown again on every
                // later call until the app is updated.
                if (!versionResult.Actualizacion.Obligado)
                    VersionVerified = true;

                if (dialog.Result)
                {
                    Device.OpenUri(new Uri(versionResult.Actualizacion.UrlDestino));
                    CyvoVik.XForms.Data.Services.PlatformService.TerminateApp();
                }
            }
            else
                VersionVerified = true;
        }

        protected override void OnStart()
        {
            base.OnStart();

            // Which page appears first is decided entirely by UserInfo.NavigateOnUserType.
            UserInfo.NavigateOnUserType();
        }

        /// <summary>
        /// Searches for a handler in this order: MainPage, then MainPage's BindingContext, then a
        /// MasterDetailPage's Detail, then the CurrentPage of a CustomNavigationPage Detail, then
        /// the children of a TabbedPage. The BindingContext check is made only for MainPage, not
        /// for the nested pages. Any exception is swallowed.
        /// </summary>
        public static void ResumeApplication()
        {
            try
            {
                IPageStateAware pageStateAware = null;

                if ((pageStateAware = Xamarin.Forms.Application.Current.MainPage as IPageStateAware) != null)
                {
                    pageStateAware.OnResumeApplication();
                }
                else if ((pageStateAware = Xamarin.Forms.Application.Current.MainPage.BindingContext as IPageStateAware) != null)
                {
                    pageStateAware.OnResumeApplication();
                }
                else if (Xamarin.Forms.Application.Current.MainPage is MasterDetailPage)
                {
                    var masterDetailPage = (Xamarin.Forms.Application.Current.MainPage as MasterDetailPage);

                    if ((pageStateAware = masterDetailPage.Detail as IPageStateAware) != null)
                    {
                        pageStateAware.OnResumeApplication();
                    }
                    else if (masterDetailPage.Detail is CustomNavigationPage)
                    {
                        var customNavigationPage = (masterDetailPage.Detail as CustomNavigationPage);

                        if ((pageStateAware = customNavigationPage.CurrentPage as IPageStateAware) != null)
                        {
                            pageStateAware.OnResumeApplication();
                        }
                        else if (customNavigationPage.CurrentPage is TabbedPage)
                        {
                            // Unlike the earlier branches, which notify at most one handler, this
                            // loop notifies every tab child that implements IPageStateAware.
                            foreach (var childPage in (customNavigationPage.CurrentPage as TabbedPage).Children)
                            {
                                if ((pageStateAware = childPage as IPageStateAware) != null)
                                {
                                    pageStateAware.OnResumeApplication();
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        protected override void OnResume()
        {
            ResumeApplication();
        }

        /// <summary>
        /// The handler is detached first, so session errors raised during logout or while the popup
        /// is open do not start a second run. A logout failure is ignored, and the popup and the
        /// move to welcome still happen.
        /// </summary>
        public async void SubscribeToSessionErrors(object sender, EventArgs args)
        {
            try
            {
                BaseService.SessionErrorEvent -= SubscribeToSessionErrors;

                UserInfo.Session.LogOut();
            }
            catch
            {

            }
            finally
            {
                try
                {
                    await DisplayPopUp(TextResources.ReLogIn_Exception);
                    Current.GoToWelcome();
                }
                finally
                {
                    // Reattaching in an inner finally keeps the subscription alive even if the
                    // popup or the navigation throws.
                    BaseService.SessionErrorEvent += SubscribeToSessionErrors;
                }
            }
        }

        /// <summary>
        /// The dialog is anchored to the first page of the Navigation stack, not the top one. The
        /// button argument is the resource name produced by nameof, not the resource text.
        /// </summary>
        public async Task DisplayPopUp(string text)
        {
            await xf.popups.PageExtension.DisplayOkDialog(
                Navigation.NavigationStack.First(), TextResources.Global_Error, text, nameof(TextResources.Global_Ok_Caps));
        }

        /// <summary>
        /// Pops only when at least one modal page is present. Errors from the pop are ignored.
        /// </summary>
        public async void ClosePopUp()
        {
            if (Current.MainPage.Navigation.ModalStack.Count > 0)
            {
                try
                {
                    await Current.MainPage.Navigation.PopModalAsync();
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// The SocialMedia value is passed to the user service as its integer value.
        /// </summary>
        public async Task<ISessionService> LoginRRSS(string token, SocialMedia media, CancellationToken? cancellationToken = null)
        {
            return await UserInfo.UserService.LoginRRSSAsync(token, (int)media, cancellationToken);
        }

        /// <summary>
        /// A null or empty btn falls back to TextResources.Accept. The returned bool is the
        /// dialog's result.
        /// </summary>
        public async Task<bool> ShowPopUp(string title, string msg, string btn = "")
        {
            if (string.IsNullOrEmpty(btn))
                btn = TextResources.Accept;

            return await xf.popups.PageExtension.DisplayOkDialog(MainPage, title, msg, btn);
        }

        /// <summary>
        /// Returns null when Application.Current is not an App.
        /// </summary>
        public static App Current
        {
            get
            {
                return Application.Current as App;
            }
        }

        #region PAGE NAVIGATION

        /// <summary>
        /// First pushes onto MainPage.Navigation, with a close callback that pops from that same
        /// navigation. If the push throws, it retries on the Navigation property. If that also
        /// throws, an error popup is shown without being awaited.
        /// </summary>
        public async void LoadWebView(string url)
        {
            try
            {
                await MainPage.Navigation.PushAsync(new WebPage(url, () =>
                {
                    MainPage.Navigation.PopAsync();
                }));
            }
            catch
            {
                try
                {
                    await Navigation.PushAsync(new WebPage(url, () =>
                    {
                        Navigation.PopAsync();
                    }));
                }
                catch
                {
                    ShowPopUp("Error", "No se ha podido cargar la pagina");
                }
            }
        }

        /// <summary>
        /// Replacing MainPage drops the whole previous navigation stack.
        /// </summary>
        public void GoToWelcome()
        {
            var navigation = new CustomNavigationPage(new WelcomePage(false, true)
            {
                BindingContext = new WelcomeViewModel()
            });

            MainPage = navigation;
        }

        /// <summary>
        /// When createNavigationFromWelcome is true, a new welcome root is built with the login
        /// page pushed above it, so going back reaches welcome. Otherwise the login page is pushed
        /// onto the existing Navigation property.
        /// </summary>
        public void GoToLogin(bool createNavigationFromWelcome = true, Action successAction = null, Action failAction = null)
        {
            isLoginPartner = false;

            LoginPage login = new LoginPage(createNavigationFromWelcome, successAction, failAction)
            {
                BindingContext = new LoginViewModel()
            };

            if (createNavigationFromWelcome)
            {
                WelcomePage welcome = new WelcomePage(false, false)
                {
                    BindingContext = new WelcomeViewModel()
                };

                CustomNavigationPage navigation = new CustomNavigationPage(welcome);

                // The push is started, without being awaited, before the navigation page becomes
                // MainPage.
                navigation.Navigation.PushAsync(login);

                MainPage = navigation;
            }
            else
            {
                Navigation.PushAsync(login);
            }
        }

        /// <summary>
        /// Follows the same pattern as GoToLogin, but passes no fail action and builds the welcome
        /// page with its second flag set to true.
        /// </summary>
        public void GoToRegister(bool createNavigationFromWelcome = true, Action successAction = null)
        {
            isLoginPartner = false;

            RegisterPage register = new RegisterPage(createNavigationFromWelcome, successAction, null)
            {
                BindingContext = new RegisterViewModel()
            };

            if (createNavigationFromWelcome)
            {
                WelcomePage welcome = new WelcomePage(false, true)
                {
                    BindingContext = new WelcomeViewModel()
                };

                CustomNavigationPage navigation = new CustomNavigationPage(welcome);

                navigation.Navigation.PushAsync(register);

                MainPage = navigation;
            }
            else
            {
                Navigation.PushAsync(register);
            }
        }

        /// <summary>
        /// Same root as the other browser-based sections, but its view model is built with false
        /// where the others pass true.
        /// </summary>
        public void GoToBrowser()
        {
            BrowserPage browser = new BrowserPage()
            {
                BindingContext = new BrowserViewModel(false)
            };

            MainPage = new RootNavigationPage(browser);
        }

        /// <summary>
        /// This method loads the BrowserPage and immediatly inmediatly after goes to the CompanyPage 
        /// </summary>
        /// <param name="nif"> The nif of the company we want to go to </param>
        public void GoToBrowser(string nif)
        {
            BrowserPage browserPage = new BrowserPage()
            {
                BindingContext = new BrowserViewModel(false)
            };

            // RootNavigationPage receives a callback that opens the company for nif. When that
            // callback runs is up to RootNavigationPage.
            MainPage = new RootNavigationPage(browserPage, () => { GoToCompany(nif); });
        }

        /// <summary>
        /// Wraps the bare nif in a LinkCompanyResultViewModel and follows Lint.TO_FICHA_EMP through
        /// Linker. Failures are swallowed.
        /// </summary>
        public async Task GoToCompany(string nif)
        {
            try
            {
                await Linker.FollowLink(Lint.TO_FICHA_EMP, new LinkCompanyResultViewModel(nif), null);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Builds the browser root, pushes the surveillance page onto its Detail navigation, and
        /// only then makes it MainPage, so going back from surveillance returns to the browser.
        /// </summary>
        public void GoToSurveillance()
        {
            BrowserPage browser = new BrowserPage
            {
                BindingContext = new BrowserViewModel(true)
            };

            CompanySurveillancePage surveillance = new CompanySurveillancePage
            {
                BindingContext = new CompanySurveillanceViewModel()
            };

            RootNavigationPage rootPage = new RootNavigationPage(browser);
            rootPage.Detail.Navigation.PushAsync(surveillance);

            MainPage = rootPage;
        }

        /// <summary>
        /// Follows the same pattern as GoToSurveillance, with the bookmark page pushed above the
        /// browser root.
        /// </summary>
        public void GoToBookMarks()
        {
            BrowserPage browser = new BrowserPage
            {
                BindingContext = new BrowserViewModel(true)
            };

            BookmarkPage bookmarks = new BookmarkPage
            {
                BindingContext = new BookmarkViewModel()
            };

            RootNavigationPage rootPage = new RootNavigationPage(browser);
            rootPage.Detail.Navigation.PushAsync(bookmarks);

            MainPage = rootPage;
        }

        /// <summary>
        /// Follows the same pattern, pushing the partner login page. Unlike GoToLogin, it does not
        /// touch isLoginPartner.
        /// </summary>
        public void GoToLoginPartner()
        {
            BrowserPage browser = new BrowserPage
            {
                BindingContext = new BrowserViewModel(true)
            };

            LoginPartnerPage login = new LoginPartnerPage
            {
                BindingContext = new LoginPartnerViewModel()
            };

            RootNavigationPage rootPage = new RootNavigationPage(browser);
            rootPage.Detail.Navigation.PushAsync(login);

            MainPage = rootPage;
        }

        public void GoToUserProfile(UserDataResult userData)
        {
            BrowserPage browser = new BrowserPage()
            {
                BindingContext = new BrowserViewModel(true)
            };

            // The view model comes from UserViewModelBuilder, built from the userData passed in.
            UserContainerPage user = new UserContainerPage
            {
                BindingContext = UserViewModelBuilder.Build(userData)
            };

            RootNavigationPage rootPage = new RootNavigationPage(browser);
            rootPage.Detail.Navigation.PushAsync(user);

            MainPage = rootPage;
        }

        #endregion

        /// <summary>
        /// Lets a link target a company either from an existing list item or from a NIF alone. In
        /// the NIF case, only the NIF property of the new item is set.
        /// </summary>
        public class LinkCompanyResultViewModel : ICompanyResultViewModel
        {
            public LinkCompanyResultViewModel(CompanyListItem item)
            {
                CompanyItem = item;
            }

            public LinkCompanyResultViewModel(string nif)
            {
                CompanyItem = new CompanyListItem { NIF = nif };
            }

            /// <summary>
            /// The private setter fixes the item once construction finishes.
            /// </summary>
            public CompanyListItem CompanyItem { get; private set; }
        }
    }
}
