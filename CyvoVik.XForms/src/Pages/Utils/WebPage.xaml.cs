/*
 * Hosts a web view without a navigation bar that loads a URL or a given source and raises
 * OnUrlChanging with each navigating URL. Every constructor stores the source, then calls
 * Initialize. Back taps and the hardware back button both run GoBack, which restores the bar and
 * raises OnNavigateBack.
 */
using System;
using CyvoVik.XForms.Localization;
using Xamarin.Forms;

namespace CyvoVik.XForms.Pages.Utils
{
	public partial class WebPage : WebPageXaml
	{
		private WebViewSource WebURL;

		public WebPage(string url, NavigateBackDelegate onNavigateBack)
		{
			InitializeComponent();
			NavigationPage.SetHasNavigationBar(this, false);

			WebURL = new UrlWebViewSource { Url = url };

			OnNavigateBack += onNavigateBack;
			Initialize();
		}

		public WebPage(string url)
		{
			InitializeComponent();
			NavigationPage.SetHasNavigationBar(this, false);

			WebURL = new UrlWebViewSource { Url = url };
			Initialize();
		}

		public WebPage(WebViewSource source, NavigateBackDelegate onNavigateBack)
		{
			InitializeComponent();
			NavigationPage.SetHasNavigationBar(this, false);

			WebURL = source;

			OnNavigateBack += onNavigateBack;
			Initialize();
		}

		public WebPage(WebViewSource source)
		{
			InitializeComponent();
			NavigationPage.SetHasNavigationBar(this, false);

			WebURL = source;
			Initialize();
		}

		void Initialize()
		{
			// The handler is subscribed before Source is assigned, so navigation for the first
			// load is reported too.
			webView.Navigating += (s, e) => OnUrlChanging?.Invoke(e.Url);

			webView.Source = WebURL;
		}

		void BackTapped(object sender, EventArgs args)
		{
			GoBack();
		}

		protected override bool OnBackButtonPressed()
		{
			base.OnBackButtonPressed();

			GoBack();

			// Returning true stops the platform from popping the page, so leaving is up to
			// OnNavigateBack subscribers.
			return true;
		}

		public void GoBack()
		{
			NavigationPage.SetHasNavigationBar(this, true);

			OnNavigateBack?.Invoke();
		}

		public event NavigateBackDelegate OnNavigateBack;

		public event UrlChangingDelegate OnUrlChanging;
	}

	public class WebPageXaml : ContentPage
	{
		public WebPageXaml()
		{
		}
	}
}
