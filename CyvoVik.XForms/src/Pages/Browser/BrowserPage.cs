/*
 * Hosts the browse tabs in a bottom tabbed page bound to BrowserViewModel, keeps the bar text
 * white, and builds its title from the selected tab. Each time the page appears, it calls
 * App.VerifyVersion and then OnResumeApplication on the company, administrator and location pages.
 * As an INavigationEventReceiver, it passes navigation in and out to the location page's
 * ShowContainer or HideContainer. It does this only while that page is the current tab.
 */
using CyvoVik.XForms.Pages.Base;
using CyvoVik.XForms.Statics;
using CyvoVik.XForms.ViewModels.Browser;
using SlideOverKit;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CyvoVik.XForms.Pages.Browser
{
    public partial class BrowserPage : BrowserPageXaml, INavigationEventReceiver
    {
        public BrowserPage()
        {
            SetValue(NavigationPage.BarTextColorProperty, Color.White);
            InitializeComponent();

            this.CurrentPageChanged += BrowserPage_CurrentPageChanged;
        }

        void BrowserPage_CurrentPageChanged(object sender, EventArgs e)
        {
        }

        protected async override void OnAppearing()
        {
            // This sets the colour on the app's main page as well as this page, so the outer
            // navigation bar text stays white whenever this page reappears.
            App.Current.MainPage.SetValue(NavigationPage.BarTextColorProperty, Color.White);
            base.OnAppearing();

            App.VerifyVersion();

            CompanyBrowsePage.OnResumeApplication();
            AdministratorBrowsePage.OnResumeApplication();
            LocationBrowsePage.OnResumeApplication();
        }

        protected override void OnCurrentPageChanged()
        {
            base.OnCurrentPageChanged();

            // The joining word depends on the tab: the location tab uses "por" and every other tab
            // uses "de". For example, resource title T and tab title Y give "T por Y".
            if (CurrentPage is LocationBrowsePage)
            {
                Title = string.Format("{0} {1} {2}", Localization.TextResources.BrowserPage_Title, "por", CurrentPage.Title);
            }
            else 
            {
                Title = string.Format("{0} {1} {2}", Localization.TextResources.BrowserPage_Title, "de", CurrentPage.Title);
            }
        }

        protected override bool OnBackButtonPressed()
        {
            return base.OnBackButtonPressed();
        }

        public void OnNavigateIn(NavigationSource source)
        {
            if (CurrentPage is LocationBrowsePage)
            {
                ((LocationBrowsePage)CurrentPage).ShowContainer();
            }
        }

        public void OnNavigateOut(NavigationSource source, INavigationEventReceiver target = null)
        {
            // Other tabs get no navigation-out handling.
            if (CurrentPage is LocationBrowsePage)
            {
                ((LocationBrowsePage)CurrentPage).HideContainer();
            }
        }
    }
}
