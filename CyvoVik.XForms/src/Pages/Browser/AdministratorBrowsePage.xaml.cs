/*
 * Runs an administrator search screen that switches between a header-and-search-history mode and a
 * results mode in which the header slides off the top. Focusing the search bar or picking a
 * history entry slides the header out and searches through the view model. Cancel or the back
 * button slides it back in and clears the results. Slide animations are serialized by a one-slot
 * semaphore and tracked by mHeaderSlidedOut, which also decides whether the search bar's focus
 * handler is attached. Searches, paging and detail navigation take a cancellation token before the
 * view model call and dismiss it in a finally block.
 */
using CyvoVik.XForms.Controls;
using CyvoVik.XForms.Data.Exceptions;
using CyvoVik.XForms.Statics;
using CyvoVik.XForms.Utils;
using CyvoVik.XForms.ViewModels.Browser;
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using xf.popups;
using Page = Xamarin.Forms.Page;
using IPageStateAware = CyvoVik.XForms.Utils.IPageStateAware;
using MenuItem = Xamarin.Forms.MenuItem;

namespace CyvoVik.XForms.Pages.Browser
{
    public partial class AdministratorBrowsePage : AdministratorBrowsePageXaml, IPageStateAware
    {
        /// <summary>
        /// Created with a count of 1, so only one slide-in or slide-out runs at a time. A second
        /// call waits until the first has finished and updated mHeaderSlidedOut, then checks that
        /// new state.
        /// </summary>
        private SemaphoreSlim mSlideAnimSemaphore;
        /// <summary>
        /// Set true only after SlideOutHeader finishes its animations and false only after
        /// SlideInHeader does. While it is true, the BarFocused handler is kept detached.
        /// </summary>
        private bool mHeaderSlidedOut;
        /// <summary>
        /// Last known orientation, so OnPageSizeChanged reacts only to a rotation and not to every
        /// size change.
        /// </summary>
        private bool mIsLandscape;

        public AdministratorBrowsePage() : base()
        {
            InitializeComponent();

            mSlideAnimSemaphore = new SemaphoreSlim(1);
            // These two handlers are attached once here rather than in SubscribeEvents, so they
            // stay attached while the page is hidden.
            customSearchBar.CancelClick += (s, e) => { CancelButtonClickHandler(); };
            customSearchBar.SearchCommand += (s, e) => { SearchCommandHandler(s, e); };
        }

        /// <summary>
        /// An async void event handler; Search catches its own exceptions, so none escape here.
        /// </summary>
        private async void SearchCommandHandler(object sender, EventArgs e)
        {
            await Search();
        }

        #region protected overriden methods

        protected override async void OnAppearing()
        {
            base.OnAppearing();

            // Removing first keeps handlers from being attached twice when OnAppearing runs again,
            // for example from OnResumeApplication; removing a delegate that is not attached does
            // nothing.
            UnSubscribeEvents();
            SubscribeEvents();
            // SubscribeEvents attached BarFocused unconditionally, so it is removed again when the
            // header is already out, keeping the handler attached only in history mode.
            if (mHeaderSlidedOut)
            {
                customSearchBar.BarFocused -= OnSearchBarFocused;
            }

            // Refreshed here because rotations that happen while the page is hidden are not
            // tracked.
            mIsLandscape = this.IsLandscape();
        }

        protected override async void OnDisappearing()
        {
            base.OnDisappearing();

            // Remove event handlers
            UnSubscribeEvents();
        }

        private void CancelButtonClickHandler()
        {
            OnCancelButtonClicked();
        }

        #endregion

        #region event handlers

        public void SubscribeEvents()
        {
            customSearchBar.BarFocused += OnSearchBarFocused;
            SearchHistoryListView.ItemSelected += OnSearchHistoryItemSelected;
            Results.List.ItemAppearing += OnResultItemAppearing;
            Results.List.ItemTapped += Results_ItemTapped;
            SizeChanged += OnPageSizeChanged;
        }

        public void UnSubscribeEvents()
        {
            customSearchBar.BarFocused -= OnSearchBarFocused;
            SearchHistoryListView.ItemSelected -= OnSearchHistoryItemSelected;
            Results.List.ItemAppearing -= OnResultItemAppearing;
            Results.List.ItemTapped -= Results_ItemTapped;
            SizeChanged -= OnPageSizeChanged;
        }

        private async void OnSearchBarFocused(object sender, FocusEventArgs e)
        {
            await SlideOutHeader();
        }

        private async void OnCancelButtonClicked()
        {
            await SlideInHeader();
            if (SearchHistoryListView.SelectedItem != null)
            {
                SearchHistoryListView.SelectedItem = null;
            }
            // Cancelling also clears the search term, whereas an empty-result error keeps it.
            ViewModel.ClearSearchResults(clearSearchTerm: true);
        }

        /// <summary>
        /// The term is set before the slide-out, and the slide-out is awaited before searching.
        /// This makes the results container visible, and the history list hidden, before results
        /// arrive.
        /// </summary>
        private async void OnSearchHistoryItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            if (e.SelectedItem != null)
            {
                ViewModel.SearchTerm = (string)e.SelectedItem;
                await SlideOutHeader();
                await Search();
            }
        }

        private async void OnResultItemAppearing(object sender, ItemVisibilityEventArgs e)
        {
            // Infinite scrolling: the next page is loaded only when the item coming into view is
            // the last loaded result and the view model reports more to load.
            if (ViewModel.IsLastLocalResult((AdministratorBrowseResultViewModel)e.Item) && ViewModel.CanLoadMore)
            {
                CancellationToken cancellationToken = AcquireCancellationTokenForRequest();
                try
                {
                    await ViewModel.LoadMoreAsync(cancellationToken);
                }
                catch (Exception exception)
                {
                    ProcessException(exception);
                }
                finally
                {
                    DismissCancellationTokenForRequest(cancellationToken);
                }
            }
        }

        /// <summary>
        /// Orientation changed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void OnPageSizeChanged(object sender, EventArgs e)
        {
            // SizeChanged fires for any layout change, so the work runs only when landscape state
            // flips. The slide-out is repeated with ignoreState so the negative top padding is
            // recomputed from the header's height after rotation.
            if (mIsLandscape != this.IsLandscape())
            {
                mIsLandscape = this.IsLandscape();
                if (mHeaderSlidedOut)
                {
                    await SlideOutHeader(true);
                }
            }
        }

        private async void Results_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            if (e.SelectedItem != null)
            {
                CancellationToken cancellationToken = AcquireCancellationTokenForRequest();
                try
                {
                    Task navTask = ViewModel.ShowAdminDetailAsync((AdministratorBrowseResultViewModel)e.SelectedItem, cancellationToken);
                   
                    // Deselect item
                    Results.List.SelectedItem = null;
                    
                    await navTask;
                }
                catch (Exception)
                {
                }
                finally
                {
                    DismissCancellationTokenForRequest(cancellationToken);
                }
            }
        }

        /// <summary>
        /// Navigation starts before the selection is cleared, so the row highlight is removed while
        /// navigation runs. Exceptions from the navigation are discarded.
        /// </summary>
        private async void Results_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            if (e.Item != null)
            {
                CancellationToken cancellationToken = AcquireCancellationTokenForRequest();
                try
                {
                    Task navTask = ViewModel
                                        .ShowAdminDetailAsync((AdministratorBrowseResultViewModel)e.Item, cancellationToken);

                    // Deselect item
                    Results.List.SelectedItem = null;

                    await navTask;
                }
                catch (Exception)
                {
                }
                finally
                {
                    DismissCancellationTokenForRequest(cancellationToken);
                }
            }
        }

        #endregion

        /// <summary>
        /// ignoreState re-applies the slid-out layout even when the header is already out, as after
        /// a rotation.
        /// </summary>
        private async Task SlideOutHeader(bool ignoreState = false)
        {
            await mSlideAnimSemaphore.WaitAsync();
            try
            {
                if (!mHeaderSlidedOut || ignoreState)
                {
                    // Visibility is switched before the fades, so the views fading in are already
                    // rendered during the animation.
                    Results.IsVisible = true;
                    customSearchBar.CancelButtonIsVisible = true;
                    SearchResultsContainer.IsVisible = true;
                    SearchHistoryContainer.IsVisible = false;
                    customSearchBar.CancelButtonIsVisible = true;
                    Header.Padding = new Thickness(0);
                    FiltersContainer.Padding = new Thickness(
                        40,
                        20,
                        40,
                        20);

                    // All five animations run at once, and the method waits for the longest one.
                    // mHeaderSlidedOut therefore changes only after the visual change has
                    // finished.
                    await Task.WhenAll
                    (
                        SlideOutMainLayout(),
                        Header.FadeTo(0, App.AnimationSpeed, Easing.SinOut),
                        Results.FadeTo(1, App.AnimationSpeed, Easing.SinOut),
                        SearchHistoryContainer.FadeTo(0, App.AnimationSpeed, Easing.SinOut),
                        SearchResultsContainer.FadeTo(1, App.AnimationSpeed, Easing.SinOut)
                    );

                    SearchResultsContainer.IsVisible = true;

                    // Detached so that focusing the bar again in results mode does not restart the
                    // slide-out.
                    customSearchBar.BarFocused -= OnSearchBarFocused;
                    mHeaderSlidedOut = true;
                }
            }
            finally
            {
                mSlideAnimSemaphore.Release();
            }
        }

        public async Task SlideInHeader(bool ignoreState = false)
        {
            await mSlideAnimSemaphore.WaitAsync();
            try
            {
                // Mirror of SlideOutHeader. It is skipped unless the header is out or ignoreState
                // forces it.
                if (mHeaderSlidedOut || ignoreState)
                {
                    Header.Padding = new Thickness(0, 20);
                    FiltersContainer.Padding = new Thickness(
                        15,
                        5);

                    customSearchBar.CancelButtonIsVisible = false;
                    Results.IsVisible = false;
                    SearchResultsContainer.IsVisible = false;
                    SearchHistoryContainer.IsVisible = true;

                    await Task.WhenAll
                    (
                        SlideInMainLayout(),
                        Header.FadeTo(1, App.AnimationSpeed, Easing.SinOut),
                        Results.FadeTo(0, App.AnimationSpeed, Easing.SinOut),
                        SearchHistoryContainer.FadeTo(1, App.AnimationSpeed, Easing.SinOut),
                        SearchResultsContainer.FadeTo(0, App.AnimationSpeed, Easing.SinOut)
                    );

                    // The handler is reattached only after this programmatic focus, so a focus
                    // event raised synchronously here does not slide the header straight back out.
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

        private async Task SlideOutMainLayout()
        {
            // Slide main layout up to hide header
            ManualResetEventSlim finishedEvent = new ManualResetEventSlim(false);

            // The animation is started on the main thread, and its finished callback signals the
            // event. The wait runs on a thread-pool thread so the awaiting caller is not blocked.
            // The returned task completes when the animation ends, whether it finished or was
            // cancelled.
            Device.BeginInvokeOnMainThread(() =>
                this.MainLayout.Animate("slideOut", value =>
                {
                    // The animated value is ignored, so padding jumps to the final offset on the
                    // first tick. For example, a header 60 units tall gives a top padding of -70,
                    // which pulls the layout up past the header plus 10 more.
                    this.MainLayout.Padding = new Thickness(0, -(this.Header.Height * 1 + 10), 0, 0);
                }, 0, 1, App.AnimationRate, App.AnimationSpeed, Easing.SinOut, (value, canceled) =>
                {
                    finishedEvent.Set();
                }));
            await Task.Run(() => { finishedEvent.Wait(); });
        }

        private async Task SlideInMainLayout()
        {
            ManualResetEventSlim finishedEvent = new ManualResetEventSlim(false);

            Device.BeginInvokeOnMainThread(() =>
                this.MainLayout.Animate("slideIn", value =>
                {
                    // Multiplying by 0 makes the top padding 0, which restores the header to its
                    // place.
                    this.MainLayout.Padding = new Thickness(0, -this.Header.Height * 0, 0, 0);
                }, 1, 0, App.AnimationRate, App.AnimationSpeed, Easing.SinOut, (value, canceled) =>
                {
                    finishedEvent.Set();
                }));
            await Task.Run(() => { finishedEvent.Wait(); });
        }

        /// <summary>
        /// Scrolling happens only when there are results; otherwise FirstOrDefault would hand null
        /// to ScrollTo.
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
            catch (Exception exception)
            {
                ProcessException(exception);
            }
            finally
            {
                DismissCancellationTokenForRequest(cancellationToken);
            }
        }

        private void ScrollToFirstResult()
        {
            Results?.List.ScrollTo(ViewModel.SearchResults.FirstOrDefault(), ScrollToPosition.Start, animated: false);
        }

        private bool HasSearchResults()
            => ViewModel.SearchResults.Count > 0;

        /// <summary>
        /// In results mode, back acts like cancel. A guest user goes to the welcome screen.
        /// Otherwise the default behaviour runs. Returning true marks the press as handled.
        /// OnCancelButtonClicked is async void and is not awaited, so the history selection here is
        /// cleared before its slide-in completes.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            if (SearchResultsContainer.IsVisible)
            {
                OnCancelButtonClicked();
                SearchHistoryListView.SelectedItem = null;
            }
            else if (UserInfo.Type == UserInfo.UserType.GUEST)
            {
                App.Current.GoToWelcome();
            }
            else
            {
                return base.OnBackButtonPressed();
            }

            return true;
        }

        #region private methods

        /// <summary>
        /// The first two branches pass fixed keys as title and message. The fallback passes the
        /// exception's own message text.
        /// </summary>
        private void ProcessException(Exception exception)
        {
            // An empty list is reported as a no-results dialog and the stale results are cleared,
            // but the search term is kept.
            if (exception is ListEmptyException)
            {
                this.DisplayOkDialog("BrowsePage_NoResultsTitle",
                                     "AdministratorBrowsePage_NoResultsMessage",
                                     "Global_Ok_Caps");

                ViewModel.ClearSearchResults(clearSearchTerm: false);
            }
            else if (exception is HttpInternalServerErrorException)
            {
                this.DisplayOkDialog("Global_Error",
                                     "InternalServerError",
                                     "Global_Ok_Caps");
            }
            else
            {
                this.DisplayOkDialog("Global_Error",
                                     exception.Message,
                                     "Global_Ok_Caps");
            }
        }

        #endregion

        #region private event handlers

        /// <summary>
        /// Shared by a swipe action and a menu item. In both cases the parameter carries the
        /// history term string that is passed to the view model.
        /// </summary>
        public void OnDeleteSearchHistoryEntry(object sender, EventArgs e)
        {
            if (e is Controls.SwipeContentView.ActionEventArgs)
            {
                ViewModel.DeleteSearchHistoryEntry((string)((Controls.SwipeContentView.ActionEventArgs)e).Parameter);
            }
            else
            {
                ViewModel.DeleteSearchHistoryEntry((string)((MenuItem)sender).CommandParameter);
            }
        }

        #endregion

        /// <summary>
        /// Resuming repeats the appearing logic, which re-subscribes the handlers and re-reads the
        /// orientation.
        /// </summary>
        public void OnResumeApplication()
        {
            OnAppearing();
        }
    }
}
