/*
 * Code-behind for a map search screen. It sends map and callout events to callout panels, moves
 * the map to search results or to the device position, and opens company detail or external
 * directions. The filter strings, pins and corners are pass-through properties onto
 * SearchResultsMap, so that state lives in the map control and not in the page. A search runs
 * through the view model and then centres the map on ViewModel.Location, with a radius chosen from
 * its zoom type. Tapping a pin shows either the single callout or the list callout, and the NIF
 * stored at that point is the one used when detail is opened.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Plugin.Geolocator;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.Maps;

using CyvoVik.XForms.Controls;
using CyvoVik.XForms.Localization;
using CyvoVik.XForms.ViewModels.Browser;
using CyvoVik.XForms.Data.Interfaces;
using CyvoVik.XForms.Data.Interfaces.Platform;
using CyvoVik.XForms.Statics;
using CyvoVik.XForms.Pages.Browser;

namespace CyvoVik.XForms.Pages.Browser
{
	public partial class MapPage : MapPageXaml
	{
		/// <summary>
		/// Constructor
		/// </summary>
		public MapPage ()
		{
            // The command is created before InitializeComponent, so SearchCommand is already set
            // while the XAML is built.
            this.SearchCommand = new Command(() => this.Search());

			InitializeComponent ();

            // Each control event is wrapped in a lambda that calls one page method. OnMapSlide is
            // re-raised to the page's own subscribers only when at least one is attached.
            MultipleCallOutView.OnItemSelected += (sender, e) => ShowMultipleCalloutInfo(sender, e);
            SearchResultsMap.OnMapSlide += (s,e) => OnMapSlide?.Invoke(s, e);
            SearchResultsMap.ShowCallout += (s, e) => ShowCallout(s, e);
            SearchResultsMap.ShowMultipleCallout += (s, e) => ShowMultipleCallout(s, e);
            SearchResultsMap.HideCallout += (s, e) => HideCallout(s, e);
            CallOutView.OnDetailTapped += (s,e) => DetailTapped(s, e);
            CallOutView.OnDirectionsTapped += (s, e) => OpenNativeMaps(s, e);
            customSearchBar.SearchCommand  += (s, e) => SearchCommandHandler(s, e);
            this.SizeChanged += OnSizeChanged;
        }

        /// <summary>
        /// Sets the map control's NeedsLayout flag on every page resize.
        /// </summary>
        private void OnSizeChanged(object sender, EventArgs e)
        {
            SearchResultsMap.NeedsLayout = true;
		}
       

        /// <summary>
        /// Starts Search without awaiting it, because Search is async void and keeps running after
        /// this handler returns.
        /// </summary>
        private async void SearchCommandHandler(object sender, EventArgs e)
        {
            Search();
        }


        #region Commands
        public Command SearchCommand { get; private set; }
        #endregion

        #region Properties

        /// <summary>
        /// Model of the callout listing several companies
        /// </summary>
        public CallOutMultipleViewModel CallOutMultipleModel { get; set; }
        /// <summary>
        /// Model of the callout of a single company
        /// </summary>
        public CallOutViewModel CallOutModel { get; set; }
   
        /// <summary>
        /// Sells filters changed
        /// </summary>
        public string Sells_Filters
        {
            get
            {
                // Reads and writes go straight through to the map control, so the page keeps no
                // copy of the filter.
                return this.SearchResultsMap.Sells_Filters;
            }
            set
            {
                this.SearchResultsMap.Sells_Filters = value;
            }
        }

        /// <summary>
        /// Workers filters changed
        /// </summary>
        public string Workers_Filters
        {
            get
            {
                return this.SearchResultsMap.Workers_Filters;
            }
            set
            {
                this.SearchResultsMap.Workers_Filters = value;
            }
        }

        /// <summary>
        /// CNAEs filters changed
        /// </summary>
        public string CNAES_Filters
        {
            get
            {
                return this.SearchResultsMap.CNAES_Filters;
            }
            set
            {
                this.SearchResultsMap.CNAES_Filters = value;
            }
        }

       

        /// <summary>
        /// The pin list held by the map control. The callout handlers look companies up in it by
        /// NIF.
        /// </summary>
        public List<CustomPin> CustomPins
        {
            get
            {
                return this.SearchResultsMap.CustomPins;
            }
            set
            {
                this.SearchResultsMap.CustomPins = value;
            }
        }

        /// <summary>
        /// A read-only view of the map's built-in Pins collection, unlike CustomPins, which can be
        /// replaced.
        /// </summary>
        public IList<Pin> Pins
        {
            get
            {
                return this.SearchResultsMap.Pins;
            }
        }

        public MapCorners Corners
        {
            get
            {
                return this.SearchResultsMap.Corners;
            }
            set
            {
                this.SearchResultsMap.Corners = value;
            }
        }

        #endregion

        #region Flow control

        /// <summary>
        /// On each new binding context the map is centred. It uses ViewModel.Location at its zoom
        /// radius when one is set, and otherwise the default position at the 13 km NONE radius.
        /// </summary>
        protected override void OnBindingContextChanged()
        {
            if (ViewModel != null)
            {
                // The busy flag is cleared on every rebind, including while GoToCurrentLocation
                // is still locating.
                ViewModel.IsBusy = false;

                if (ViewModel.Location != null)
                {
                    GoToLocation();
                }
                else
                {
                    SearchResultsMap.MoveToRegion(MapSpan.FromCenterAndRadius(ExtendedMap.MapDefaultPosition, this.GetZoomDistance(ZoomType.NONE)));
                }
            }

            base.OnBindingContextChanged();
        }
        #endregion
        #region Event Handlers

        /// <summary>
        /// Executes the search procedure and goes to first found location
        /// </summary>
        public async void Search()
        {
            // Only whether SearchAsync returns null matters here. A null result leaves the map in
            // place and raises no Searched event. Otherwise the map moves to ViewModel.Location,
            // not to the returned value.
            if ((await this.ViewModel.SearchAsync()) != null)
            {
                this.GoToLocation();

                // Searched is raised with a null sender rather than the page.
                if (this.Searched != null)
                    this.Searched(null, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Goes to the first search location
        /// </summary>
        public void GoToLocation()
        {
            // ViewModel and its Location must both be set, because both are dereferenced here. For
            // example, a Location with Zoom STREET gives a 300 m radius around its coordinates.
            this.SearchResultsMap.MoveToRegion(MapSpan.FromCenterAndRadius(
                new Position(ViewModel.Location.Latitude, ViewModel.Location.Longitude),
                this.GetZoomDistance(ViewModel.Location.Zoom)));
        }

        /// <summary>
        /// Gets a zoom distance for a zoom type
        /// </summary>
        /// <param name="zoom"></param>
        /// <returns></returns>
        private Distance GetZoomDistance(ZoomType zoom)
        {
            // NONE and any unknown value share the widest radius of 13 km.
            switch (zoom)
            {
                // The radius grows from door (100 m) to street (300 m) to city (1 km).
                case ZoomType.DOOR:
                    return Distance.FromMeters(100);

                case ZoomType.STREET:
                    return Distance.FromMeters(300);

                case ZoomType.CITY:
                    return Distance.FromKilometers(1);

                case ZoomType.NONE:
                    return Distance.FromKilometers(13);

                default:
                    return Distance.FromKilometers(13);
            }
        }

        /// <summary>
        /// Moves map to the current location
        /// </summary>
        public async void GoToCurrentLocation()
        {
            // Any failure while getting a position, including hitting the timeout passed to
            // GetPositionAsync, is swallowed. It only clears the busy flag, and the map stays
            // where it was.
            try
            {
                if (ViewModel != null)
                {
                    // IsBusy is set back to false once the map has moved or locating fails.
                    ViewModel.IsBusy = true;
                }
                //Get current location
                var position = await CrossGeolocator.Current.GetPositionAsync(10000);
                // The device position is shown at a fixed 300 m radius, the same as STREET,
                // whatever zoom the view model holds.
                this.SearchResultsMap.MoveToRegion(MapSpan.FromCenterAndRadius(
                    new Position(position.Latitude, position.Longitude),
                    Distance.FromMeters(300)));
                if (ViewModel != null)
                {
                    ViewModel.IsBusy = false;
                }
            }
            catch (Exception)
            {
                if (ViewModel != null)
                {
                    ViewModel.IsBusy = false;
                }
            }
        }
        /// <summary>
        /// Holds the NIF of the company in the open single callout. DetailTapped passes it to the
        /// detail model, and HideCallout resets it to an empty string.
        /// </summary>
        string NavigationNIF;
        public void ShowCallout(object s, CalloutEventArgs e)
        {
            // The first pin whose NIF matches wins. If no pin matches, nothing is shown and the
            // current callouts stay as they are.
            var pin = SearchResultsMap.CustomPins.Where(x => x.NIF == e.NIF).FirstOrDefault();
			if (pin != null)
			{
				// Id and name come from the event, while province, position, sector, workers and
				// sales come from the matched pin.
				this.CallOutModel = new CallOutViewModel(e.Id, e.NIF, e.Nombre, pin.Provincia, pin.Pin.Position, pin.Sector, pin.Workers, pin.Sales);
				this.CallOutView.BindingContext = this.CallOutModel;
                NavigationNIF = e.NIF;
                // Showing the single callout hides the list callout, so the two panels are not
                // open together from a pin tap.
                CallOutViewContainer.IsVisible = CallOutView.IsVisible = true;
                MultipleCallOutViewContainer.IsVisible = MultipleCallOutView.IsVisible = false;
            }
        }
        public void ShowMultipleCallout(object s, CalloutEventArgs e)
        {
            // The pin lookup only decides whether the list callout opens. Its rows come from
            // e.Empresas.
            var pin = SearchResultsMap.CustomPins.Where(x => x.NIF == e.NIF).FirstOrDefault();
            if (pin != null)
            {
                CallOutViewContainer.IsVisible = CallOutView.IsVisible = false;
                CallOutMultipleModel = new CallOutMultipleViewModel(e.Empresas);
                this.MultipleCallOutView.BindingContext = this.CallOutMultipleModel;

                MultipleCallOutViewContainer.IsVisible =  MultipleCallOutView.IsVisible = true;
            }
		}
        /// <summary>
        /// Runs when a row in the list callout is selected. It opens the single callout without
        /// hiding the list.
        /// </summary>
        public void ShowMultipleCalloutInfo(object sender, EventArgs e)
        {
            try
            {
                // If the sender is not a ListView, or the selection is null or not a
                // CallOutViewModel, an exception is raised and the empty catch drops it, so no
                // callout opens.
                var item = ((ListView)sender).SelectedItem;
                CallOutViewModel empresa = (CallOutViewModel)((ListView)sender).SelectedItem;

                var pin = SearchResultsMap.CustomPins.Where(x => x.NIF == empresa.NIF).FirstOrDefault();

                // The single callout is built from the selected row itself, so its position is the
                // row's CompanyLocation.
                this.CallOutModel = new CallOutViewModel(empresa.Id, empresa.NIF, empresa.Name, empresa.Provincia, empresa.CompanyLocation, empresa.Sector, empresa.Workers, empresa.Sales);
                this.CallOutView.BindingContext = this.CallOutModel;
                
                NavigationNIF = empresa.NIF;
                CallOutViewContainer.IsVisible = CallOutView.IsVisible = true;
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Clears the stored NIF and hides both panels. Any exception along the way is discarded.
        /// </summary>
        public void HideCallout(object s, HideCalloutEventArgs e)
        {
            try
			{
                NavigationNIF = "";

                // Swapping in an empty model drops the previous company's data before the panel is
                // hidden.
                this.CallOutView.BindingContext = new CallOutViewModel();
                CallOutViewContainer.IsVisible = CallOutView.IsVisible = false;

                this.CallOutView.BindingContext = new CallOutMultipleViewModel();
                MultipleCallOutViewContainer.IsVisible =  MultipleCallOutView.IsVisible = false ;
            }
            catch { }
        }

        /// <summary>
        /// CallOutOnDetailTapped is raised with a boolean sender: true before the detail is shown
        /// and false after ShowCompanyDetailAsync completes. This lets listeners bracket the
        /// navigation.
        /// </summary>
        public async void DetailTapped(object sender, EventArgs args)
        {
            CallOutOnDetailTapped?.Invoke(true, args);

            // Name and province come from the callout's binding context, but the NIF comes from
            // NavigationNIF. ShowCallout or ShowMultipleCalloutInfo must have set it first.
            var contact = (CallOutViewModel)((SimpleCallOut)sender).BindingContext;

            var modelDetail = new CyvoVik.XForms.ViewModels.Browser.CompanyBrowserResultViewModel(new Data.Interfaces.Company.CompanyListItem()
                {
                    Nombre = contact.Name,
                    Provincia = contact.Provincia,
                    NIF = NavigationNIF
            }, "");

            await ViewModel.ShowCompanyDetailAsync(modelDetail);

            CallOutOnDetailTapped?.Invoke(false, args);
        }

        /// <summary>
        /// Starts GoToCurrentLocation without awaiting it. Busy state and errors are handled inside
        /// that method.
        /// </summary>
        public async void ScopeTapped(object sender, EventArgs e)
        {
            GoToCurrentLocation();
        }

        public async void OpenNativeMaps(object sender, EventArgs e)
        {
            var customPinModel = (CallOutViewModel)((SimpleCallOut)sender).BindingContext;

            Uri uri = null;
            // Device.OnPlatform runs only the action for the current platform. iOS gets an Apple
            // Maps link and Android a Google Maps link, each with the company position as the
            // daddr destination.
            Device.OnPlatform(iOS: () =>
            {
                uri =  new Uri("http://maps.apple.com/?daddr=" + GetAppleLink(customPinModel.CompanyLocation));
            }, Android: () =>
            {
                uri = new Uri("http://maps.google.com/maps?daddr=" + GetGoogleLink(customPinModel.CompanyLocation));
            });

            Device.OpenUri(uri);
        }

        /// <summary>
        /// Formats the position as "lat,long" with the invariant culture, so the decimal separator
        /// is a dot whatever the device locale. For example, 40.4 and -3.7 give "40.4,-3.7".
        /// </summary>
        public string GetAppleLink(Position CompanyLocation)
        {
            return @"YPlat,YPlong"
                .Replace("YPlat", CompanyLocation.Latitude.ToString(System.Globalization.CultureInfo.InvariantCulture))
                .Replace("YPlong", CompanyLocation.Longitude.ToString(System.Globalization.CultureInfo.InvariantCulture));
        }

        public string GetGoogleLink(Position CompanyLocation)
        {
            return @"@YPlat,YPlong"
                .Replace("YPlat", CompanyLocation.Latitude.ToString(System.Globalization.CultureInfo.InvariantCulture))
                .Replace("YPlong", CompanyLocation.Longitude.ToString(System.Globalization.CultureInfo.InvariantCulture));
        }

        #endregion

        #region Header visibility

        /// <summary>
        /// Gets or sets the visibility of the header (top tabs and search box)
        /// </summary>
        public bool IsHeaderVisible
        {
            // Visibility is read from InputTransparent, not from Opacity. Hiding fades the header
            // to zero opacity and stops it receiving touches while it keeps its place in the
            // layout.
            get { return !this.Header.InputTransparent; }
            set
            {
                this.Header.Opacity = (value ? 1 : 0);
                this.Header.InputTransparent = !value;
            }
        }

        #endregion

        #region Events

        /// <summary>
        /// Invoked whenever the map is slid
        /// </summary>
        public EventHandler OnMapSlide;

        /// <summary>
        /// Occurs whenever a new search was done with the settings
        /// </summary>
        public event EventHandler Searched;

        /// <summary>
        /// Occurs when the menu button is tapped
        /// </summary>
        public event EventHandler OnShowMenu;

        /// <summary>
        /// Raised twice per detail tap, once before the company detail opens and once after it
        /// returns.
        /// </summary>
        public event EventHandler CallOutOnDetailTapped;

        /// <summary>
        /// The filter button has been tapped
        /// </summary>
        /// <param name="args"></param>
        private void ShowMenu(object sender, EventArgs args)
        {
            // Passes null as EventArgs rather than EventArgs.Empty.
            if (OnShowMenu != null)
                OnShowMenu(this, null);
        }

        #endregion
    }
}
