/*
 * Keeps a locally filtered list of the user's company surveillance entries, loaded in pages from
 * SurveillanceService. The constructor starts Load at once, and because Load is async void the
 * object is returned before data arrives. Search rebuilds matching entries with highlighting for
 * the term and swaps in a new SearchResults collection, while ClearSearch swaps in an unfiltered
 * copy. DeleteSurveillance removes an entry on the service and locally, and LoadMoreAsync appends
 * the next page to whatever collection is current. The last applied term and last visible entry
 * are kept between calls for paging and IsLastLocalResult.
 */
using System;
using System.Threading;
using System.Linq;
using System.Threading.Tasks;
using System.Runtime.CompilerServices;
using System.Collections.ObjectModel;
using System.Collections.Generic;

using CyvoVik.XForms.Data.Interfaces.Admin;
using CyvoVik.XForms.Data.Interfaces.Surveillance;
using static CyvoVik.XForms.Data.Services;
using CyvoVik.XForms.ViewModels.Base;

using CyvoVik.XForms.Data.Interfaces.Common.Model;

using CyvoVik.XForms.Utils;
using CyvoVik.XForms.Utils.Enum;

namespace CyvoVik.XForms.ViewModels.Surveillance
{
    /// <summary>
    /// Company surveillance view model.
    /// </summary>
    public class CompanySurveillanceViewModel : BaseViewModel
    {
        /// <summary>
        /// Last entry of the current SearchResults, compared by reference in IsLastLocalResult.
        /// </summary>
        private CompanySurveillanceResultViewModel mLastItem;

        /// <summary>
        /// Term of the last Search; later pages are filtered with it, and null lets everything
        /// through.
        /// </summary>
        private string mEffectiveSearchTerm;
        private string mSearchTerm;

        private List<CompanySurveillanceResultViewModel> mLoadedResults;

        private ObservableCollection<CompanySurveillanceResultViewModel> mSearchResults;

        public bool CanLoadMore { get; set; }

        public string SearchTerm
        {
            get { return mSearchTerm; }
            set { SetProperty(ref mSearchTerm, value); }
        }

        public ObservableCollection<CompanySurveillanceResultViewModel> SearchResults
        {
            get { return mSearchResults; }
            // Search and ClearSearch replace the collection rather than clear it, so this setter's
            // change event is what tells bindings to pick up the new instance.
            set { SetProperty(ref mSearchResults, value); }
        }

        public CompanySurveillanceViewModel() : base()
        {
            mLoadedResults = new List<CompanySurveillanceResultViewModel>();

            mSearchResults = new ObservableCollection<CompanySurveillanceResultViewModel>();

            Load(SurveillanceTypeEnum.Company);
        } // End CompanySurveillanceViewModel constructor

        public async void DeleteSurveillance(CompanySurveillanceResultViewModel SurveillanceCompany)
        {
            IsBusy = true;

            try
            {
                // Matched by CIF. The service delete runs only when a local match exists, and the
                // local entry is removed only after the delete call completes. If the delete
                // throws, the local list and the shown results stay as they were.
                var toRemove = mLoadedResults.Where(x => x.CIF == SurveillanceCompany.CIF).FirstOrDefault();
                if (toRemove != null)
                {
                    await SurveillanceService.DeleteAsync(SurveillanceCompany.CIF, SurveillanceTypeEnum.Company);
                    mLoadedResults.Remove(toRemove);
                }

                // Resets the view to every loaded entry, dropping any filter.
                this.ClearSearch();
            }
            catch (Exception exception)
            {
            }
            finally
            {
                IsBusy = false;
            }
        }

        public void ClearSearch()
        {
            IsBusy = true;

            try
            {
                // A new collection holding the loaded entries in order; the entries themselves are
                // shared with mLoadedResults.
                SearchResults = new ObservableCollection<CompanySurveillanceResultViewModel>(mLoadedResults);
                mLastItem = SearchResults.LastOrDefault();
            }
            catch (Exception exception)
            {
            } // end catch

            finally
            {
                IsBusy = false;
            }
        } // End ClearSearch


        public async void Load(SurveillanceTypeEnum type)
        {
            IsBusy = true;

            try
            {
                // 0 is represetning the initial position,. i.e. the fisrt position
                var SurveillanceResult = await SurveillanceService.LoadAsync(type, 0);

                CanLoadMore = SurveillanceResult.Lista_Entidades.hayMas > 0;

                mLoadedResults.Clear();

                // The single-argument constructor shows the company name with no highlighting.
                mLoadedResults.AddRange(
                    SurveillanceResult.Lista_Entidades.Entidad.Select(
                      x => new CompanySurveillanceResultViewModel(x)));

                mLastItem = mLoadedResults.LastOrDefault();


                ClearSearch();

            } // end try

            catch (Exception exception)
            {
            } // end catch

            finally
            {
                IsBusy = false;
            }
        } // End Load method

        public async void Search()
        {
            IsBusy = true;

            try
            {
                mEffectiveSearchTerm = SearchTerm;

                // Query
                var copy = new List<CompanySurveillanceResultViewModel>();
                var results = mLoadedResults.Where(x => MatchSearchTerm(x, mEffectiveSearchTerm)).ToList();
                foreach (var i in results)
                {
                    // Each match is rebuilt from its surveillance item with the term, so only the
                    // shown copies carry highlighted names; mLoadedResults keeps the plain ones.
                    copy.Add(new CompanySurveillanceResultViewModel(i.SurveillanceItem, mEffectiveSearchTerm));
                }
                SearchResults = new ObservableCollection<CompanySurveillanceResultViewModel>(copy);
                mLastItem = SearchResults.LastOrDefault();

            } // end try

            catch (Exception exception)
            {
            } // end catch

            finally
            {
                IsBusy = false;
            }
        } // End Search method

        public bool MatchSearchTerm(CompanySurveillanceResultViewModel x, string term)
        {
            if (string.IsNullOrEmpty(term))
                return true;

            var upperTerm = term.ToUpper();

            // A term matches on either company name or CIF, case-insensitive; "b12" matches CIF
            // "B12345678".
            if (x.Name.ToUpper().Contains(upperTerm) || x.CIF.ToUpper().Contains(upperTerm))
                return true;

            return false;
        } // End MatchSearchTerm method

        public async Task ShowCompanyDetailAsync(CompanySurveillanceResultViewModel selectedItem, CancellationToken? cancellationToken = null)
        {
            IsBusy = true;

            try
            {
                await Linker.FollowLink(Lint.TO_FICHA_EMP, selectedItem);
            }
            catch (Exception ex)
            {
            }
            finally
            {
                IsBusy = false;
            }
        }

        public bool IsLastLocalResult(CompanySurveillanceResultViewModel item)
        {
            return item == mLastItem;
        }


        public async Task LoadMoreAsync(SurveillanceTypeEnum type, CancellationToken? cancellationToken = null)
        {
            IsBusy = true;

            try
            {
                    
                // The offset equals the count already loaded, so the next page starts right after
                // the held entries.
                var SurveillanceRes = await SurveillanceService.LoadAsync(type, mLoadedResults.Count,
                        cancellationToken);

                        CanLoadMore = SurveillanceRes.Lista_Entidades.hayMas > 0;

                        var newResults =
                            SurveillanceRes.Lista_Entidades.Entidad.Select(
                                x => new CompanySurveillanceResultViewModel(x));

                        mLoadedResults.AddRange(newResults);
                        // Adds to the current SearchResults instance, filtered by the last applied
                        // term. These entries are unhighlighted even when a term is active.
                        SearchResults.AddRange(newResults.Where(x => MatchSearchTerm(x, mEffectiveSearchTerm)));
                        mLastItem = mSearchResults.LastOrDefault();
            }
            finally
            {
                // There is no catch, so a failed page load reaches the caller once IsBusy is
                // cleared.
                IsBusy = false;
            }
        } // End LoadMoreAsync method
    } // End class CompanySurveillanceViewModel
} // End namespace CyvoVik.XForms.ViewModels.Surveillance
