/*
 * Holds the user's bookmarked companies and a filtered view of them for a searchable, paged list.
 * Load fetches the first page into mLoadedResults, the unfiltered local cache, and ClearSearch
 * copies that cache into SearchResults. Search rebuilds SearchResults from the cached rows whose
 * name or tax id contain the term. LoadMoreAsync fetches the next page, appends it to the cache
 * and appends its matching rows to the shown list. Each of these updates mLastItem, so the view
 * can ask IsLastLocalResult whether a row is the last one shown.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Collections.ObjectModel;
using CyvoVik.XForms.ViewModels.Base;
using CyvoVik.XForms.Utils;
using CyvoVik.XForms.Utils.Enum;
using static CyvoVik.XForms.Data.Services;
using CyvoVik.XForms.Data.Interfaces.Bookmark;
using CyvoVik.XForms.Data.Interfaces.Common.Model;
using System.Linq;
using System.Threading.Tasks;
using CyvoVik.XForms.Data.Interfaces.GenericValueStructure;
using static CyvoVik.XForms.App;

namespace CyvoVik.XForms.ViewModels.Bookmark
{
    public class BookmarkViewModel : BaseViewModel
    {
        /// <summary>
        /// Last row of the list currently shown; IsLastLocalResult compares rows to it by
        /// reference, not by tax id.
        /// </summary>
        private BookmarkResultViewModel mLastItem;

        /// <summary>
        /// Term captured when Search last ran, reused by LoadMoreAsync so later pages are filtered
        /// the same way even if SearchTerm has been edited since.
        /// </summary>
        private string mEffectiveSearchTerm;

        private string mSearchTerm;
        public string SearchTerm
        {
            get
            {
                return mSearchTerm;
            }
            set
            {
                SetProperty(ref mSearchTerm, value);
            }
        }

        /// <summary>
        /// List of bookmarks that are displayed as a result or matching results
        /// </summary>
        private ObservableCollection<BookmarkResultViewModel> mSearchResults;

        /// <summary>
        /// Every bookmark fetched so far, unfiltered; Search and ClearSearch rebuild SearchResults
        /// from it, and its count is passed to the service when fetching the next page.
        /// </summary>
        private List<BookmarkResultViewModel> mLoadedResults;

        public ObservableCollection<BookmarkResultViewModel> SearchResults
        {
            get
            {
                return mSearchResults;
            }
            set
            {
                SetProperty(ref mSearchResults, value);
            }
        }

        /// <summary>
        /// Load is async void, so the constructor returns before the first page has arrived.
        /// </summary>
        public BookmarkViewModel() : base(null)
        {
            mLoadedResults = new List<BookmarkResultViewModel>();
            mSearchResults = new ObservableCollection<BookmarkResultViewModel>();

            Load();
        }

        /// <summary>
        /// Deletes the bookmark selected.
        /// </summary>
        /// <param name="BookmarkCompany">Bookmark company.</param>
        public async void DeleteCompanyBookmark(BookmarkResultViewModel BookmarkCompany)
        {
            this.IsBusy = true;
            try
            {
                // Matching is by tax id, so the service delete runs only for a bookmark present in
                // the cache; an unknown one just resets the list.
                var toRemove = mLoadedResults.Where(x => x.CIF == BookmarkCompany.CIF).FirstOrDefault();

                if (toRemove != null)
                {
                    await BookmarkService.DeleteCompanyBookmark(BookmarkCompany.CIF);

                    mLoadedResults.Remove(toRemove);
                }

                // Rebuilds the shown list from the whole cache, which drops the deleted row and
                // also discards any filter being shown.
                this.ClearSearch();
            }
            catch (Exception)
            {
            }
            finally
            {
                this.IsBusy = false;
            }
        }

        public void ClearSearch()
        {
            IsBusy = true;
            try
            {
                // Assigning a new collection instance, rather than editing the old one, hands
                // SetProperty a different value to store.
                SearchResults = new ObservableCollection<BookmarkResultViewModel>(mLoadedResults);
                mLastItem = SearchResults.LastOrDefault();
            }
            catch (Exception)
            {
            }
            finally
            {
                IsBusy = false;
            }
        }
        public async void Load()
        {
            IsBusy = true;

            try
            {
                BookmarkResult loadResult = await BookmarkService.LoadAsync();

                // A hayMas above zero means the service reports further pages to fetch.
                CanLoadMore = loadResult.Lista_Entidades.hayMas > 0;

                // Clearing first lets Load run again as a refresh without duplicating rows.
                mLoadedResults.Clear();
                mLoadedResults.AddRange(loadResult.Lista_Entidades.Entidad.Select(x => new BookmarkResultViewModel(x)));

                mLastItem = mLoadedResults.LastOrDefault();

                ClearSearch();
            }
            catch (Exception)
            {
            }
            finally
            {
                IsBusy = false;
            }
        }

        public void Search()
        {
            IsBusy = true;
            try
            {
                // Stored so LoadMoreAsync filters later pages by this same term.
                mEffectiveSearchTerm = SearchTerm;

                var matchingResultsList = new List<BookmarkResultViewModel>();

                // Matching rows are rebuilt with the two-argument constructor so their names carry
                // the term's highlighting.
                foreach (BookmarkResultViewModel bookmark in mLoadedResults.Where(x => MatchSearchTerm(x, mEffectiveSearchTerm)).ToList())
                    matchingResultsList.Add(new BookmarkResultViewModel(bookmark.BookmarkItem, mEffectiveSearchTerm));

                SearchResults = new ObservableCollection<BookmarkResultViewModel>(matchingResultsList);

                mLastItem = mSearchResults.LastOrDefault();
            }
            catch (Exception)
            {
            }
            finally
            {
                IsBusy = false;
            }
        }

        public bool MatchSearchTerm(BookmarkResultViewModel x, string term)
        {
            // A null or empty term matches every row, so an empty search shows the full cache.
            if (String.IsNullOrEmpty(term))
                return true;

            var upperTerm = term.ToUpper();

            // Case-insensitive substring test on name or tax id, done by upper-casing both sides;
            // for example, the term "b12" matches a CIF of "B12345678".
            if (x.Name.ToUpper().Contains(upperTerm) || x.CIF.ToUpper().Contains(upperTerm))
                return true;

            return false;
        }

        public async Task ShowCompanyDetailAsync(BookmarkResultViewModel selectedItem, CancellationToken? cancellationToken = null)
        {
            try
            {
                // Opens the company detail page, identified only by the row's tax id.
                await Linker.FollowLink(Lint.TO_FICHA_EMP, new LinkCompanyResultViewModel(selectedItem.CIF));
            }
            catch (Exception)
            {
            }
        }

        #region Paging

        /// <summary>
        /// Set from the latest page fetched, by either Load or LoadMoreAsync.
        /// </summary>
        public bool CanLoadMore { get; private set; }

        public bool IsLastLocalResult(BookmarkResultViewModel item) => item == mLastItem;

        public async Task LoadMoreAsync(CancellationToken? cancellationToken = null)
        {
            IsBusy = true;

            try
            {
                // Passes the number of rows already cached, so the request continues after what is
                // loaded.
                BookmarkResult loadResult = await BookmarkService.LoadAsync(mLoadedResults.Count, cancellationToken);

                CanLoadMore = loadResult.Lista_Entidades.hayMas > 0;

                var newCompaniesSlice = loadResult.Lista_Entidades.Entidad.Select(x => new BookmarkResultViewModel(x));

                mLoadedResults.AddRange(newCompaniesSlice);

                // Only rows matching the last searched term join the shown list, so an active
                // filter stays applied; these rows are built without highlighting.
                SearchResults.AddRange(newCompaniesSlice.Where(x => MatchSearchTerm(x, mEffectiveSearchTerm)));

                mLastItem = mSearchResults.LastOrDefault();
            }
            catch (Exception)
            {
                // Errors are passed on to the caller, after the finally block has reset IsBusy.
                throw;
            }
            finally
            {
                IsBusy = false;
            }
        }
        #endregion
    }
}
