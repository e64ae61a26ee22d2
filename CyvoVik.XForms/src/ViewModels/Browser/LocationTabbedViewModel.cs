/*
 * Drives the map and list tabs of the location browser. One constructor continues a search from
 * LocationBrowseViewModel, one shows a single known company, and one geocodes an address. In
 * browse mode, GetCompanyPins asks the service for the companies inside the visible map corners
 * with the active filters, stores the single and grouped lists, then ProcessPins rebuilds MapPins
 * from them. SetResultList flattens the same lists into the list tab. CurrentMapCorners from the
 * last pin request is later reused by GetPurchaseInfoViewModelAsync. The first and third
 * constructors disable the navigation back button, and GetCompanyPins enables it again when it
 * finishes.
 */
using CyvoVik.XForms.Controls;
using CyvoVik.XForms.Utils.Enum;
using CyvoVik.XForms.ViewModels.Base;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using Xamarin.Forms;
using Xamarin.Forms.Maps;
using CyvoVik.XForms.Components;
using System.Threading.Tasks;
using CyvoVik.XForms.Data.Interfaces.Browser.LocationBrowse.Model;
using CyvoVik.XForms.Data.Interfaces.Company;
using static CyvoVik.XForms.Data.Services;
using System.Linq;
using CyvoVik.XForms.Data.Exceptions;
using System.Threading;
using CyvoVik.XForms.Localization;
using CyvoVik.XForms.Pages;
using CyvoVik.XForms.ViewModels.Payment;
using CyvoVik.XForms.ViewModels.Company;

namespace CyvoVik.XForms.ViewModels.Browser
{
    /// <summary>
    /// Main view model for the location tabbed page.
    /// Contains everything needed to perform the search.
    /// </summary>
    public class LocationTabbedViewModel : BaseViewModel
    {
        #region attributes

        /// <summary>
        /// Belongs to the newest pin request only; creating a new one cancels the previous request.
        /// </summary>
        private CancellationTokenSource mGetPinsCancellationTokenSource;
        private SearchHistory mSearchHistoryManager;
        private string mSearchTerm;
        private LocationResultViewModel mSearchResults;
        /// <summary>
        /// Set only by the single-company constructor; while true, GetCompanyPins returns false
        /// without calling the service, so the single pin is never replaced.
        /// </summary>
        private bool _singleSearch;
        private string _singleSearchCompanyNIF;

        #endregion

        #region variables

        public string SearchTerm
        {
            get { return this.mSearchTerm; }
            set { SetProperty(ref this.mSearchTerm, value, nameof(this.SearchTerm)); }
        }

        /// <summary>
        /// Muestra la lista de pins del mapa en la vista (mapa)
        /// </summary>
        public List<CustomPin> MapPins { get; set; }
        /// <summary>
        /// Resultado de DCS IP
        /// </summary>
        public LocationResultViewModel SearchResults
        {
            get { return this.mSearchResults; }
            set { SetProperty(ref this.mSearchResults, value, nameof(this.SearchResults)); }
        }

        public LocationFilterListViewModel Filters { get; set; }

        /// <summary>
        /// Read by TabControlText and flipped by ToggleTab; setting it raises no change
        /// notification.
        /// </summary>
        public LocationTabbedEnum CurrentTab { get; set; }

        /// <summary>
        /// Contiene el texto del botón para cambiar de la vista Mapa a Lista o Viceversa
        /// </summary>
        public string TabControlText
        {
            get
            {
                // Returns the enum member's name, for example "MAPA" or "LISTA".
                return this.CurrentTab.ToString();
            }
        }

        public string Sells_Filters
        {
            get
            {
                // Each of these three properties turns one filter group into the dash-separated id
                // string sent to the pins service.
                return ConcatenateFilters(this.Filters.FacturacionFilters);
            }
        }
        public string Workers_Filters
        {
            get
            {
                return ConcatenateFilters(this.Filters.EmpleadosFilters);
            }
        }
        public string CNAES_Filters
        {
            get
            {
                return ConcatenateFilters(this.Filters.SectorFilters);
            }
        }

        /// <summary>
        /// Contiene la lista de empresas procedente del microservicio dcs-ip
        /// </summary>
        public List<LocationCompany> Listado_Empresas { get; set; }
        /// <summary>
        /// Each group holds several companies (Empresa_Encontrada). ProcessPins draws one pin per
        /// group, and SetResultList lists every company in it.
        /// </summary>
        public List<LocationGroupCompany> Listado_Empresas_Grupo { get; set; }

        private int mContador;

        public Data.Interfaces.Platform.Location Location { get; set; }

        /// <summary>
        /// Total company count reported by the pin service; 1 in single-company mode and 0 after a
        /// no-content reply.
        /// </summary>
        public int Contador {
            get { return this.mContador; }
            set { SetProperty(ref this.mContador, value, nameof(this.Contador)); }
        }

        /// <summary>
        /// Set on every non-null GetCompanyPins call, even one that then fails.
        /// GetPurchaseInfoViewModelAsync reads it, so a pin request must have run first.
        /// </summary>
        private MapCorners CurrentMapCorners { get; set; }

        /// <summary>
        /// Cambia entre la vista de mapa y la de lista
        /// </summary>
        public LocationTabbedEnum ToggleTab()
        {
            // Any value other than MAPA, including the default, switches to MAPA.
            if (CurrentTab == LocationTabbedEnum.MAPA)
            {
                CurrentTab = LocationTabbedEnum.LISTA;
            }
            else
            {
                CurrentTab = LocationTabbedEnum.MAPA;
            }
            return CurrentTab;
        }

        public double TabbedHeight { get; set; }

        public double TabbedWidth { get; set; }

        private string ConcatenateFilters(FilterGroupModel filters)
        {
            // Joins the ids of active filters with "-" and then turns commas inside ids into "-"
            // too. For example, active ids "A" and "B,C" give "A-B-C", and no active filters give
            // an empty string.
            return string.Join("-", filters.Filters.Where(x => x.IsActive).Select(x => x.FilterId)).Replace(",", "-");
        }

        #endregion

        #region constructor

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="browseModel">Modelo que procede de LocationBrowse</param>
        public LocationTabbedViewModel(LocationBrowseViewModel browseModel) : base(null)
        {
            // Back stays disabled until a GetCompanyPins call reaches its finally block.
            if (App.Current.NavigationPage is CustomNavigationPage)
            {
                (App.Current.NavigationPage as CustomNavigationPage).BackButtonEnabled = false;
            }
            // Shares the browse screen's history manager instead of creating one, so both screens
            // record into the same history.
            mSearchHistoryManager = browseModel.HistoryManager;
            MapPins = new List<CustomPin>();
            Filters = new LocationFilterListViewModel(this);
            SearchTerm = browseModel.SearchTerm;
            Location = browseModel.Location;
            // The browse model's SearchResults collection is passed on as the same reference;
            // ResultList stays null until SetResultList runs.
            SearchResults = new LocationResultViewModel()
            {
                SearchResults = browseModel.SearchResults,
            };
        }

        /// <summary>
        /// Constructor for single pin cards
        /// </summary>
        /// <param name="localizacionEmpresa">latitud y longitud de la empresa</param>
        /// <param name="companyView">Modelo con los datos generales de la empresa</param>
        public LocationTabbedViewModel(Data.Interfaces.Platform.Location localizacionEmpresa, CompanyViewModel companyView) : base(null)
        {
            // Back is not disabled here: no pin request follows whose end would enable it again.
            mSearchHistoryManager = new SearchHistory(@"Company.SearchHistory");
            MapPins = new List<CustomPin>();
            Location = localizacionEmpresa;
            Filters = new LocationFilterListViewModel(this);
            SearchResults = new LocationResultViewModel();

            // Marks single-company mode so that GetCompanyPins returns early when the map moves.
            _singleSearch = true;
            _singleSearchCompanyNIF = companyView.NIF;

            CompanyListItem item = companyView.CompanyItem;

            string sector = "";
            string workers = "";
            string sales = "";
            // Each info element is treated as an InfoGroup. A block whose Name contains
            // "Actividad" gives the sector, and blocks named exactly "Número Empleados" and
            // "Capital Social" give workers and sales. A later match overwrites an earlier one,
            // and values stay empty when nothing matches.
            foreach (var infoElement in companyView.InfoElements)
            {
                foreach (ViewModels.InfoBlocks.InfoBlock block in (infoElement as ViewModels.InfoBlocks.InfoGroup).InfoElements)
                {
                    if (block.Name != null)
                    {
                        if (block.Name.Contains("Actividad"))
                        {
                            var actividad = block as ViewModels.InfoBlocks.TextInfo;
                            if (actividad != null)
                            {
                                sector = actividad.Text;
                            }                            
                        }

                        if (block.Name.Equals("Número Empleados"))
                        {
                            var empleados = block as ViewModels.InfoBlocks.TextInfo;
                            if(empleados != null)
                            {
                                workers = empleados.Text;
                            }

                        }

                        if (block.Name.Equals("Capital Social"))
                        {
                            var capitalSocial = block as ViewModels.InfoBlocks.TextInfo;
                            if (capitalSocial != null)
                            {
                                sales = capitalSocial.Text;
                            }
                        }
                    }
                }
            }

            // The label and Id join NIF and Provincia with no separator, the same key format
            // ProcessPins uses.
            Pin newPin = new Pin()
            {
                Label = companyView.NIF + companyView.CompanyItem.Provincia,
                Position = new Position(localizacionEmpresa.Latitude, localizacionEmpresa.Longitude),
                Type = PinType.Place
            };
            var simplePin = new CustomPin()
            {
                Pin = newPin,
                Id = item.NIF + item.Provincia,
                Provincia = item.Provincia,
                NIF = item.NIF,
                Nombre = item.Nombre,
                Type = TipoPinEnum.SIMPLE,
                Url = "",
                Sector = sector,
                Workers = workers,
                Sales = sales,
                IsPartner = !String.IsNullOrEmpty(item.Logo_Partner)
            };
            MapPins.Add(simplePin);

            // Filled so that SetResultList can show the single company in the list tab; the
            // coordinates are turned into text with the current culture.
            Listado_Empresas = new List<LocationCompany>();
            Listado_Empresas.Add(new LocationCompany()
            {
                NIF = companyView.NIF,
                Nombre = item.Nombre,
                Latitud = localizacionEmpresa.Latitude.ToString(),
                Longitud = localizacionEmpresa.Longitude.ToString()
            });
            Contador = 1;
        }

        /// <summary>
        /// Constructor that resolves the location from an address
        /// </summary>
        /// <param name="address">Dirección a localizar</param>
        public LocationTabbedViewModel(string address) : base(null)
        {
            if (App.Current.NavigationPage is CustomNavigationPage)
            {
                (App.Current.NavigationPage as CustomNavigationPage).BackButtonEnabled = false;
            }

            mSearchHistoryManager = new SearchHistory(@"Company.SearchHistory");
            MapPins = new List<CustomPin>();

            // Waits synchronously for the geocoding task to finish inside the constructor, so
            // Location is set before the constructor returns.
            Location = LocationService.GetFromLocationNameAsync(address).Result;
            Filters = new LocationFilterListViewModel(this);
            SearchResults = new LocationResultViewModel();
        }

        #endregion

        #region methods

        /// <summary>
        /// Procesa los resultados del dcs
        /// </summary>
        /// <returns></returns>
		public async Task<bool> SetResultList()
        {
            try
            {
                var aTempList = new List<LocationBrowserResultViewModel>();

                //Añadir lista única
                if (Listado_Empresas != null && Listado_Empresas.Count() > 0)
                {
                    foreach (var company in Listado_Empresas)
                    {
                        aTempList.Add(new LocationBrowserResultViewModel(company));
                    }
                }

                //Añadir lista de grupos
                if (Listado_Empresas_Grupo != null && Listado_Empresas_Grupo.Count() > 0)
                {
                    foreach (var companyGroup in Listado_Empresas_Grupo)
                    {
                        foreach (var company in companyGroup.Empresa_Encontrada)
                        {
                            aTempList.Add(new LocationBrowserResultViewModel(company));
                        }
                    }
                }

                // A new collection is assigned instead of editing the old one, so the ResultList
                // setter raises its change notification.
                SearchResults.ResultList = new ObservableCollection<LocationBrowserResultViewModel>(aTempList);

                return true;
            }
            catch(Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// Cancels the running request's source, if any, and installs a fresh one, then returns its
        /// token. The lock keeps the cancel and the replacement together when requests overlap.
        /// </summary>
        private CancellationToken CreateNewCancellationForGetPins()
        {
            lock (this)
            {
                //Make sure we cancel anything running
                if (mGetPinsCancellationTokenSource != null)
                {
                    mGetPinsCancellationTokenSource.Cancel();
                }

                //Create brand new token on every service call.
                mGetPinsCancellationTokenSource = new CancellationTokenSource();
                return mGetPinsCancellationTokenSource.Token;
            }
        }

        /// <summary>
        /// Disposes and clears the source only if it still produced this token. If a newer request
        /// has already installed its own source, that source is left alone.
        /// </summary>
        private void ResetCancellationForGetPins(CancellationToken token)
        {
            lock (this)
            {
                // Tokens from the same source compare equal, so this only matches while no newer
                // request has replaced the source.
                if (mGetPinsCancellationTokenSource.Token == token)
                {
                    mGetPinsCancellationTokenSource.Dispose();
                    mGetPinsCancellationTokenSource = null;
                }
            }
        }

        /// <summary>
		/// Gets a list of all companies within the two coordinates and based on several filters.
		/// </summary>
		/// <returns>Success or error.</returns>
		public async Task<bool> GetCompanyPins(MapCorners corners)
        {
            if (corners == null || _singleSearch)
            {
                return false;
            }

            try
            {
                CurrentMapCorners = corners;

                var cancellationToken = CreateNewCancellationForGetPins();

                // The service is given the top-right corner first, then the bottom-left one, each
                // as latitude and longitude.
                var companies = await LocationBrowseService.GetCompanyPins(
                    corners.RightTopCorner.Latitude,
                    corners.RightTopCorner.Longitude,
                    corners.LeftBotCorner.Latitude,
                    corners.LeftBotCorner.Longitude,
                    Sells_Filters,
                    Workers_Filters,
                    CNAES_Filters,
                    cancellationToken);

                ResetCancellationForGetPins(cancellationToken);

                // A reply without Listado_Empresas keeps the previous lists and counter, and
                // ProcessPins then redraws them. Missing sub-lists are replaced by empty ones so
                // that ProcessPins and SetResultList see no nulls.
                if (companies != null && companies.Listado_Empresas != null)
                {
                    if (companies.Listado_Empresas.Lista_Empresas_Sencillo != null && companies.Listado_Empresas.Lista_Empresas_Sencillo.Empresa_Encontrada != null)
                        Listado_Empresas = companies.Listado_Empresas.Lista_Empresas_Sencillo.Empresa_Encontrada;
                    else
                        Listado_Empresas = new List<LocationCompany>();

                    if (companies.Listado_Empresas.Lista_Empresas_Grupo != null && companies.Listado_Empresas.Lista_Empresas_Grupo.Grupo_Empresa != null)
                        Listado_Empresas_Grupo = companies.Listado_Empresas.Lista_Empresas_Grupo.Grupo_Empresa;
                    else
                        Listado_Empresas_Grupo = new List<LocationGroupCompany>();

                    this.Contador = companies.Listado_Empresas.Contador;
                }

                //Añade los nuevos pines en función del resultado...
                ProcessPins();

                return true;
            }
            catch (HttpNoContentException htpNoContent)
            {
                Listado_Empresas?.Clear();
                Listado_Empresas_Grupo?.Clear();
                this.Contador = 0;
                return true;
            }
            catch(TaskCanceledException taskEx)
            {
                return false;
            }
            catch (Exception ex)
            {
                return false;
            }
            finally
            {
                // Runs on every path, including the early failures. It re-enables the back button
                // that the browse and address constructors disabled.
                IsBusy = false;
                if (App.Current.NavigationPage is CustomNavigationPage)
                {
                    (App.Current.NavigationPage as CustomNavigationPage).BackButtonEnabled = true;
                }
            }
        }

        /// <summary>
        /// Clears MapPins and rebuilds it. Single companies that have both coordinates get one
        /// SIMPLE pin each. Each group gets one MULTIPLE pin placed at its first company with
        /// coordinates, and a group with no such company gets no pin.
        /// </summary>
        public void ProcessPins()
        {
            MapPins.Clear();
            // In es-ES the comma is the decimal separator, so a service value such as "40,5"
            // parses as 40.5; the same text parsed with a dot-decimal culture gives a different
            // number.
            CultureInfo esCulture = new CultureInfo("es-ES");
            
            if (Listado_Empresas != null && Listado_Empresas.Count() > 0)
            {
                foreach (LocationCompany aCompany in Listado_Empresas)
                {
                    if (!String.IsNullOrEmpty(aCompany.Latitud) && !String.IsNullOrEmpty(aCompany.Longitud))
                    {
                        var newPin = new Pin()
                        {
                            Label = aCompany.NIF + aCompany.Provincia,
                            Position = new Position(Double.Parse(aCompany.Latitud, esCulture), Double.Parse(aCompany.Longitud, esCulture)),
                            Type = PinType.Place
                        };
                        
                        var simplePin = new CustomPin()
                        {
                            Pin = newPin,
                            Id = aCompany.NIF + aCompany.Provincia,
                            Provincia = aCompany.Provincia,
                            NIF = aCompany.NIF,
                            Nombre = aCompany.Nombre,
                            Type = TipoPinEnum.SIMPLE,
                            Url = "",
                            Sector = aCompany.Actividad,
                            Workers = aCompany.RangoEmpleados,
                            Sales = aCompany.RangoVentas,
                            IsPartner = aCompany.HasLogo_Partner
                        };

                        MapPins.Add(simplePin);
                    }
                }
            }
            if (Listado_Empresas_Grupo != null && Listado_Empresas_Grupo.Count() > 0)
            {
                
                foreach (var companyGroup in Listado_Empresas_Grupo.Select(x => x.Empresa_Encontrada))
                {
                    var firstCompany = companyGroup.FirstOrDefault(x => !String.IsNullOrEmpty(x.Latitud) && !String.IsNullOrEmpty(x.Longitud));

                    if (firstCompany != null)
                    {
                        double latitud = Double.Parse(firstCompany.Latitud, new CultureInfo("es-ES"));
                        double longitud = Double.Parse(firstCompany.Longitud, new CultureInfo("es-ES"));

                        var multiplePin = new Pin()
                        {
                            Address = TextResources.Company_Group_Pin_Text,
                            Label = firstCompany.NIF + firstCompany.Provincia,
                            Position = new Position(latitud,longitud),
                            Type = PinType.Place
                        };

                        // A group pin counts as a partner if any company in the group has a
                        // partner logo.
                        var multipleCustomPin = new CustomPin()
                        {
                            Pin = multiplePin,
                            Id = firstCompany.NIF + firstCompany.Provincia,
                            NIF = firstCompany.NIF,
                            Provincia = firstCompany.Provincia,
                            Nombre = firstCompany.Nombre,
                            Type = TipoPinEnum.MULTIPLE,
                            Url = "",
                            IsPartner = companyGroup.Any(x => x.HasLogo_Partner)
                        };

                        // Every company in the group gets a callout, including those without
                        // coordinates, and all callouts share the first located company's
                        // position.
                        foreach (var item in companyGroup)
                        {
                            multipleCustomPin.EmpresasMultiples.Add(new CallOutViewModel
                            {
                                Name = item.Nombre,
                                Provincia = item.Provincia,
                                NIF = item.NIF,
                                CompanyLocation = new Position(latitud, longitud),
                                Sector = item.Actividad,
                                Workers = item.RangoEmpleados,
                                Sales = item.RangoVentas
                            });
                        }
                        
                        MapPins.Add(multipleCustomPin);
                    }
                }
            }
        }

        /// <summary>
        /// Makes the search for a new location.
        /// </summary>
        /// <returns>Success or error.</returns>
        public async Task<Data.Interfaces.Platform.Location> SearchAsync()
        {
            IsBusy = true;

            try
            {
                mSearchHistoryManager.AddToHistory(SearchTerm);
                Location = await LocationService.GetFromLocationNameAsync(SearchTerm);
                return Location;
            }
            catch (LocationNotFoundException ex)
            {
                Toast.ShowPopUp(TextResources.MapLocationNotFound, false);
                return null;
            }
            catch (Exception ex)
            {
                return Location;
            }
        }

        /// <summary>
        /// Muestra la ficha de la info de la empresa
        /// </summary>
        /// <param name="selectedItem"></param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        public async Task ShowCompanyDetailAsync(Browser.CompanyBrowserResultViewModel selectedItem, CancellationToken? cancellationToken = null)
        {
            // The selected company is handed to the link handler under the TO_FICHA_EMP link type.
            await Linker.FollowLink(Data.Interfaces.Common.Model.Lint.TO_FICHA_EMP, selectedItem, cancellationToken);
        }

        /// <summary>
        /// Asks the payment service for purchase info about the area of the last pin request, using
        /// only the sector filters. Returns null when the service returns null. Exceptions reach
        /// the caller, and IsBusy is reset in every case.
        /// </summary>
        public async Task<PurchaseInfoViewModel> GetPurchaseInfoViewModelAsync(CancellationToken? cancellationToken = null)
        {
            PurchaseInfoViewModel aPurchaseInfoViewModel = null;

            IsBusy = true;
            try
            {
                // This call takes the bottom-left corner first, the reverse of the order used in
                // GetCompanyPins.
                var aPurchaseInfo = await PaymentService.GetMicroDBPurchaseInfoAsync(
                    CurrentMapCorners.LeftBotCorner.Latitude,
                    CurrentMapCorners.LeftBotCorner.Longitude,
                    CurrentMapCorners.RightTopCorner.Latitude,
                    CurrentMapCorners.RightTopCorner.Longitude,
                    this.CNAES_Filters,
                    cancellationToken
                    );

                if (aPurchaseInfo != null)
                    aPurchaseInfoViewModel = new PurchaseInfoViewModel(aPurchaseInfo);

                return aPurchaseInfoViewModel;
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
        #endregion
    }
}
