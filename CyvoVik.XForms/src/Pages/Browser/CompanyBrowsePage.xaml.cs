/*
 * Drives a company search screen in which a header and search bar sit above a search history list,
 * and focusing the bar, picking a history entry or typing slides the header away to show results
 * and filters. The state is shared through mHeaderSlidedOut, which records which layout is
 * showing, and through a one-slot semaphore that lets only one slide run at a time. Every search,
 * load-more and detail request takes a cancellation token from the base page and returns it in a
 * finally block. Handlers are attached on appearing and detached on disappearing, and the slide
 * methods also toggle the bar-focus handler, so focusing the bar slides the header only while the
 * header is showing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

using CyvoVik.XForms.Controls;
using CyvoVik.XForms.Data.Exceptions;
using static CyvoVik.XForms.Data.Services;
using CyvoVik.XForms.Localization;
using CyvoVik.XForms.Statics;
using CyvoVik.XForms.Utils;
using CyvoVik.XForms.ViewModels.Browser;
using Xamarin.Forms;
using CyvoVik.XForms.ViewModels;

namespace CyvoVik.XForms.Pages.Browser
{
    public partial class CompanyBrowsePage : CompanyBrowsePageXaml, IPageStateAware
    {
        /// <summary>
        /// One slot lets SlideOutHeader and SlideInHeader run only one at a time. A second call
        /// waits until the running animation and its state change finish, so it reads
        /// mHeaderSlidedOut only after the earlier transition has set it.
        /// </summary>
        private SemaphoreSlim mSlideAnimSemaphore;
        /// <summary>
        /// Set true by SlideOutHeader and false by SlideInHeader. With ignoreState false, it
        /// decides whether a slide call does anything, and it decides whether the bar-focus handler
        /// stays detached.
        /// </summary>
        private bool mHeaderSlidedOut;
        /// <summary>
        /// The last orientation seen. OnPageSizeChanged compares against it so that only a real
        /// rotation reruns the slide-out layout.
        /// </summary>
        private bool mIsLandscape;
        public SwapPageControl companyTypeFilter;

        public CompanyBrowsePage()
        {
            InitializeComponent();
            mSlideAnimSemaphore = new SemaphoreSlim(1);

            // The tab value chosen here reaches the view model as e.NewValue in
            // CompanyTypeFilter_ValueChanged.
            companyTypeFilter = new SwapPageControl(new List<SegmentedControlOption>
            {
                new SegmentedControlOption
                {
                    Text = TextResources.CompanyBrowse_CompaniesFilter,
                    TabId = "COMPANIES"
                },
                new SegmentedControlOption
                {
                    Text = TextResources.CompanyBrowse_SelfEmployedFilter,
                    TabId = "SELFEMPLOYED"
                }
            });

            companyTypeFilterContainer.Content = companyTypeFilter;
            // These two subscriptions are made once and stay for the page's lifetime, unlike those
            // in SubscribeEvents, which follow the appearing cycle.
            customSearchBar.CancelClick += (s, e) => CancelButtonClickHandler(s, e);
            customSearchBar.SearchCommand += (s, e) => SearchCommandHandler(s, e);
        }

        private async void SearchCommandHandler(object sender, EventArgs e)
        {
            await Search();
        }

        private void CancelButtonClickHandler(object sender, EventArgs e)
        {
            OnSearchCancelButtonClicked();
        }

        /// <summary>
        /// Returning true marks the press as handled. With results showing, the page goes back to
        /// the history layout. With history showing, a guest is sent to the welcome screen and any
        /// other user gets the default back navigation.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            if (SearchResultsContainer.IsVisible)
            {
                SearchHistoryListView.SelectedItem = null;
                OnSearchCancelButtonClicked();
            }
            else
            {
                if (Statics.UserInfo.Type == UserInfo.UserType.GUEST)
                {
                    App.Current.GoToWelcome();
                }
                else
                {
                    return base.OnBackButtonPressed();
                }
            }
            return true;
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();

            if (ViewModel != null)
            {
                // The segmented control lives on the page, so the view model gets a delegate to
                // clear its selection. The delegate is set again on each binding context change,
                // so the current view model always holds it.
                ViewModel.ClearCompanyTypeFilter = () =>
                {
                    companyTypeFilter.SelectTab(null);
                };
            }
        }

        public void OnResumeApplication()
        {
            // Resuming reruns the appearing steps, so handlers are reattached and the orientation
            // is read again.
            OnAppearing();
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            // Removing first means that a repeated OnAppearing, such as one from
            // OnResumeApplication with no OnDisappearing in between, does not attach each handler
            // twice.
            UnSubscribeEvents();
            SubscribeEvents();
            // SubscribeEvents always attaches BarFocused. While results are showing, the header is
            // already out and focusing the bar must not slide it again, so the handler stays off
            // until SlideInHeader reattaches it.
            if (mHeaderSlidedOut)
            {
                customSearchBar.BarFocused -= OnSearchBarFocused;
            }
            mIsLandscape = this.IsLandscape();
        }

        protected override async void OnDisappearing()
        {
            base.OnDisappearing();
            UnSubscribeEvents();
        }

        private async Task ShowHeaderIfAppearingFromAnotherWindow()
        {
            if (mHeaderSlidedOut)
            {
                ViewModel.ClearSearchResults(true);
                await SlideInHeader(ignoreState: false);
            }
        }

        public void SubscribeEvents()
        {
            customSearchBar.BarFocused += OnSearchBarFocused;
            SearchHistoryListView.ItemSelected += OnSearchHistoryItemSelected;
            Results.List.ItemAppearing += OnResultsListItemAppearing;
            Results.List.ItemTapped += Results_ItemTapped;
            SizeChanged += OnPageSizeChanged;
            ProvincesPicker.SelectedIndexChanged += ProvincesPicker_SelectedIndexChanged;
            customSearchBar.TextChanged += SearchBar_TextChanged;
            companyTypeFilter.ValueChanged += CompanyTypeFilter_ValueChanged;
        }

        public void UnSubscribeEvents()
        {
            customSearchBar.BarFocused -= OnSearchBarFocused;
            SearchHistoryListView.ItemSelected -= OnSearchHistoryItemSelected;
            Results.List.ItemAppearing -= OnResultsListItemAppearing;
            Results.List.ItemTapped -= Results_ItemTapped;
            SizeChanged -= OnPageSizeChanged;
            ProvincesPicker.SelectedIndexChanged -= ProvincesPicker_SelectedIndexChanged;
            customSearchBar.TextChanged -= SearchBar_TextChanged;
            companyTypeFilter.ValueChanged -= CompanyTypeFilter_ValueChanged;
        }

        private async void CompanyTypeFilter_ValueChanged(object sender, SegmentedControl.ValueChangedEventArgs e)
        {
            // A new search runs only while the filters are visible.
            ViewModel.SelectedCompanyType = e.NewValue;
            if (ViewModel.AreFiltersVisible)
            {
                await Search();
            }
        }

        #region Handlers

        private async void OnPageSizeChanged(object sender, EventArgs e)
        {
            // The page size also changes without a rotation, and the stored flag filters those
            // changes out. After a rotation the header height differs, so the slide-out is forced
            // with ignoreState true to recompute the negative padding from the new Header.Height.
            if (mIsLandscape != this.IsLandscape())
            {
                mIsLandscape = this.IsLandscape();
                if (mHeaderSlidedOut)
                {
                    await SlideOutHeader(ignoreState: true);
                }
            }
        }

        private async void OnResultsListItemAppearing(object sender, ItemVisibilityEventArgs e)
        {
            // More rows are requested when the last loaded row comes into view and the view model
            // reports that more can be loaded. Failures go to ProcessException, and the token is
            // returned whatever the outcome.
            if (ViewModel.IsLastLocalResult((CompanyBrowserResultViewModel)e.Item) && ViewModel.CanLoadMore)
            {
                CancellationToken cancellationToken = AcquireCancellationTokenForRequest();
                try
                {
                    await ViewModel.LoadMoreAsync(cancellationToken);
                }
                catch (Exception ex)
                {
                    ProcessException(ex);
                }
                finally
                {
                    DismissCancellationTokenForRequest(cancellationToken); // Ensure we dismiss the token
                }
            }
        }

        private async void OnSearchCancelButtonClicked()
        {
            // This is awaited first so that the layout is back on history before the filter and
            // results are cleared. SlideInHeader has already hidden and reset the province and
            // company type controls.
            await SlideInHeader(ignoreState: false);

            if (SearchHistoryListView.SelectedItem != null)
            {
                SearchHistoryListView.SelectedItem = null;
            }

            RebuildCompanyTypeFilter();
            ViewModel.ClearSearchResults(true);
        }

        private async void OnSearchHistoryItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            if (e.SelectedItem != null)
            {
                // The history string becomes the search term. The header slides out before Search,
                // so the results area is visible when it fills. The selection stays set until
                // cancel or back clears it.
                ViewModel.SearchTerm = (string)e.SelectedItem;
                await SlideOutHeader(ignoreState: false);
                await Search();
            }
        }

        private async void OnSearchBarFocused(object sender, EventArgs e)
        {
            await SlideOutHeader(ignoreState: false);
        }

        private async void Results_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            if (e.Item != null)
            {
                var cancellationToken = AcquireCancellationTokenForRequest();
                try
                {
                    // The detail request starts before the list selection is cleared and is
                    // awaited only afterwards, so the row highlight clears without waiting for the
                    // detail.
                    var detailTask = ViewModel.ShowCompanyDetailAsync((CompanyBrowserResultViewModel)e.Item, cancellationToken);
                    Results.List.SelectedItem = null;
                    await detailTask;
                }
                finally
                {
                    DismissCancellationTokenForRequest(cancellationToken);
                }
            }
        }

        /// <summary>
        /// Same steps as Results_ItemTapped, keyed on the selected item instead of the tapped one.
        /// </summary>
        private async void Results_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            if (e.SelectedItem != null)
            {
                var cancellationToken = AcquireCancellationTokenForRequest();

                try
                {
                    var detailTask = ViewModel.ShowCompanyDetailAsync((CompanyBrowserResultViewModel)e.SelectedItem, cancellationToken);
                    Results.List.SelectedItem = null;
                    await detailTask;
                }
                finally
                {
                    DismissCancellationTokenForRequest(cancellationToken);
                }
            }
        }

        private async void ProvincesPicker_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Like the company type handler, this searches only while the filters are visible. The
            // resets to -1 in ShowFilters and HideAndClearFilters happen while the filters are
            // hidden.
            if (ViewModel.AreFiltersVisible)
            {
                await Search();
            }
        }

        private void SearchBar_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Blank or whitespace-only text hides the filters and resets them; other text typed
            // while they are hidden shows them with the province and company type cleared.
            if (string.IsNullOrWhiteSpace(e.NewTextValue))
            {
                HideAndClearFilters();
            }
            else if (!ViewModel.AreFiltersVisible)
            {
                ShowFilters();
            }
        }

        #endregion
        #region Animation Logic

        /// <summary>
        /// With ignoreState false, this acts only when the header is showing. True forces it, as
        /// after a rotation. It shows results and filters, then fades the header and history out
        /// while MainLayout's top padding animates negative. Afterwards it detaches bar focus and
        /// records the state. The semaphore is released in finally, even if an animation throws.
        /// </summary>
        private async Task SlideOutHeader(bool ignoreState = false)
        {
            await mSlideAnimSemaphore.WaitAsync();
            try
            {
                if (!mHeaderSlidedOut || ignoreState)
                {
                    // The result views are made visible before fading, so their opacity rises to 1
                    // while they are on screen.
                    Results.IsVisible = true;
                    SearchResultsContainer.IsVisible = true;
                    customSearchBar.CancelButtonIsVisible = true;
                    Header.Padding = new Thickness(0);
                    FiltersContainer.Padding = new Thickness(40, 20, 40, 20);
                    SearchResultsContainer.IsVisible = true;
                    SearchHistoryContainer.IsVisible = false;
                    await Task.WhenAll(
                         SlideOutMainLayout(),
                        Header.FadeTo(0, App.AnimationSpeed, Easing.SinOut),
                        Results.FadeTo(1, App.AnimationSpeed, Easing.SinOut),
                        SearchResultsContainer.FadeTo(1, App.AnimationSpeed, Easing.SinOut),
                        SearchHistoryContainer.FadeTo(0, App.AnimationSpeed, Easing.SinOut)
                    );
                    // Once the header is out, focusing the bar again must not rerun this method.
                    customSearchBar.BarFocused -= OnSearchBarFocused;
                    mHeaderSlidedOut = true;
                }
            }
            finally
            {
                mSlideAnimSemaphore.Release();
            }
        }

        /// <summary>
        /// Reverses SlideOutHeader. It restores the paddings, hides the cancel button and results,
        /// clears the filters, and fades the header and history back in while the top padding
        /// returns to zero. It then focuses the bar and reattaches the focus handler.
        /// </summary>
        public async Task SlideInHeader(bool ignoreState = false)
        {
            await mSlideAnimSemaphore.WaitAsync();
            try
            {
                if (mHeaderSlidedOut || ignoreState)
                {
                    Header.Padding = new Thickness(0, 20);
                    FiltersContainer.Padding = new Thickness(15, 5);
                    customSearchBar.CancelButtonIsVisible = false;
                    Results.IsVisible = false;
                    HideAndClearFilters();
                    SearchResultsContainer.IsVisible = false;
                    SearchHistoryContainer.IsVisible = true;
                    await Task.WhenAll(
                        SlideInMainLayout(),
                        Header.FadeTo(1, App.AnimationSpeed, Easing.SinOut),
                        Results.FadeTo(0, App.AnimationSpeed, Easing.SinOut),
                        SearchHistoryContainer.FadeTo(1, App.AnimationSpeed, Easing.SinOut),
                        SearchResultsContainer.FadeTo(0, App.AnimationSpeed, Easing.SinOut)
                    );
                    // The bar is focused before BarFocused is reattached, so OnSearchBarFocused is
                    // not attached while this focus is applied.
                    customSearchBar.FocusBar();
                    customSearchBar.BarFocused += OnSearchBarFocused;
                    mHeaderSlidedOut = false;
                }
            }
            finally
            {
                mSlideAnimSemaphore.Release();
            }
        }

        private void RebuildCompanyTypeFilter()
        {
            // The tab is cleared only when one is selected, but the view model's segmented filters
            // are cleared either way.
            if (companyTypeFilter.SelectedValue != null)
            {
                companyTypeFilter.SelectTab(null);
            }

            ViewModel.ClearSegmentedFilters();
        }

        private void ShowFilters()
        {
            RebuildCompanyTypeFilter();
            // The picker is reset before AreFiltersVisible becomes true.
            // ProvincesPicker_SelectedIndexChanged therefore sees the filters still hidden and
            // runs no search.
            ProvincesPicker.SelectedIndex = -1;
            ViewModel.AreFiltersVisible = true;
        }

        private void HideAndClearFilters()
        {
            // The filters are marked hidden first, so any change handlers fired by the resets
            // below see hidden filters and start no search.
            ViewModel.AreFiltersVisible = false;
            ProvincesPicker.SelectedIndex = -1;
            companyTypeFilter.SelectedValue = null;
        }

        private async Task SlideOutMainLayout()
        {
            // The animation starts on the main thread, and its finish callback sets the event. The
            // awaited Task.Run waits on the event from a pool thread, so this task completes when
            // the animation ends. For example, a Header.Height of 60 gives a top padding of -(60 +
            // 10) = -70, pulling MainLayout up past the header.
            var finishedEvent = new ManualResetEventSlim(false);
            Device.BeginInvokeOnMainThread(() =>
            {
                MainLayout.Animate("slideOut", d =>
                    MainLayout.Padding = new Thickness(0, -(Header.Height * 1 + 10), 0, 0), 0, 1, App.AnimationRate, App.AnimationSpeed, Easing.SinOut, (d, b) => finishedEvent.Set());
            });
            await Task.Run(() => finishedEvent.Wait());
        }

        private async Task SlideInMainLayout()
        {
            var finishedEvent = new ManualResetEventSlim(false);
            Device.BeginInvokeOnMainThread(() =>
            {
                // Header.Height * 0 gives a top padding of 0, which places MainLayout back below
                // the header. The "slideIn" name keeps this animation separate from "slideOut".
                MainLayout.Animate("slideIn", d =>
                    MainLayout.Padding = new Thickness(0, -(Header.Height * 0), 0, 0), 1, 0, App.AnimationRate, App.AnimationSpeed, Easing.SinOut, (d, b) => finishedEvent.Set());
            });
            await Task.Run(() => finishedEvent.Wait());
        }
        #endregion

        #region Data Load & Process Logic
        /// <summary>
        /// The view model search runs with a fresh token. When at least one result comes back, the
        /// list jumps to the top without animation, so a new search does not keep an old scroll
        /// offset.
        /// </summary>
        private async Task Search()
        {
            CancellationToken cancellationToken = AcquireCancellationTokenForRequest();
            try
            {
                await ViewModel.SearchAsync(cancellationToken);
                if (HasSearchResults())
                {
                    ScrollToFirstResult();
                }
            }
            catch (Exception ex)
            {
                ProcessException(ex);
            }
            finally
            {
                // The busy flag is the view model's: SearchAsync clears it when it ends, even
                // when it fails.
                DismissCancellationTokenForRequest(cancellationToken);
            }
        }

        private void ScrollToFirstResult()
        {
            var firstElement = ViewModel.SearchResults.FirstOrDefault();
            // Jumps without animation so the first result lines up at the top of the list.
            Results?.List.ScrollTo(firstElement, ScrollToPosition.Start, false);
        }

        private bool HasSearchResults()
        {
            // Both null and empty count as no results, so ScrollToFirstResult only runs when a
            // first item exists.
            return ViewModel.SearchResults != null && ViewModel.SearchResults.Count > 0;
        }

        private async void ProcessException(Exception exception)
        {
            // Only ListEmptyException leads to an action here: a no-results pop-up is shown and
            // the view model's results are cleared and set to null. Other exception types are
            // passed over with no action.
            if (exception is ListEmptyException)
            {
                Toast.ShowPopUp(TextResources.CompanyBrowsePage_NoResultsMessage, true);
                ViewModel.ClearSearchResults(false);
                ViewModel.SetSearchResults(null, null);
            }
        }

        #endregion

        #region Search History

        // Handles the delete event for search history entries
        public void OnDeleteSearchHistoryEntry(object sender, EventArgs e)
        {
            // A swipe action carries the entry string in Parameter. Any other call needs sender to
            // be a MenuItem whose CommandParameter is the entry string.
            if (e is SwipeContentView.ActionEventArgs)
            {
                ViewModel.DeleteSearchHistoryEntry((string)((SwipeContentView.ActionEventArgs)e).Parameter);
            }
            else
            {
                ViewModel.DeleteSearchHistoryEntry((string)((MenuItem)sender).CommandParameter);
            }
        }

        #endregion
    }
}
