/*
 * Code-behind for a bookmark list page that connects a custom search bar and a results list to its
 * view model. Every text change runs a search, or clears the search when the text is empty. The
 * search command and the cancel button call the same view model methods. Selecting a row opens its
 * company detail, and reaching the last loaded row fetches more. Each of these calls runs under a
 * cancellation token taken from and handed back to the base page. Deletes arrive from a swipe
 * action or a menu item and end in the view model's bookmark deletion.
 */
using System;

using Xamarin.Forms;

using CyvoVik.XForms.Controls;
using CyvoVik.XForms.ViewModels.Bookmark;

namespace CyvoVik.XForms.Pages.Bookmark
{
	public partial class BookmarkPage : BookmarkPageXaml
	{
		EventHandler<TextChangedEventArgs> mSearchBarTextChangedEventHandler;

        public BookmarkPage()
		{
			InitializeComponent();

			mSearchBarTextChangedEventHandler = (s,e) => DoSearch(e.NewTextValue);

            customSearchBar.TextChanged += mSearchBarTextChangedEventHandler;
            customSearchBar.CancelClick += (s, e) => CancelButtonClickHandler(s, e);
            customSearchBar.SearchCommand += (s, e) => SearchCommandHandler(s, e);

            Results.List.ItemSelected += Results_ItemSelected;
			Results.List.ItemAppearing += Results_ItemAppearing;
        }

        public void OnDeleteSearchHistoryEntry(object sender, EventArgs e)
        {
            if (e is SwipeContentView.ActionEventArgs) //El evento se ha producido desde el swipe
            {
                DeleteBookmark((BookmarkResultViewModel)((SwipeContentView.ActionEventArgs)e).Parameter);
            }
            else //El evento se ha producido desde el contextMenu
            {
                DeleteBookmark((BookmarkResultViewModel)((MenuItem)sender).CommandParameter);
            }            
        }

        private void SearchCommandHandler(object sender, EventArgs e)
        {
            Search();
        }

        private void CancelButtonClickHandler(object sender, EventArgs e)
        {
            OnSearchCancelButtonClicked();
        }

        private async void OnSearchCancelButtonClicked()
        {
            ViewModel.ClearSearch();
        }

        public void Delete(object sender, EventArgs args)
		{
			var menuItem = (MenuItem)sender;
			DeleteBookmark((BookmarkResultViewModel)menuItem.BindingContext);
		}

        async void Results_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // The token is dismissed in the finally block, so it is released even when opening the
            // detail throws.
            var cancellationToken = AcquireCancellationTokenForRequest();
            try
            {
                if (e.SelectedItem != null)
                {
                    var task = ViewModel.ShowCompanyDetailAsync((BookmarkResultViewModel)e.SelectedItem, cancellationToken);
                    // Clearing the selection raises ItemSelected again with a null item, which the
                    // check above ignores. This lets the same row be tapped twice in a row.
                    Results.List.SelectedItem = null;
                    await task;
                }
            }
            finally
            {
                DismissCancellationTokenForRequest(cancellationToken);
            }
        }

        async void Results_ItemAppearing(object sender, ItemVisibilityEventArgs e)
        {
            // Paging starts only when the row that appears is the last one already loaded and the
            // view model reports that more can be fetched.
            if (ViewModel.IsLastLocalResult((BookmarkResultViewModel)e.Item) && ViewModel.CanLoadMore)
            {
                var cancellationToken = AcquireCancellationTokenForRequest();
                try
                {
                    await ViewModel.LoadMoreAsync(cancellationToken);
                }
                finally
                {
                    DismissCancellationTokenForRequest(cancellationToken);
                }
            }
        }

        public void DoSearch(String term)
        {
            // Emptying the box, for example with its clear button, fires TextChanged with an empty
            // value, which clears the search instead of searching.
            if (String.IsNullOrEmpty(term))
            {
                ClearSearch();
                return;
            }
            Search();
        }

        protected override bool OnBackButtonPressed()
        {
            base.OnBackButtonPressed();
            App.Current.GoToBrowser();
            // Returning true stops the default back navigation, so the app goes to the browser
            // instead.
            return true;
        }

        private void DeleteBookmark(BookmarkResultViewModel model)
        {
            // Exceptions from the view model are discarded here and in the two helpers below.
            try
            {
                ViewModel.DeleteCompanyBookmark(model);
            }
            catch (Exception) { }
        }

        private void ClearSearch()
        {
            try
            {
                ViewModel.ClearSearch();
            }
            catch (Exception) { }
        }

        private void Search()
        {
            try
            {
                ViewModel.Search();
            }
            catch (Exception) { }
        }
    }
}
