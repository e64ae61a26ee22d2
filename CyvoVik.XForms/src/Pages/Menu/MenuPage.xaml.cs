/*
 * Side menu page whose tap handlers each pass navigation to App.Current. The profile and help
 * handlers share one static single-slot semaphore, taken with Wait(0), so a tap made while either
 * is still running is dropped, not queued. Logout always ends on the welcome page, even if the
 * service call or the session clearing throws.
 */
using System;
using CyvoVik.XForms.Utils;

using CyvoVik.XForms.ViewModels.Menu;
using CyvoVik.XForms.Statics;
using Xamarin.Forms;
using CyvoVik.XForms.Localization;
using CyvoVik.XForms.Pages.Menu;

namespace CyvoVik.XForms.Pages.Menu
{
    public partial class MenuPage : MenuRootPageXaml
    {
		public MenuPage(RootNavigation.RootNavigationPage root)
        {
            InitializeComponent();

            BindingContext = new MenuViewModel {Navigation = Navigation, Icon = ImageNames.MENU_VERTICAL_LINES_WHITE };
            Padding = DeviceExtensions.GetPaddingForOS();
        }

        void BuscadorTapped(object sender, EventArgs args)
        {
            App.Current.GoToBrowser();
		}

        void LoginPartnerTapped(object sender, EventArgs args)
        {
            App.Current.GoToLoginPartner();
		}

        void VigilanciaTapped(object sender, EventArgs args)
        {
            App.Current.GoToSurveillance();
		}

        void FavoritosTapped(object sender, EventArgs args)
        {
			App.Current.GoToBookMarks();
        }

        /// <summary>
        /// Static, so the one slot is shared by every MenuPage instance.
        /// </summary>
        static System.Threading.SemaphoreSlim SemaphorIn = new System.Threading.SemaphoreSlim(1);

        async void UserProfileTapped(object sender, EventArgs args)
        {
            IsBusy = true;

            bool entered = false;

            try
            {
                // Wait(0) returns false at once when the slot is taken; entered records whether
                // this call must release it.
                entered = SemaphorIn.Wait(0);
                if (entered)
                {
                    App.Current.GoToUserProfile(await DependencyService.Get<Data.Interfaces.User.IUserService>().GetUserData());
                }                  
            }
            catch
            {
            }
            finally
            {
                // Releases only when acquired, since releasing a semaphore already at its maximum
                // count of 1 throws SemaphoreFullException.
                if (entered)
                    SemaphorIn.Release();

                IsBusy = false;
            }
		}

        async void SalirTapped(object sender, EventArgs args)
        {
            try
            {
                // Errors from the server-side logout are swallowed so local cleanup still runs.
                await UserInfo.UserService.LogOutAsync();
            }
            catch
            {
            }
            finally
            {
				try
				{
                    UserInfo.Session.LogOut();
					UserInfo.Provinces = null;
				}
				catch
				{ }
                finally
                {
                    // In a finally block, so the welcome page is shown even if clearing the
                    // session throws.
                    App.Current.GoToWelcome();
				}
            }
		}

        async void HelpTapped(object sender, EventArgs args)
        {
            if (SemaphorIn.Wait(0))
            {
                (this.Parent as MasterDetailPage).IsPresented = false;

                // The callback given to WebPage pops the app-level navigation stack.
                var pageHelp = new Pages.Utils.WebPage(TextResources.URL_LocationResults, () =>
                {
                    CyvoVik.XForms.App.Current.Navigation.PopAsync();
                });

                await (App.Current.Navigation.PushAsync(pageHelp));

                SemaphorIn.Release();
            }
		}
    }
}
