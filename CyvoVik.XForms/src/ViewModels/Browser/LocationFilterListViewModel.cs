/*
 * Builds a company-location filter panel from three range groups (sector, sales, workers) fetched
 * from the browse service, and ties a selected company to those groups. Each FilterGroupModel
 * wraps LocationFilter items, and its SelectAll state stands for "no item active". A group raises
 * FiltersChanged whenever an item's IsActive changes. Selecting a company clears all groups, then
 * queues activation of the range in each group that contains the company's id. The group handlers
 * drop that selection once a group no longer has exactly one active range containing the id. The
 * file also holds plain map-callout view models and an administrator search result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CyvoVik.XForms.Data.Interfaces.Browser.LocationBrowse.Model;
using CyvoVik.XForms.Data.Interfaces.Company.Model;
using static CyvoVik.XForms.Data.Services;
using CyvoVik.XForms.ViewModels.Base;

namespace CyvoVik.XForms.ViewModels.Browser
{
	public class LocationFilterListViewModel : BaseViewModel
	{
        /// <summary>
        /// Handlers and CleanAllFilters write this field directly rather than through
        /// SelectedCompanyFilter, because the setter would call CleanAllFilters and wipe the groups
        /// again.
        /// </summary>
        LocationBrowserResultViewModel mSelectedCompanyFilter;
        /// <summary>
        /// Holds the selected company's sector, workers and sales ids; while it is null the three
        /// group handlers return at once, so manual filter changes never touch the selection.
        /// </summary>
        CompanyTagData.Filter mTwinsFilter;
		/// <summary>
		/// Empty groups are created here so FilterActive, CleanAllFilters and ClearEvents work
		/// before GetFilters has run; nothing subscribes to these placeholder groups.
		/// </summary>
		public LocationFilterListViewModel(LocationTabbedViewModel parentContext) : base(null)
		{
            ParentContext = parentContext;
            SectorFilters = new FilterGroupModel();
            FacturacionFilters = new FilterGroupModel();
            EmpleadosFilters = new FilterGroupModel();
		}

		public LocationTabbedViewModel ParentContext { get; private set; }

        public async System.Threading.Tasks.Task<bool> GetFilters()
        {
            try
            {
                // Any exception here or in the steps below returns false, and groups already
                // assigned before the failure stay in place.
                var result = await LocationBrowseService.GetFilters();

                // Only the sector ranges are sorted by their label; sales and workers ranges keep
                // the service's order.
                result.Sector.Rangos = result.Sector.Rangos.OrderBy(o => o.Literal);
            
                // The group constructor resets itself to its default state before this
                // subscription exists, so that first reset never reaches the handler.
                this.SectorFilters = new FilterGroupModel(result.Sector);
                this.SectorFilters.FiltersChanged += this.SectorFilters_FiltersChanged;

                this.FacturacionFilters = new FilterGroupModel(result.Sells);
                this.FacturacionFilters.FiltersChanged += this.FacturacionFilters_FiltersChanged;

                this.EmpleadosFilters = new FilterGroupModel(result.Workers);
                this.EmpleadosFilters.FiltersChanged += this.EmpleadosFilters_FiltersChanged;

                return true;
            }
            catch
            {
                return false;
            }
        }

        void EmpleadosFilters_FiltersChanged(object sender, EventArgs e)
        {
            if (mTwinsFilter == null)
            {
                return;
            }

            var context = (FilterGroupModel)sender;

            // Keeps the selection only if exactly one range is active and some range's
            // comma-separated FilterId contains the company's workers id as text. Example: id 3
            // with "2,3,4" active alone keeps it; activating a second range makes the count 2 and
            // clears it.
            if (context.Filters.Count(x => x.IsActive == true) != 1
                || context.Filters.FirstOrDefault(x => x.FilterId.Split(',').FirstOrDefault(y => y == mTwinsFilter.IdEmpleados.ToString()) != null)==null)
            {
                // Only the selection is dropped; the ranges the user has active stay as they are.
                mSelectedCompanyFilter = null;
                mTwinsFilter = null;
                RaisePropertyChanged("SelectedCompanyFilter");
            }
        }
        void FacturacionFilters_FiltersChanged(object sender, EventArgs e)
        {
            if (mTwinsFilter == null)
            {
                return;
            }

            var context = (FilterGroupModel)sender;

            if (context.Filters.Count(x => x.IsActive == true) != 1
                || context.Filters.FirstOrDefault(x => x.FilterId.Split(',').FirstOrDefault(y => y == mTwinsFilter.IdFacturacion.ToString()) != null) == null)
            {
                mSelectedCompanyFilter = null;
                mTwinsFilter = null;
                RaisePropertyChanged("SelectedCompanyFilter");
            }
        }
        void SectorFilters_FiltersChanged(object sender, EventArgs e)
        {
            if (mTwinsFilter == null)
            {
                return;
            }

            var context = (FilterGroupModel)sender;

            if (context.Filters.Count(x => x.IsActive == true) != 1
                || context.Filters.FirstOrDefault(x => x.FilterId.Split(',').FirstOrDefault(y => y == mTwinsFilter.IdActividad.ToString()) != null) == null)
            {
                    mSelectedCompanyFilter = null;
                    mTwinsFilter = null;
                    RaisePropertyChanged("SelectedCompanyFilter");
            }
        }

		#region Properties
		public LocationBrowserResultViewModel SelectedCompanyFilter
		{
			get
			{
                return this.mSelectedCompanyFilter;
			}
			set
			{
                // A different value, including null, first resets every group, so the previous
                // company's ranges never linger.
                if (value == this.mSelectedCompanyFilter)
				{
					return;
                }
                
                this.CleanAllFilters();

				SetProperty(ref this.mSelectedCompanyFilter, value, "SelectedCompanyFilter");

				if (value != null)
				{
					// Queued on the main thread, so the setter returns before the twin filters are
					// switched on. Each IsActive change raises FiltersChanged, and mTwinsFilter is
					// already set by then, so the handlers keep the selection while one matching
					// range is active.
					Xamarin.Forms.Device.BeginInvokeOnMainThread(() => 
						{
                            try
                            {
                                // If the selection changed again before this queued action ran,
                                // the stale action does nothing.
                                if (this.mSelectedCompanyFilter != value)
                                {
                                    return;
                                }

                                mTwinsFilter = new CompanyTagData.Filter()
                                {
                                    IdActividad = value.CodActividad,
                                    IdEmpleados = value.Rng_Empleados,
                                    IdFacturacion = value.Rng_Ventas
                                };

                                // Picks the first sector range whose FilterId, split on commas,
                                // has an entry equal to the company's activity code; if none
                                // matches, that group stays at its default.
                                var secTwin = SectorFilters.Filters.FirstOrDefault(x => x.FilterId.Split(',').FirstOrDefault(y => y == mTwinsFilter.IdActividad) != null);
                                if (secTwin != null)
                                    secTwin.IsActive=true;

                                var emplTwin = EmpleadosFilters.Filters.FirstOrDefault(x => x.FilterId.Split(',').FirstOrDefault(y => y == mTwinsFilter.IdEmpleados) != null);
                                if (emplTwin != null)
                                    emplTwin.IsActive=true;

                                var facTwin = FacturacionFilters.Filters.FirstOrDefault(x => x.FilterId.Split(',').FirstOrDefault(y => y == mTwinsFilter.IdFacturacion) != null);
                                if (facTwin != null)
                                    facTwin.IsActive=true;
                            }
                            catch
                            {
                                // Any failure while matching resets all groups and the selection,
                                // so no partial set of ranges remains.
                                CleanAllFilters();
                            }
						});
                }
                else
                {
                    // No activation is queued; the groups were already reset by CleanAllFilters
                    // above.
                    mTwinsFilter = null;
                }
			}
		}

		public FilterGroupModel SectorFilters { get; private set; }
		public FilterGroupModel FacturacionFilters { get; private set; }
		public FilterGroupModel EmpleadosFilters { get; private set; }

		/// <summary>
		/// Reports true if at least one item in any group is active; in the default state of every
		/// group, no item is active.
		/// </summary>
		public bool FilterActive
		{
			get 
			{
                if(!SectorFilters.Filters.Any(x=>x.IsActive) && !FacturacionFilters.Filters.Any(x=>x.IsActive) && !EmpleadosFilters.Filters.Any(x=>x.IsActive))
                {
                    return false;
                }

                return true;
			}
		}
		#endregion

		/// <summary>
		/// Resetting the groups raises their FiltersChanged first, and the selection is then
		/// cleared unconditionally, whatever the handlers decided.
		/// </summary>
		public void CleanAllFilters()
		{
			this.SectorFilters.SetToDefaultState();
			this.FacturacionFilters.SetToDefaultState();
			this.EmpleadosFilters.SetToDefaultState();
            mSelectedCompanyFilter = null;
            mTwinsFilter = null;
            RaisePropertyChanged("SelectedCompanyFilter");
            RaisePropertyChanged(() => FilterActive);
		}

		public void RaiseFilterActiveChanged()
		{
			RaisePropertyChanged(() => FilterActive);
		}

		/// <summary>
		/// Detaches only the per-item OnActiveChanged handlers; this view model's subscriptions to
		/// each group's FiltersChanged remain.
		/// </summary>
		public void ClearEvents()
		{
            if (this.SectorFilters.Filters.Count() > 0)
            {
                this.SectorFilters.UnSuscribe();
            }
            if (this.FacturacionFilters.Filters.Count() > 0)
            {
                this.FacturacionFilters.UnSuscribe();
            }
            if (this.EmpleadosFilters.Filters.Count() > 0)
            {
                this.EmpleadosFilters.UnSuscribe();
            }
		}
	}

	/// <summary>
	/// One filter dimension: a list of ranges plus a SelectAll flag, a FilterText summary and a
	/// MasterText label.
	/// </summary>
	public class FilterGroupModel : BaseViewModel
	{
		#region Events
		public event EventHandler FiltersChanged;
		#endregion
		#region Properties
		System.Collections.ObjectModel.ObservableCollection<LocationFilter> mFilters;
		public System.Collections.ObjectModel.ObservableCollection<LocationFilter> Filters
		{ 
			get { 
				return this.mFilters; 
			}
			// Detaches the old items, then copies the new ones in with handlers attached;
			// SelectAll, FilterText and FiltersChanged are not refreshed here.
			set { 
                this.UnSuscribe();
                mFilters.Clear();
                foreach (var item in value)
                {
                    item.OnActiveChanged += this.Filter_OnActiveChanged;
                    mFilters.Add(item);
                }
			}
		}

		private string mMasterText;
		public string MasterText
		{
			get
			{
				// An empty or missing label falls back to the fixed text, e.g. when the service
				// sent no range with an empty value.
				if (string.IsNullOrEmpty(this.mMasterText))
				{
					return "Cualquiera";
				}

				return this.mMasterText;
			}
			set
			{
				SetProperty(ref this.mMasterText, value, "MasterText");
			}
		}

		private bool mSelectAll;
		public bool SelectAll
		{
			get
			{
				return this.mSelectAll;
			}
			set 
			{
				// True clears every active item with its handler detached, so
				// Filter_OnActiveChanged is not re-entered. False only sticks while some, but not
				// all, items are active; otherwise it flips back to true, which also turns
				// all-active into none-active.
				if (this.mSelectAll != value)
				{
					this.SetProperty(ref this.mSelectAll, value, "SelectAll");

					if (this.mSelectAll)
					{
						// ToArray snapshots the active items before their IsActive changes.
						foreach (var item in this.Filters.Where(x => x.IsActive).ToArray())
						{
							item.OnActiveChanged -= this.Filter_OnActiveChanged;
							item.IsActive = false;
							item.OnActiveChanged += this.Filter_OnActiveChanged;
						}
					}
					else if (this.Filters.All(x => x.IsActive) || !this.Filters.Any(x => x.IsActive))
                    {
						this.SelectAll = true;
					}
				}

				// This runs even when the value did not change, so assigning SelectAll always
				// notifies FilterText and raises FiltersChanged.
				this.RaisePropertyChanged("FilterText");

				if (this.FiltersChanged != null)
				{
					this.FiltersChanged(this, null);
				}
			}
		}

		public string FilterText
		{
			get
			{
				if (this.Filters.Where(x => x.IsActive).Count() == 0 || this.Filters.Where(x => !x.IsActive).Count() == 0)
				{
					return "Todos";
				}
				else
				{
					var count = 0;
					var result = string.Empty;

					foreach (var item in this.Filters.Where(x => x.IsActive))
					{
						if (count != 0)
						{
							result += ", ";
						}

						result += item.Name;

						count++;
					}

					return result;
				}
			}
		}
		#endregion

		public FilterGroupModel() : base(null)
		{
            mFilters = new System.Collections.ObjectModel.ObservableCollection<LocationFilter>();
		}

        /// <summary>
        /// A range with an empty Valor becomes the group's MasterText instead of an item, and if
        /// several have one, the last wins; the others become inactive items.
        /// </summary>
        public FilterGroupModel(FilterResult filtersModel) : base(null)
		{
            mFilters = new System.Collections.ObjectModel.ObservableCollection<LocationFilter>();
            foreach (var item in filtersModel.Rangos)
            {
                if (!string.IsNullOrEmpty(item.Valor))
                {
                    var newRang = new LocationFilter()
                    {
                        Name = item.Literal,
                        FilterId = item.Valor
                    };

                    newRang.OnActiveChanged += this.Filter_OnActiveChanged;
                    this.mFilters.Add(newRang);

                }
                else
                {
                    this.MasterText = item.Literal;
                }
            }

            this.SetToDefaultState();
		}

		/// <summary>
		/// Recomputes SelectAll after each item toggle. With two or more items, activating the last
		/// inactive one flips SelectAll from false to true, and that clears every item. With a
		/// single item, SelectAll is already true and nothing changes, so the item stays active.
		/// FiltersChanged fires from the SelectAll setter and again below, so subscribers see each
		/// toggle twice.
		/// </summary>
		void Filter_OnActiveChanged(object sender, EventArgs e)
		{
            var item = (LocationFilter)sender;
            this.SelectAll = this.Filters.All(x => x.IsActive) || !this.Filters.Any(x => x.IsActive);
 
			this.RaisePropertyChanged("FilterText");

			if (this.FiltersChanged != null)
            {
                this.FiltersChanged(this, null);
			}
		}

        void HandleFiltersChange()
        {
            if (this.Filters.All(x => x.IsActive) || !this.Filters.Any(x => x.IsActive))
            {
                this.SelectAll = true;
            }
            if (this.SelectAll)
            {
                foreach (var item in this.Filters.Where(x => x.IsActive).ToArray())
                {
                    item.OnActiveChanged -= this.Filter_OnActiveChanged;
                    item.IsActive = false;
                    item.OnActiveChanged += this.Filter_OnActiveChanged;
                }
            }

            this.RaisePropertyChanged("FilterText");

            if (this.FiltersChanged != null)
            {
                this.FiltersChanged(this, null);
            }
        }

        public void UnSuscribe()
        {
            if (mFilters != null)
            {
                foreach (var item in mFilters)
                {
                    item.OnActiveChanged -= this.Filter_OnActiveChanged;
            }
        }
        }

		/// <summary>
		/// Goes through the SelectAll setter, so it deactivates all items and raises FiltersChanged
		/// even when the group is already in its default state.
		/// </summary>
		public void SetToDefaultState()
		{
			this.SelectAll = true;
		}
	}

	public class LocationFilter : BaseViewModel
	{
		public event EventHandler<EventArgs> OnActiveChanged;

		public LocationFilter() : base(null)
		{
		}

		public string Name { get; set; }
		public string FilterId { get; set; }

		bool mIsActive;
		public bool IsActive
		{
			get
			{
				return this.mIsActive;
			}
			set
			{
				// OnActiveChanged fires only on a real change, after the IsActive property
				// notification.
				if (this.mIsActive != value)
				{
					SetProperty(ref this.mIsActive, value, "IsActive");

					if (this.OnActiveChanged != null)
					{
						this.OnActiveChanged(this, new EventArgs());
					}
				}
			}
		}
	}


	/// <summary>
	/// Groups several company callouts, such as companies sharing one map point.
	/// </summary>
	public class CallOutMultipleViewModel:BaseViewModel
    {
		public CallOutMultipleViewModel(List<CallOutViewModel> empresas) : base(null)
        {
			this.Empresas = empresas;
        }
		public CallOutMultipleViewModel() : base(null)
		{
			Empresas = new List<CallOutViewModel>();
		}

		public List<CallOutViewModel> Empresas { get; set; }
    }

	public class CallOutViewModel : BaseViewModel
	{
        public CallOutViewModel(string id, string nif,string nombre,string provincia,Xamarin.Forms.Maps.Position position, string sector,string workers,string sales) : base(null)
        {
            this.Id = id;
			this.Name = nombre;
			this.NIF = nif;
			this.Provincia = provincia;
            // Address holds the coordinates as text, e.g. latitude 40.4 and longitude -3.7 give
            // "(40.4,-3.7)".
            this.Address = $"({position.Latitude},{position.Longitude})";
            this.CompanyLocation = position;
			this.Sector = sector;
			this.Workers = workers;
			this.Sales = sales;
        }
		/// <summary>
		/// Id, Address, Sector, Workers and Sales stay null here, and CompanyLocation keeps its
		/// default value.
		/// </summary>
		public CallOutViewModel(string nif,string nombre,string provincia) : base(null)
		{
			this.Name = nombre;
			this.NIF = nif;
			this.Provincia = provincia;
			
		}

		public CallOutViewModel() : base(null)
		{

		}

		public string Id { get; set; }
		public string Name { get; set; }
		public string Address { get; set; }
        public string NIF { get; set;}
		public Xamarin.Forms.Maps.Position CompanyLocation { get; set; }
		public string Provincia { get; set; }
		public string Sector { get; set; }
		public string Workers { get; set; }
		public string Sales { get; set; }
	}

	public class AdministratorBrowseResultViewModel : Admin.IAdminResultViewModel
	{
		public AdministratorBrowseResultViewModel(CyvoVik.XForms.Data.Interfaces.Browser.AdministratorBrowse.Model.AdministratorListItem source, string searchTerm)
		{
            this.Name = source.Nombre;
			// FormattedName is produced by FormattedMatchTextGenerator from the administrator name
			// and the search term given by the caller.
			this.FormattedName = FormattedMatchTextGenerator.GenerateFormattingForAdministrator(source.Nombre, searchTerm);
			this.Source = source;
		}
		#region Properties
        public string Name { get; private set; }
		public Xamarin.Forms.FormattedString FormattedName { get; private set; }
		public CyvoVik.XForms.Data.Interfaces.Browser.AdministratorBrowse.Model.AdministratorListItem Source { get; private set; }
        public bool Logo_Partner { get; private set; }
        /// <summary>
        /// Returns the small partner logo when Logo_Partner is true, otherwise the administrator
        /// browser icon.
        /// </summary>
        public Xamarin.Forms.ImageSource Image
		{
			get
			{
				if (this.Logo_Partner)
				{
					return Statics.PartnerImagesProvider.SmallLogo;
				}

				return Statics.ImageNames.ADMINISTRATOR_BROWSER_ICON;
			}
		}
		#endregion
	}
}
