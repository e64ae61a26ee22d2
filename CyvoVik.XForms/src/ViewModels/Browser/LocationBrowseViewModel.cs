/*
 * Runs the location search screen: a typed place name is turned into map coordinates, or the
 * device position is fetched and the map page is opened. SearchAsync and SearchAtMyLocationAsync
 * both disable the two search buttons and set IsBusy before they start, then undo both in finally,
 * so neither search can be started twice at once. The search history store is created here and
 * handed to the map page's view model, which adds to the same history. Location, SearchTerm and
 * SearchResults are read by LocationTabbedViewModel when it is built, so they must be set before
 * the map page is pushed.
 */
using CyvoVik.XForms.Components;
using CyvoVik.XForms.ViewModels.Base;
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Xamarin.Forms;
using static CyvoVik.XForms.Data.Services;
using CyvoVik.XForms.Pages.Browser;
using CyvoVik.XForms.Data.Exceptions;
using static CyvoVik.XForms.Controls.ExtendedMap;
using CyvoVik.XForms.Data.Interfaces.Platform;
using CyvoVik.XForms.Localization;
using CyvoVik.XForms.Data.Interfaces.Browser.LocationBrowse.Model;
using CyvoVik.XForms.Controls;
using CyvoVik.XForms.Utils.Enum;
using CyvoVik.XForms.Pages;
using CyvoVik.XForms.ViewModels.Payment;
using CyvoVik.XForms.ViewModels.Company;
using CyvoVik.XForms.Data.Interfaces.Company;

namespace CyvoVik.XForms.ViewModels.Browser
{
    public class LocationBrowseViewModel : BaseViewModel
    {
        #region attributes

        /// <summary>
        /// Created on the first "my location" search and reused afterwards; only its BindingContext
        /// is replaced on later searches.
        /// </summary>
        private LocationTabbedPage mapPage;
        
        private string mSearchTerm;
        /// <summary>
        /// Both buttons start enabled, and each search re-enables them in its finally block.
        /// </summary>
        private bool mIsSearchAtMyLocationButtonEnabled = true;
        private bool mIsSearchButtonEnabled = true;

        #endregion

        #region variables

        public string SearchTerm
        {
            get { return this.mSearchTerm; }
            set { SetProperty(ref this.mSearchTerm, value, nameof(this.SearchTerm)); }
        }

        public bool IsSearchAtMyLocationButtonEnabled {
            get { return this.mIsSearchAtMyLocationButtonEnabled; }
            set { SetProperty(ref this.mIsSearchAtMyLocationButtonEnabled, value, nameof(this.IsSearchAtMyLocationButtonEnabled)); }
        }

        public bool IsSearchButtonEnabled
        {
            get { return this.mIsSearchButtonEnabled; }
            set { SetProperty(ref this.mIsSearchButtonEnabled, value, nameof(this.IsSearchButtonEnabled)); }
        }

        #endregion

        #region Associated

        /// <summary>
        /// The same instance is passed to LocationTabbedViewModel through HistoryManager, so
        /// entries added on the map page appear in this history too.
        /// </summary>
        private SearchHistory mSearchHistoryManager;
        public SearchHistory HistoryManager { get { return mSearchHistoryManager; } }

        private ObservableCollection<CompanyListItem> mSearchResults;
        public ObservableCollection<CompanyListItem> SearchResults
        {
            get { return mSearchResults; }
            set { SetProperty(ref mSearchResults, value, nameof(SearchResults)); }
        }
        /// <summary>
        /// Exposes the manager's own History collection rather than a copy, so views bound here see
        /// its additions and deletions.
        /// </summary>
        public ObservableCollection<string> SearchHistory
        {
            get { return mSearchHistoryManager.History; }
        }


        /// <summary>
        /// Set by SearchAtMyLocationAsync and copied by the LocationTabbedViewModel constructor;
        /// SearchAsync returns its result instead of storing it here.
        /// </summary>
        public Data.Interfaces.Platform.Location Location { get; set; }

        #endregion

        #region constructor

        /// <summary>
        /// The history key "Company.SearchHistory" is also used by the other
        /// LocationTabbedViewModel constructors, so every screen using it works on the same saved
        /// history.
        /// </summary>
        public LocationBrowseViewModel() : base(null)
        {
            mSearchHistoryManager = new SearchHistory(@"Company.SearchHistory");
        }

        #endregion

        #region methods

        /// <summary>
        /// Returns the geocoded location for SearchTerm, or null on a server error or any other
        /// failure. When the place is not found it shows a toast and returns the map's default
        /// position instead, so the caller can still centre the map.
        /// </summary>
        public async Task<Data.Interfaces.Platform.Location> SearchAsync()
        {
            DeactivateButtons();
            IsBusy = true;

            try
            {
                // The term goes into history before the lookup, so it is recorded even when the
                // lookup then fails.
                mSearchHistoryManager.AddToHistory(SearchTerm);
                
                return await LocationService.GetFromLocationNameAsync(SearchTerm);
            }
            catch (HttpInternalServerErrorException ex)
            {
                return null;
            }
            catch (LocationNotFoundException ex)
            {
                Toast.ShowPopUp(TextResources.MapLocationNotFound, false);
                
                // Built from ExtendedMap.MapDefaultPosition; Zoom is left at its default value.
                Data.Interfaces.Platform.Location defaultLocation = new CyvoVik.XForms.Data.Interfaces.Platform.Location();
                defaultLocation.Latitude = MapDefaultPosition.Latitude;
                defaultLocation.Longitude = MapDefaultPosition.Longitude;

                return defaultLocation;
            }
            catch(Exception ex)
            {
                return null;
            }
            finally
            {
                IsBusy = false;
                ActivateButtons();
            }
        }

        /// <summary>
        /// Gets the device position, stores it in Location with street zoom and pushes the map
        /// page. A null position or a timeout shows a toast and nothing is pushed. The finally
        /// block still re-enables the buttons on the early returns.
        /// </summary>
        public async Task SearchAtMyLocationAsync()
        {
            DeactivateButtons();
            IsBusy = true;

            try
            {
                Data.Interfaces.Platform.Location aLocationFromService;
                try
                {
                    aLocationFromService = await LocationService.GetMyLocationAsync();
                    if (aLocationFromService == null)
                    {
                        await Toast.ShowPopUp(TextResources.LocationTimedOut);
                        return;
                    }
                    // The map page reads Zoom from Location, so street zoom is set before the
                    // value is stored and before the page is built.
                    aLocationFromService.Zoom = ZoomType.STREET;
                    Location = aLocationFromService;
                    
                    if (mapPage == null)
                    {
                        this.mapPage = new LocationTabbedPage();
                    }
                    // A new view model is built on every call. The constructor copies SearchTerm,
                    // Location and SearchResults at that moment, so Location must already be
                    // assigned.
                    this.mapPage.BindingContext = new LocationTabbedViewModel(this);
                    await App.Current.Navigation.PushAsync(this.mapPage);

                }
                catch (LocationRequestCancelledByUserException ex)
                {
                    // The toast is not awaited, unlike the other branches; control then falls
                    // through to finally.
                    Toast.ShowPopUp(TextResources.LocationErrorUserDisabled);
                }
                catch (LocationRequestTimedOutException ex)
                {
                    await Toast.ShowPopUp(TextResources.LocationTimedOut);
                    return;
                }
                catch (LocationSettingsCantBeShownException ex)
                {
                    await Toast.ShowPopUp(TextResources.LocationSettingsCantBeShow);
                    return;
                }
                catch (Exception ex)
                {
                }

            }
            finally
            {
                IsBusy = false;
                ActivateButtons();
            }
        }

        /// <summary>
        /// Both buttons are set together in a chained assignment, so each raises its own change
        /// notification.
        /// </summary>
        private void DeactivateButtons()
        {
            IsSearchAtMyLocationButtonEnabled = IsSearchButtonEnabled = false;
        }

        private void ActivateButtons()
        {
            IsSearchAtMyLocationButtonEnabled = IsSearchButtonEnabled = true;
        }

        /// <summary>
        /// Adds to the shared history without a lookup, unlike SearchAsync.
        /// </summary>
        public void AddToSearchHistory(string search)
        {
            mSearchHistoryManager.AddToHistory(search);
        }

        public void DeleteSearchHistoryEntry(string entry)
        {
            mSearchHistoryManager.DeleteSearch(entry);
        }

        #endregion
    }
}
