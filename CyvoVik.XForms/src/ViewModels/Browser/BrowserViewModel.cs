/*
 * Holds the province list shared by the browse screens and creates the company, administrator and
 * location child view models, passing itself to the first two. Provinces come from UserInfo when
 * it already has more than one; otherwise they come from ProvincesService, which also refreshes
 * UserInfo. The constructor starts Load without awaiting it, so the children are created before
 * the provinces arrive.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;
using System.Linq;
using CyvoVik.XForms.Data.Interfaces.Advertising;
using CyvoVik.XForms.Data.Interfaces.Provinces.Model;
using CyvoVik.XForms.Localization;
using static CyvoVik.XForms.Data.Services;
using CyvoVik.XForms.Statics;
using CyvoVik.XForms.Utils.Enum;

namespace CyvoVik.XForms.ViewModels.Browser
{
	public class BrowserViewModel : Base.BaseViewModel
    {
        /// <summary>
        /// When set, a failed or empty province fetch leaves the list empty without showing a
        /// popup.
        /// </summary>
        readonly bool ignoreError;

		private IList<Province> provinces;
		public IList<Province> Provinces
		{
			get => provinces;
			set
			{
                SetProperty(ref provinces, value);
                RaisePropertyChanged(nameof(IsProvinceVisible));
			}
		}

		/// <summary>
		/// The picker shows only with two or more provinces; a single province or a null list hides
		/// it.
		/// </summary>
		public bool IsProvinceVisible
		{
			get
			{
				if (provinces == null)
					return false;
				return provinces.Count > 1;
			}
		}

		public CompanyBrowseViewModel CompanyBrowseViewModel { get; private set; }
        public AdministratorBrowseViewModel AdministratorBrowseViewModel { get; private set; }
        public LocationBrowseViewModel LocationBrowseViewModel { get; private set; }

		public BrowserViewModel(bool silentError = false) : base(null)
		{
            ignoreError = silentError;
			Load();

			this.CompanyBrowseViewModel = new CompanyBrowseViewModel(this);
			this.AdministratorBrowseViewModel = new AdministratorBrowseViewModel(this);
			this.LocationBrowseViewModel = new LocationBrowseViewModel();
		}

		public async void Load()
		{
			await LoadProvinceFiltersAsync();
		}

		public async Task LoadProvinceFiltersAsync()
		{
			if (UserInfo.Provinces != null
				&& UserInfo.Provinces.Count > 1)
			{
				Provinces = UserInfo.Provinces;
			}
			else
			{
				// Retrieve from web service
				GetProvinces(silent: false);
			}
		}

        /// <summary>
        /// Any exception or an empty list ends with Provinces set to an empty list, and the popup
        /// appears unless ignoreError or silent is set. A list with one entry is stored but still
        /// hides the picker.
        /// </summary>
        public async Task GetProvinces(bool silent = false)
        {
            IsBusy = true;
            try
            {
                UserInfo.Provinces = await ProvincesService.GetAllAsync();


                if (UserInfo.Provinces.Count > 0)
                {
                    Provinces = UserInfo.Provinces;
                    IsBusy = false;
                    return;
                }

            }
            catch (Exception )
            {

            }

            Provinces = new List<Province>();

            if (!(ignoreError || silent))
            {
                App.Current.ShowPopUp(TextResources.Global_Error,
                                            TextResources.Province_Picker_Error_Loading,
                                            TextResources.Accept);
            }
            
            IsBusy = false;

        }

		/// <summary>
		/// Unlike GetProvinces, a failure here always shows a popup, whatever ignoreError says.
		/// </summary>
		public async Task LoadCountryFiltersAsync()
		{
            IsBusy = true;
			try
			{
				await CountriesService.GetAllAsync();
			}
			catch (Exception )
			{
				App.Current.ShowPopUp(TextResources.Global_Error,
											TextResources.Country_Picker_Error_Loading,
											TextResources.Accept);
			}
			finally
			{
				IsBusy = false;
			}
		}
    }
}
