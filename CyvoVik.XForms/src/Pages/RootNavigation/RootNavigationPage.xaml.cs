/*
 * Builds the app's root master-detail page, with a menu as master and the caller's page wrapped in
 * a CustomNavigationPage as detail. It then publishes the detail's navigation on App.Current so
 * other code can push pages. The second constructor also queues an optional callback.
 */
using System;
using System.ComponentModel;
using Xamarin.Forms;
using CyvoVik.XForms.Pages.Menu;


namespace CyvoVik.XForms.Pages.RootNavigation
{
    public partial class RootNavigationPage : RootNavigationPageXaml
    {
        public RootNavigationPage (Page detailPage)
        {
            InitializeComponent ();

            Master = new MenuPage(this);
            Detail = new CustomNavigationPage(detailPage);
            // Detail must already be assigned here, because its Navigation is what gets shared
            // app-wide.
            App.Current.Navigation = Detail.Navigation;
            App.Current.NavigationPage = Detail as CustomNavigationPage;

            PropertyChanged += delegate(object sender, PropertyChangedEventArgs e) {

            };
        }

        public RootNavigationPage (Page detailPage,Action afterLoad)
        {
            InitializeComponent ();

            Master = new MenuPage(this);
            Detail = new CustomNavigationPage(detailPage);
            App.Current.Navigation = Detail.Navigation;
            App.Current.NavigationPage = Detail as CustomNavigationPage;

            PropertyChanged += delegate(object sender, PropertyChangedEventArgs e) {

            };

            if (afterLoad != null) {
                // The callback is queued rather than run inline, so it executes after the
                // constructor returns. A null callback is simply skipped.
                Device.BeginInvokeOnMainThread (afterLoad);
            }
        }
    }

    public abstract class RootNavigationPageXaml : MasterDetailPage
    {

    }
}
