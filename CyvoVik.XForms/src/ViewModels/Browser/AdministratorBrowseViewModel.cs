/*
 * Runs the administrator search screen. SearchAsync records the term in history, fetches the first
 * page from AdministratorBrowseService and replaces SearchResults. LoadMoreAsync then appends
 * further pages for that same stored term, using the offset kept in LastPaginationData. Every
 * response also sets the banner or triggers an interstitial through ProcessAds. Selecting a result
 * builds an admin page and pushes it, guarded by IsBusy and a static semaphore. SetSearchResults
 * must run before AddSearchResults, because appending needs an existing collection.
 */
namespace CyvoVik.XForms.ViewModels.Browser
{
    using static App;
    using Components;
    using Data.Exceptions;
    using Data.Interfaces.Browser.AdministratorBrowse.Model;
    using static Data.Services;
    using Localization;
    using Pages.Admin;
    using Pages.Base;
    using Statics;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using Utils;
    using Utils.Enum;
    using ViewModels.Admin;
    using Xamarin.Forms;

    public class AdministratorBrowseViewModel : Base.BaseViewModel, IPaginationSupport<AdministratorBrowseResultViewModel>
    {
        /// <summary>
        /// Static, so only one detail navigation runs at a time across all instances; Wait(0) never
        /// blocks, so a tap made while it is held is skipped rather than queued.
        /// </summary>
        private static SemaphoreSlim SemaforIn = new SemaphoreSlim(1);

        /// <summary>
        /// Term of the last submitted search; LoadMoreAsync and the result highlighting use it, so
        /// later pages follow that search even if SearchTerm has been edited since.
        /// </summary>
        string mEffectiveSearchTerm;

        String lastSearchTerm;

        string mSearchTerm;
        public string SearchTerm
        {
            get { return mSearchTerm; }
            set
            {
                SetProperty(ref mSearchTerm, value);
            }
        }

        bool mIsBannerVisible;
        public bool IsBannerVisible
        {
            get { return mIsBannerVisible; }
            set
            {
                SetProperty(ref mIsBannerVisible, value);
            }
        }

        private SearchHistory searchHistoryManager;

        public ObservableCollection<string> SearchHistory { get { return searchHistoryManager.History; } }


		public BrowserViewModel Parent { get; set; }

        public AdministratorBrowseViewModel(BrowserViewModel parent)
            : base(null)
        {
            this.Parent = parent;
            this.searchHistoryManager = new SearchHistory("Administrator.SearchHistory");
        }

        public async Task SearchAsync(CancellationToken? cancellationToken = null)
        {
            IsBusy = true;
            try
            {
                searchHistoryManager.AddToHistory(SearchTerm);
                mEffectiveSearchTerm = SearchTerm;
                lastSearchTerm = mEffectiveSearchTerm;
                // Offset 0 asks for the first page; the response's Paginacion becomes
                // LastPaginationData for the next LoadMoreAsync.
                var searchResult = await AdministratorBrowseService.SearchAsync(mEffectiveSearchTerm, 0, cancellationToken);
                ProcessAds(searchResult);
                SetSearchResults(ConvertWebServiceResultsToViewModel(searchResult), searchResult.Listado.Paginacion);
            }
            catch (ListEmptyException)
            {
                // An empty result list arrives as ListEmptyException and becomes an empty
                // collection, while LastPaginationData keeps its previous value.
                SearchResults = new ObservableCollection<AdministratorBrowseResultViewModel>(new AdministratorBrowseResultViewModel[0]);
            }
            catch
            {
                throw;
            }
            finally
            {
                IsBusy = false;
            }
        }

        public async Task LoadMoreAsync(CancellationToken? cancellationToken = null)
        {
            IsBusy = true;
            try
            {
                // The offset is LastPaginationData.Posteriores, the same value CanLoadMore tests
                // for being above zero, so a successful SearchAsync must have set
                // LastPaginationData first.
                var searchResult = await AdministratorBrowseService.SearchAsync(mEffectiveSearchTerm, LastPaginationData.Posteriores, cancellationToken);
                ProcessAds(searchResult);
                AddSearchResults(ConvertWebServiceResultsToViewModel(searchResult), searchResult.Listado.Paginacion);
            }
            finally
            {
                IsBusy = false;
            }
        }

        IEnumerable<AdministratorBrowseResultViewModel> ConvertWebServiceResultsToViewModel(AdministratorBrowseResult results)
        {
            // Select is lazy, so the row view models are only created when SetSearchResults or
            // AddSearchResults enumerates the sequence.
            return results.Listado.Dirigentes.Select(x => new AdministratorBrowseResultViewModel(x, mEffectiveSearchTerm));
        }

        /// <summary>
        /// By default this also empties SearchTerm; passing false keeps the typed text and only
        /// empties the current list, which is still null before any search.
        /// </summary>
        public void ClearSearchResults(bool clearSearchTerm = true)
        {
            if (clearSearchTerm)
                SearchTerm = "";

            SearchResults?.Clear();
        }

        /// <summary>
        /// Ignored while IsBusy is set. A ListEmptyException raised while building the page is
        /// shown as a toast instead of being rethrown; any other exception propagates after the
        /// finally block resets the state.
        /// </summary>
        public async Task ShowAdminDetailAsync(AdministratorBrowseResultViewModel selectedItem, CancellationToken? cancellationToken = null)
        {
            if (!IsBusy)
            {
                IsBusy = true;
                bool semaphoreAcquired = false;
                try
                {
                    // semaphoreAcquired records whether Wait(0) succeeded here, so a skipped tap
                    // never releases a slot held by another caller.
                    if (SemaforIn.Wait(0))
                    {
                        semaphoreAcquired = true;
                        var page = await AdminPageBuilder.Build(AdminService, selectedItem, cancellationToken);
                        await App.Current.Navigation.PushAsync(page);
                    }
                }
                catch (ListEmptyException e)
                {
                    Toast.ShowPopUp(e.Message, true);
                }
                catch
                {
                    throw;
                }
                finally
                {
                    if (semaphoreAcquired) SemaforIn.Release();
                    IsBusy = false;
                }
            }
        }

        /// <summary>
        /// The ad type comes with each response; any value other than the three handled here leaves
        /// IsBannerVisible unchanged, and an interstitial hides the banner and asks AdService to
        /// show it.
        /// </summary>
        void ProcessAds(AdministratorBrowseResult results)
        {
            switch (results.Interno.Publi)
            {
                case Data.Interfaces.Advertising.AdType.No_Publi:
                    IsBannerVisible = false;
                    break;
                case Data.Interfaces.Advertising.AdType.Banner:
                    IsBannerVisible = true;
                    break;
                case Data.Interfaces.Advertising.AdType.Inters:
                    IsBannerVisible = false;
                    AdService.ShowIntersticial();
                    break;
            }
        }

        public void DeleteSearchHistoryEntry(string entry)
        {
            searchHistoryManager.DeleteSearch(entry);
        }

        #region Pagination
        /// <summary>
        /// Requires LastPaginationData to be set; it is true while the last page reported
        /// Posteriores above zero.
        /// </summary>
        public bool CanLoadMore { get => LastPaginationData.Posteriores > 0; }
        public Data.Interfaces.Common.Model.PaginationData LastPaginationData { get; private set; }
        public AdministratorBrowseResultViewModel LastLocalItem { get; private set; }
        private ObservableCollection<AdministratorBrowseResultViewModel> mSearchResults;
        public ObservableCollection<AdministratorBrowseResultViewModel> SearchResults
        {
            get => mSearchResults;
            set { SetProperty(ref mSearchResults, value); }
        }

        /// <summary>
        /// Reference comparison with the last loaded item, which lets a list tell when it has
        /// reached the end of what is loaded.
        /// </summary>
        public bool IsLastLocalResult(AdministratorBrowseResultViewModel item)
        {
            return item == LastLocalItem;
        }

        public void SetSearchResults(IEnumerable<AdministratorBrowseResultViewModel> results, Data.Interfaces.Common.Model.PaginationData paginationData)
        {
            // Null results count as empty and null pagination keeps the previous data; the
            // collection is replaced, so LastLocalItem is null when the page is empty.
            results = results ?? new AdministratorBrowseResultViewModel[0];
            LastPaginationData = paginationData ?? LastPaginationData;
            this.SearchResults = results.ToObservableCollection();
            this.LastLocalItem = this.SearchResults.LastOrDefault();
        }

        public void AddSearchResults(IEnumerable<AdministratorBrowseResultViewModel> results, Data.Interfaces.Common.Model.PaginationData paginationData)
        {
            // Appends to the existing collection, so SearchResults must be non-null; Last() throws
            // if the collection is still empty after appending.
            results = results ?? new AdministratorBrowseResultViewModel[0];
            LastPaginationData = paginationData ?? LastPaginationData;
            this.SearchResults.AddRange(results);
            this.LastLocalItem = this.SearchResults.Last();
        }
        #endregion Pagination
    }
}
