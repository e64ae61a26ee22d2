/*
 * Runs location searches from this page and opens a reused tabbed map page with the result. A
 * search comes from the search bar, a search-history tap or the my-location button, and goes
 * through the view model. After pushing the map page, a background task waits for that page's
 * return signal and then copies its edited search term back onto the UI thread. Handlers are
 * attached on appearing and detached on disappearing.
 */
using System;
using Xamarin.Forms;
using System.Threading.Tasks;
using Xamarin.Forms.Xaml;
using CyvoVik.XForms.Controls;
using CyvoVik.XForms.Utils;
using CyvoVik.XForms.Statics;
using CyvoVik.XForms.Localization;
using CyvoVik.XForms.ViewModels.Browser;
using xf.popups;
using System.Threading;
using CyvoVik.XForms.Pages.Browser;

namespace CyvoVik.XForms.Pages.Browser
{
	public partial class LocationBrowsePage : LocationBrowsePageXaml, IPageStateAware
	{
		/// <summary>
		/// Count of one taken with Wait(0), so a history tap made while another history search is
		/// running is dropped at once rather than queued.
		/// </summary>
		private SemaphoreSlim mHistorySemaphore = new SemaphoreSlim (1);
		private bool mHeaderSlidedOut = false;
        private bool mIsLandscape = false;
		private LocationTabbedPage mapPage;
		/// <summary>
		/// The map page's return handler is attached once but sets whatever event the latest Search
		/// stored here, so each search waits on its own fresh event.
		/// </summary>
		private ManualResetEventSlim mReturnEvent;
		public LocationBrowsePage ()
		{
			InitializeComponent ();

			customSearchBar.SearchCommand = new System.EventHandler(async (s,e) => await Search());
			SearchAtMyLocationButton.GestureRecognizers.Add (new TapGestureRecognizer 
				{ 
					Command = new Command(() => OnSearchAtMyLocationClicked (null,null)), 
					NumberOfTapsRequired = 1
				});
		}

		public void OnResumeApplication()
		{
			OnAppearing ();
		}

		protected override void OnAppearing()
		{
			base.OnAppearing ();

			// Detaching first keeps each handler attached only once, since OnResumeApplication can
			// call OnAppearing again without an OnDisappearing in between.
			UnSubscribeEvents ();
			SubscribeEvents ();

            mIsLandscape = this.IsLandscape();
            
		}

		protected override async void OnDisappearing()
		{
			base.OnDisappearing();

			UnSubscribeEvents();
		}

		public void SubscribeEvents()
		{
            SearchHistoryViewModel.ItemSelected += OnSearchHistoryItemSelected;
			SizeChanged += OnPageSizeChanged;
		}

		public void UnSubscribeEvents()
		{
			SearchHistoryViewModel.ItemSelected -= OnSearchHistoryItemSelected;
			SizeChanged -= OnPageSizeChanged;
		}

		void OnSearchAtMyLocationClicked (object sender, EventArgs e)
		{
			ViewModel.SearchAtMyLocationAsync();
		}

		async void OnSearchHistoryItemSelected (object sender, SelectedItemChangedEventArgs e)
		{
			// The selection is cleared after the search; a null selection is skipped so that
			// clearing it does not start another search.
			if (e.SelectedItem != null && mHistorySemaphore.Wait(0)) 
			{
				try
				{
					ViewModel.SearchTerm = (string)e.SelectedItem;
					await Search();
					((ListView)sender).SelectedItem = null;
				}
				finally
				{
					mHistorySemaphore.Release ();
				}
			}
		}

		public void ShowContainer()
		{
			SearchHistoryContainer.IsVisible = true;
		}

		public void HideContainer()
		{
			SearchHistoryContainer.IsVisible = false;
		}

        private void OnPageSizeChanged(object sender, EventArgs e)
        {
            // Only the stored orientation flag is updated; nothing else here reacts to the change.
            if (mIsLandscape != this.IsLandscape())
            {
                mIsLandscape = this.IsLandscape();
            }
        }

		private async Task Search()
		{
			// IsBusy is reset in finally right after the push, not when the map page returns,
			// because the wait runs in a task that is not awaited.
			IsBusy = true;
			try
			{
				Data.Interfaces.Platform.Location location = await ViewModel.SearchAsync();
				ViewModel.Location = location;

				var evt = new ManualResetEventSlim(false);
				mReturnEvent = evt;
				var context = new LocationTabbedViewModel(ViewModel);
				// The map page is built once and reused; its return handler is added only here, so
				// repeated searches do not stack handlers.
				if (mapPage == null)
				{
					mapPage = new LocationTabbedPage ();
					mapPage.OnReturn += (s, e) => mReturnEvent.Set();
				}
				mapPage.BindingContext = context;
				await App.Current.Navigation.PushAsync (mapPage);

				mapPage.ShowLoading();
				// Waits off the UI thread until the map page signals return, then copies back the
				// search term edited there. The search term is set on the UI thread.
				Task.Run(()=>
					{
						evt.Wait();
						Device.BeginInvokeOnMainThread(() => ViewModel.SearchTerm = context.SearchTerm);

					});
			}
			catch (Exception ex) 
			{
				// Search and navigation errors are shown in an OK dialog with the exception
				// message.
				ProcessException (ex);
			}
			finally
			{
				IsBusy = false;
			}
		}

		private void ProcessException(Exception exception)
		{
			this.DisplayOkDialog (
				TextResources.Global_Error, 
				exception.Message, 
				"Global_Ok_Caps");
		}

		public void OnDeleteSearchHistoryEntry (object sender, System.EventArgs e)
		{
			// A swipe action carries the history entry in its event args; a context menu item
			// carries it as its CommandParameter.
			if (e is SwipeContentView.ActionEventArgs) 
			{
				ViewModel.DeleteSearchHistoryEntry ((string)((SwipeContentView.ActionEventArgs)e).Parameter);
			}
			else
			{
				ViewModel.DeleteSearchHistoryEntry ((string)((MenuItem)sender).CommandParameter);
			}
		}
        /// <summary>
        /// Guest users go to the welcome screen and the back press is consumed by returning true;
        /// other user types get the default back handling.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            switch (Statics.UserInfo.Type)
            {
                case UserInfo.UserType.GUEST:
                    //Back to welcome
                    App.Current.GoToWelcome();
                    break;
                default:
                    return base.OnBackButtonPressed();
            }
            return true;
        }
	}
}
