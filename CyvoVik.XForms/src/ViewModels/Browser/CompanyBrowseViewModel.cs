/*
 * Runs the company search screen. SearchAsync refreshes provinces through the parent when needed,
 * records the term in history and clears the province and company-type filters when the term has
 * changed. It then sends the term, the selected province code and the company type to
 * CompanyBrowseService. A response that points straight at one company opens its detail through
 * Linker instead of listing results. LoadMoreAsync appends pages for the last submitted term with
 * the current filters, and selecting a row follows the company detail link, guarded by IsBusy and
 * a static semaphore shared by all instances.
 */
namespace CyvoVik.XForms.ViewModels.Browser
{
    using static App;
    using Components;
    using Data.Exceptions;
    using Data.Interfaces.Browser.CompanyBrowse.Model;
    using static Data.Services;
    using Localization;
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
    using Xamarin.Forms;

    public class CompanyBrowseViewModel : Base.BaseViewModel, IPaginationSupport<CompanyBrowserResultViewModel>
    {
        /// <summary>
        /// Declaration order makes BOTH 0, COMPANIES 1 and SELFEMPLOYED 2, and these integers are
        /// what the service receives.
        /// </summary>
        private enum CompanyType { BOTH, COMPANIES, SELFEMPLOYED }
        private static SemaphoreSlim SemaforIn = new SemaphoreSlim(1);

        /// <summary>
        /// Term of the last submitted search; NeedToResetFilters compares against it and
        /// LoadMoreAsync reuses it.
        /// </summary>
        string mLastSearchTerm;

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

        BrowserViewModel mParent;
        public BrowserViewModel Parent
        {
            get { return mParent; }
            set
            {
                SetProperty(ref mParent, value);
            }
        }


        private SearchHistory searchHistoryManager;
        public ObservableCollection<string> SearchHistory { get { return searchHistoryManager.History; } }


        Data.Interfaces.Provinces.Model.Province mSelectedProvince;
        public Data.Interfaces.Provinces.Model.Province SelectedProvince
        {
            get
            {
                return mSelectedProvince;
            }
            set
            {
                SetProperty(ref mSelectedProvince, value);
                // ProvinceLabel is derived from SelectedProvince, so its change is raised here as
                // well.
                RaisePropertyChanged(() => ProvinceLabel);
            }
        }

        /// <summary>
        /// Falls back to the resource label when no province is selected.
        /// </summary>
        public string ProvinceLabel
        {
            get
            {
                if (SelectedProvince == null)
                    return TextResources.provincia_Lbl;
                return SelectedProvince.Literal;
            }
        }

        bool areFiltersVisible;
        public bool AreFiltersVisible
        {
            get { return areFiltersVisible; }
            set
            {
                SetProperty(ref areFiltersVisible, value);
            }
        }

        /// <summary>
        /// Set by the view so that its company-type control can be reset; it is invoked after
        /// SelectedCompanyType is cleared and skipped when null.
        /// </summary>
        public Action ClearCompanyTypeFilter;
        /// <summary>
        /// Clears both filters, whereas ClearSegmentedFilters clears only the company type and
        /// keeps the province.
        /// </summary>
        void ClearFilters()
        {
            SelectedProvince = null;
            SelectedCompanyType = null;
            ClearCompanyTypeFilter?.Invoke();
        }

        public void ClearSegmentedFilters()
        {
            SelectedCompanyType = null;
            ClearCompanyTypeFilter?.Invoke();
        }

        bool IsProvincesFilterInUse()
        {
            return SelectedProvince != null;
        }

        /// <summary>
        /// Filters are reset only when the term changed and some filter is set. A null searchTerm
        /// is compared like any other value.
        /// </summary>
        private bool NeedToResetFilters(String searchTerm)
        {
            return !String.Equals(searchTerm, mLastSearchTerm)
                   && (SelectedProvince != null
                   || SelectedCompanyType != null)
                   ;
        }


        string selectedCompanyType;
        public string SelectedCompanyType
        {
            get { return selectedCompanyType; }
            set
            {
                SetProperty(ref selectedCompanyType, value);
            }
        }

        /// <summary>
        /// Maps the stored string to the enum; null or any text other than the two exact,
        /// case-sensitive values gives BOTH, so "companies" yields 0.
        /// </summary>
        CompanyType GetSelectedCompanyType()
        {
            switch (selectedCompanyType)
            {
                case "COMPANIES":
                    return CompanyType.COMPANIES;
                case "SELFEMPLOYED":
                    return CompanyType.SELFEMPLOYED;
                default:
                    return CompanyType.BOTH;
            }
        }



        public CompanyBrowseViewModel(BrowserViewModel parent) : base(null)
        {
            this.Parent = parent;
            this.searchHistoryManager = new SearchHistory("Location.SearchHistory");
        }

        public async Task SearchAsync(CancellationToken? cancellationToken = null)
        {
            IsBusy = true;
            try
            {
                if(!Parent.IsProvinceVisible)
                {
                    // Try to reload provinces in case the list was not available
                    // when the browser was loaded.
                    await Parent.GetProvinces(silent: true);
                }

                // Empties the current list but keeps the typed term, so no rows from the previous
                // search stay shown while waiting.
                ClearSearchResults(clearSearchTerm: false);
                searchHistoryManager.AddToHistory(SearchTerm);
                // Must run before mLastSearchTerm is updated, because the comparison is against
                // the previous term; for example, "acme" after "bolt" with a province selected
                // clears both filters, so this search is sent without them.
                if (NeedToResetFilters(SearchTerm))
                    ClearFilters();
                mLastSearchTerm = SearchTerm;
                // Offset 0 asks for the first page; a null SelectedProvince sends a null province
                // code.
                var searchResult = await CompanyBrowseService.SearchAsync(SearchTerm, SelectedProvince?.Codigo, (int)GetSelectedCompanyType(), 0, cancellationToken);
                // When the control block says TO_FICHA_EMP, the company identified by Control.CIF
                // is opened directly and the method returns without setting results, ads or filter
                // visibility.
                if (searchResult.Control.Lint == Data.Interfaces.Common.Model.Lint.TO_FICHA_EMP)
                {
                    Linker.FollowLink(searchResult.Control.Lint, new App.LinkCompanyResultViewModel(searchResult.Control.CIF));
                    
                    return;
                }
                SetSearchResults(ConvertWebServiceResultsToViewModel(searchResult), searchResult.Listado.Paginacion);
                ProcessAds(searchResult);
                // Filters become visible only after a listed result, and nothing in this class
                // hides them again.
                AreFiltersVisible = true;
            }
            catch (ListEmptyException)
            {
                // An empty list replaces the results with an empty collection, and the pagination
                // data stays as it was.
                SearchResults = new ObservableCollection<CompanyBrowserResultViewModel>(new CompanyBrowserResultViewModel[0]);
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

        IEnumerable<CompanyBrowserResultViewModel> ConvertWebServiceResultsToViewModel(CompanyBrowseResult results)
        {
            // Highlighting uses SearchTerm as it stands when the lazy sequence is enumerated.
            return results.Listado.Empresas.Select(x => new CompanyBrowserResultViewModel(x,SearchTerm));
        }

        public async Task ShowCompanyDetailAsync(CompanyBrowserResultViewModel selectedItem, CancellationToken? cancellationToken = null)
        {
            if (!IsBusy)
            {
                IsBusy = true;
                bool entered = false;
                try
                {
                    // Wait(0) never blocks, so a tap made while another instance holds the
                    // semaphore is dropped, not queued.
                    if (entered = SemaforIn.Wait(0))
                    {
                        await Linker.FollowLink(Data.Interfaces.Common.Model.Lint.TO_FICHA_EMP, selectedItem);
                    }
                }
                catch
                {
                    throw;
                }
                finally
                {
                    // Released only when Wait(0) succeeded for this caller.
                    if (entered)
                        SemaforIn.Release();
                    IsBusy = false;
                }
            }
        }

        public async Task LoadMoreAsync(CancellationToken? cancellationToken = null)
        {
            IsBusy = true;
            try
            {
                // Needs LastPaginationData from an earlier successful search; its Posteriores is
                // the offset, the same value CanLoadMore checks.
                var searchResult = await CompanyBrowseService.SearchAsync(mLastSearchTerm, SelectedProvince?.Codigo, (int)GetSelectedCompanyType(), LastPaginationData.Posteriores, cancellationToken);
                ProcessAds(searchResult);
                AddSearchResults(ConvertWebServiceResultsToViewModel(searchResult), searchResult.Listado.Paginacion);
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

        /// <summary>
        /// By default this also empties SearchTerm; SearchAsync passes false to keep it.
        /// </summary>
        public void ClearSearchResults(bool clearSearchTerm = true)
        {
            if (clearSearchTerm)
                SearchTerm = "";

            SearchResults?.Clear();
        }

        /// <summary>
        /// Any ad type other than the three listed leaves the banner state unchanged, and an
        /// interstitial hides the banner and asks AdService to show it.
        /// </summary>
        void ProcessAds(CompanyBrowseResult results)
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

        #region Pagination
        /// <summary>
        /// Requires LastPaginationData to be set; it is true while the last page reported
        /// Posteriores above zero.
        /// </summary>
        public bool CanLoadMore { get => LastPaginationData.Posteriores > 0; }
        public Data.Interfaces.Common.Model.PaginationData LastPaginationData { get; private set; }
        public CompanyBrowserResultViewModel LastLocalItem { get; private set; }
        private ObservableCollection<CompanyBrowserResultViewModel> mSearchResults;
        public ObservableCollection<CompanyBrowserResultViewModel> SearchResults
        {
            get => mSearchResults;
            set { SetProperty(ref mSearchResults, value); }
        }

        /// <summary>
        /// Reference comparison that lets the list spot its last loaded row.
        /// </summary>
        public bool IsLastLocalResult(CompanyBrowserResultViewModel item)
        {
            return item == LastLocalItem;
        }

        public void SetSearchResults(IEnumerable<CompanyBrowserResultViewModel> results, Data.Interfaces.Common.Model.PaginationData paginationData)
        {
            // Null inputs mean no results and no new pagination data.
            results = results ?? new CompanyBrowserResultViewModel[0];
            LastPaginationData = paginationData ?? LastPaginationData;
            // The old collection is emptied before it is replaced, so anything still holding it
            // sees no rows.
            this.SearchResults?.Clear();   
            this.SearchResults = results.ToObservableCollection();
            this.LastLocalItem = this.SearchResults.LastOrDefault();
        }

        public void AddSearchResults(IEnumerable<CompanyBrowserResultViewModel> results, Data.Interfaces.Common.Model.PaginationData paginationData)
        {
            results = results ?? new CompanyBrowserResultViewModel[0];
            LastPaginationData = paginationData ?? LastPaginationData;
            // Requires SearchResults to exist; Last() throws if the collection is still empty
            // after appending.
            this.SearchResults.AddRange(results);
            this.LastLocalItem = this.SearchResults.Last();
        }

        #endregion Pagination

        public void DeleteSearchHistoryEntry(string searchEntry)
        {
            searchHistoryManager.DeleteSearch(searchEntry);
        }
    }
}
