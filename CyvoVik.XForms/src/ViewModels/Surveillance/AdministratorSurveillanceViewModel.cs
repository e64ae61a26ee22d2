/*
 * Keeps a locally filtered list of administrator surveillance entries, paged in from
 * SurveillanceService. Load fetches the first page into the full local list, and Search filters
 * that list into the bound SearchResults by a case-insensitive name match. ClearSearch shows
 * everything again, and LoadMoreAsync requests the page after the entries already held and appends
 * the matching ones. The term applied by the last Search is kept apart from the editable
 * SearchTerm, so later pages are filtered the same way as what is shown. mLastItem tracks the
 * final visible entry for IsLastLocalResult.
 */
using System;
using System.Threading;
using System.Linq;
using System.Threading.Tasks;
using System.Runtime.CompilerServices;
using System.Collections.ObjectModel;
using System.Collections.Generic;

using CyvoVik.XForms.Data.Interfaces.Admin;
using CyvoVik.XForms.Data.Interfaces.Browser.AdministratorBrowse.Model;
using CyvoVik.XForms.Data.Interfaces.Surveillance;
using static CyvoVik.XForms.Data.Services;
using CyvoVik.XForms.ViewModels.Base;

using CyvoVik.XForms.Data.Interfaces.Common.Model;

using CyvoVik.XForms.Utils;
using CyvoVik.XForms.Utils.Enum;


namespace CyvoVik.XForms.ViewModels.Surveillance
{
    public class AdministratorSurveillanceViewModel : BaseViewModel
    {
        public string SearchTerm
        {
            get { return mSearchTerm; }
            set { SetProperty(ref mSearchTerm, value); }
        }

        public bool CanLoadMore { get; set; }

        public AdministratorSurveillanceResultViewModel LastLocalItem { get; private set; }

        /// <summary>
        /// Every entry fetched so far, unfiltered; its count is the offset for the next page.
        /// </summary>
        private List<AdministratorSurveillanceResultViewModel> mLoadedResults = new List<AdministratorSurveillanceResultViewModel>();

        private string mSearchTerm;

        private AdministratorSurveillanceResultViewModel mLastItem;

        /// <summary>
        /// Term of the last Search, null until Search runs, in which case every entry matches.
        /// </summary>
        private string mEffectiveSearchTerm;

        /// <summary>
        /// Created once and only cleared and refilled, so bindings keep the same collection
        /// instance.
        /// </summary>
        private ObservableCollection<AdministratorSurveillanceResultViewModel> mSearchResults = new ObservableCollection<AdministratorSurveillanceResultViewModel>();

        public ObservableCollection<AdministratorSurveillanceResultViewModel> SearchResults
        {
            get { return mSearchResults; }
        }

        public AdministratorSurveillanceViewModel() : base(null) { }

        public void DeleteSurveillance(AdministratorSurveillanceResultViewModel SurveillanceAdministrator)
        {
            IsBusy = true;

            try
            {
                // Matches by Name only and removes only the first match. The service is not called
                // here, so the removal is local. ClearSearch then shows all loaded entries,
                // dropping any active filter.
                var toRemove = mLoadedResults.Where(x => x.Name == SurveillanceAdministrator.Name).FirstOrDefault();

                if (toRemove != null)
                {
                    mLoadedResults.Remove(toRemove);
                }

                this.ClearSearch();

            } // end try

            catch (Exception exception)
            {
            } // end catch

            finally
            {
                IsBusy = false;
            }
        } // End DeleteSurveillance method



        public void ClearSearch()
        {
            IsBusy = true;

            try
            {
                SearchResults.Clear();
                SearchResults.AddRange(mLoadedResults);
                // Null when nothing is loaded.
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


        /// <summary>
        /// async void, so callers cannot await it; IsBusy is the only sign of progress.
        /// </summary>
        public async void Load(SurveillanceTypeEnum type)
        {
            IsBusy = true;

            try
            {
                // 0 is represetning the initial position,. i.e. the fisrt position
                var SurveillanceResult = await SurveillanceService.LoadAsync(type, 0);

                CanLoadMore = SurveillanceResult.Lista_Entidades.hayMas > 0;

                mLoadedResults.Clear();
                // Each entity's NIF becomes the entry name, built without a search term.
                mLoadedResults.AddRange(SurveillanceResult.Lista_Entidades.Entidad.Select(
                  x => new AdministratorSurveillanceResultViewModel(new AdministratorListItem { Nombre = x.NIF }, null)));
                mLastItem = mLoadedResults.LastOrDefault();

                // Refills SearchResults from the new list and resets mLastItem, overriding the
                // assignment just above. ClearSearch also sets IsBusy false before this method's
                // finally does.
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


        public void Search()
        {
            IsBusy = true;

            try
            {
                mEffectiveSearchTerm = SearchTerm;

                // Query
                SearchResults.Clear();
                SearchResults.AddRange(mLoadedResults.Where(x => MatchSearchTerm(x, mEffectiveSearchTerm)));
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


        /// <summary>
        /// A null or empty term matches everything. Otherwise both sides are upper-cased and a
        /// substring test is made, so term "gar" matches name "GARCIA".
        /// </summary>
        public bool MatchSearchTerm(AdministratorSurveillanceResultViewModel x, string term)
        {
            if (string.IsNullOrEmpty(term))
                return true;

            var upperTerm = term.ToUpper();

            if (x.Name.ToUpper().Contains(upperTerm))
                return true;

            return false;
        } // End MatchSearchTerm method



        public async Task ShowAdministratorDetailAsync(AdministratorSurveillanceResultViewModel selectedItem)
        {
            IsBusy = true;

            try
            {
                // Use the linker to show the detail.
                await Linker.FollowLink(Lint.TO_FICHA_ADM, selectedItem);
            }
            catch (Exception ex)
            {
            }
            finally
            {
                IsBusy = false;
            }
        }



        /// <summary>
        /// Reference comparison against the last visible entry; false for every item when the list
        /// is empty.
        /// </summary>
        public bool IsLastLocalResult(AdministratorSurveillanceResultViewModel item)
        {
            return item == mLastItem;
        }


        public async Task LoadMoreAsync(SurveillanceTypeEnum type, CancellationToken? cancellationToken = null)
        {
            IsBusy = true;

            try
            {
                SurveillanceResult SurveillanceRes = null;
                IEnumerable<AdministratorSurveillanceResultViewModel> newResults;

                // The offset is the number already loaded, so with 20 entries held the request
                // starts at 20.
                SurveillanceRes =
                    await SurveillanceService.LoadAsync(type, mLoadedResults.Count, cancellationToken);

                CanLoadMore = SurveillanceRes.Lista_Entidades.hayMas > 0;

                newResults =
                    SurveillanceRes.Lista_Entidades.Entidad.Select(
                        x => new AdministratorSurveillanceResultViewModel(new AdministratorListItem { Nombre = x.NIF }, null));
                // newResults is a deferred LINQ query, so this line and the next each build their
                // own entry objects from the page.
                mLoadedResults.AddRange(newResults);
                // New entries are filtered with the last applied term, not the current SearchTerm
                // text.
                SearchResults.AddRange(newResults.Where(x => MatchSearchTerm(x, mEffectiveSearchTerm)));
                mLastItem = mSearchResults.LastOrDefault();
            }
            finally
            {
                // There is no catch, so a failed page load reaches the caller after IsBusy is
                // cleared.
                IsBusy = false;
            }
        } // End LoadMoreAsync
    } // End class AdministratorSurveillanceViewModel
} // End namespace CyvoVik.XForms.ViewModels.Surveillance
