/*
 * A NavigationPage that tells pages implementing INavigationEventReceiver when they are shown or
 * left. Both constructors call Initialize, which hooks the Pushed and Popped handlers. Each
 * handler unfocuses and refocuses the app's main page. It then calls OnNavigateOut on the page
 * being left and OnNavigateIn on the page now on top, tagged Push or Pop. Only the root-page
 * constructor sets the bar colors from Palette.
 */
using System;
using System.Linq;
using CyvoVik.XForms.Pages.Base;
using CyvoVik.XForms.Statics;
using Xamarin.Forms;

namespace CyvoVik.XForms.Pages
{
	public class CustomNavigationPage : NavigationPage
	{
		public static readonly BindableProperty BackButtonEnabledProperty = BindableProperty.Create(nameof(BackButtonEnabled), typeof(Boolean), typeof(CustomNavigationPage), true, BindingMode.OneWay);

		public CustomNavigationPage()
		{
			this.Initialize();
		}

		public CustomNavigationPage(Page root) : base(root)
		{
			this.BarTextColor = Palette.StatusBarTextColor;
			this.BarBackgroundColor = Palette.NavigationBarColor;

			this.Initialize();
		}

		private void Initialize()
		{
			this.Pushed += this.CustomNavigationPage_Pushed;
			this.Popped += this.CustomNavigationPage_Popped;
		}

		public Boolean BackButtonEnabled
		{
			get { return (Boolean)this.GetValue(CustomNavigationPage.BackButtonEnabledProperty); }
			set { this.SetValue(CustomNavigationPage.BackButtonEnabledProperty, value); }
		}

		private void CustomNavigationPage_Pushed(object sender, NavigationEventArgs e)
		{
			App.Current?.MainPage?.Unfocus();
			App.Current?.MainPage?.Focus();

			// After a push the new page is already on top, so the page left is second from the
			// end. For example, [A,B,C] reversed is [C,B,A], and Skip(1) gives B.
			if (this.Navigation.NavigationStack.Count > 1)
				(this.Navigation.NavigationStack.Reverse().Skip(1).FirstOrDefault() as INavigationEventReceiver)?.OnNavigateOut(NavigationSource.Push, null);

			(e.Page as INavigationEventReceiver)?.OnNavigateIn(NavigationSource.Push);
		}

		/// <summary>
		/// The popped page is already off the stack, so LastOrDefault is the page returned to. That
		/// page is passed to OnNavigateOut as the destination and then receives OnNavigateIn.
		/// </summary>
		private void CustomNavigationPage_Popped(object sender, NavigationEventArgs e)
		{
			App.Current?.MainPage?.Unfocus();
			App.Current?.MainPage?.Focus();

			(e.Page as INavigationEventReceiver)?.OnNavigateOut(NavigationSource.Pop, this.Navigation.NavigationStack.LastOrDefault() as INavigationEventReceiver);

			if (this.Navigation.NavigationStack.Count >= 1)
				(this.Navigation.NavigationStack.LastOrDefault() as INavigationEventReceiver)?.OnNavigateIn(NavigationSource.Pop);
		}
	}
}
