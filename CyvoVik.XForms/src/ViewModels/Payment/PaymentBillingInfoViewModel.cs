/*
 * Holds the billing details a user enters during payment and reports when they are complete enough
 * to continue. Each setter stores its value through SetProperty and then raises a change for
 * PayInfoTwoCompleted, so a bound view re-evaluates completeness after every edit. The constructor
 * starts loading the province and country lists from the shared services. Provinces and Countries
 * stay null until each load finishes. A failed load leaves an empty list rather than null.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using static CyvoVik.XForms.Data.Services;
using CyvoVik.XForms.Data.Interfaces.Provinces.Model;
using CyvoVik.XForms.Data.Interfaces.Countries.Model;
using CyvoVik.XForms.ViewModels.Base;

namespace CyvoVik.XForms.ViewModels.Payment
{
    public class PaymentBillingInfoViewModel : BaseViewModel
    {
        private string mNIF;
        private string mEmpresa;
        private string mDomicilio;
        private string mLocalidad;
        private string mCodigoPostal;
        private string mProvincia;
        private string mPais;

        private Province mSelectedProvince;
        private Country mSelectedCountry;

        private IList<Province> provinces;

        private IList<Country> countries;


        /// <summary>
        /// The base class receives null here. Both loads start in this constructor and run
        /// concurrently, but their tasks are not kept, so nothing that creates this object can
        /// await them.
        /// </summary>
        public PaymentBillingInfoViewModel() : base(null)
        {
            LoadProvinceFiltersAsync();
            LoadCountryFiltersAsync();
        }

        #region Properties

        public string NIF
        {
            get { return mNIF; }

            set
            {
                SetProperty(ref mNIF, value, "NIF");
                RaisePropertyChanged(() => PayInfoTwoCompleted);
            }
        }

        public string Empresa
        {
            get { return mEmpresa; }

            set
            {
                SetProperty(ref mEmpresa, value, "Empresa");
                RaisePropertyChanged(() => PayInfoTwoCompleted);
            }
        }

        public string Domicilio
        {
            get { return mDomicilio; }

            set
            {
                SetProperty(ref mDomicilio, value, "Domicilio");
                RaisePropertyChanged(() => PayInfoTwoCompleted);
            }
        }

        public string Localidad
        {
            get { return mLocalidad; }

            set
            {
                SetProperty(ref mLocalidad, value, "Localidad");
                RaisePropertyChanged(() => PayInfoTwoCompleted);
            }
        }

        public string CodigoPostal
        {
            get { return mCodigoPostal; }

            set
            {
                SetProperty(ref mCodigoPostal, value, "CodigoPostal");
                RaisePropertyChanged(() => PayInfoTwoCompleted);
            }
        }

        /// <summary>
        /// The free-text Provincia and Pais values are not part of the completeness check, which
        /// uses SelectedProvince and SelectedCountry instead. These setters still raise the
        /// PayInfoTwoCompleted change.
        /// </summary>
        public string Provincia
        {
            get { return mProvincia; }

            set
            {
                SetProperty(ref mProvincia, value, "Provincia");
                RaisePropertyChanged(() => PayInfoTwoCompleted);
            }
        }

        public string Pais
        {
            get { return mPais; }

            set
            {
                SetProperty(ref mPais, value, "Pais");
                RaisePropertyChanged(() => PayInfoTwoCompleted);
            }
        }

        /// <summary>
        /// A province and a country must both be selected for PayInfoTwoCompleted to be true; a
        /// null selection keeps it false.
        /// </summary>
        public Province SelectedProvince
        {
            get { return mSelectedProvince; }
            set
            {
                SetProperty(ref mSelectedProvince, value, "SelectedProvince");
                RaisePropertyChanged(() => PayInfoTwoCompleted);
            }
        }

        public Country SelectedCountry
        {
            get { return mSelectedCountry; }
            set
            {
                SetProperty(ref mSelectedCountry, value, "SelectedCountry");
                RaisePropertyChanged(() => PayInfoTwoCompleted);
            }
        }

        public IList<Province> Provinces
        {
            get { return provinces; }

            set
            {
                SetProperty(ref provinces, value, "Provinces");
            }
        }

        public IList<Country> Countries
        {
            get { return countries; }

            set
            {
                SetProperty(ref countries, value, "Countries");
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Sets IsBusy for the duration of the call and clears it in the finally block, whether the
        /// service returns or throws.
        /// </summary>
        public async Task LoadProvinceFiltersAsync()
        {
            IsBusy = true;

            try
            {

                Provinces = await ProvincesService.GetAllAsync();
            }
            catch (Exception)
            {
                // Any exception from the service is swallowed and replaced with an empty list, so
                // a bound picker shows no items instead of receiving null.
                Provinces = new List<Province>();
            }
            finally
            {
                IsBusy = false;
            }
        }

        public async Task LoadCountryFiltersAsync()
        {
            IsBusy = true;

            try
            {

                Countries = await CountriesService.GetAllAsync();
            }
            catch (Exception)
            {
                Countries = new List<Country>();
            }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// True only when NIF, Empresa, Domicilio, Localidad and CodigoPostal are all non-empty and
        /// both selections are set. A CodigoPostal of " " passes, because IsNullOrEmpty does not
        /// treat spaces as empty, while "" fails.
        /// </summary>
        public bool PayInfoTwoCompleted
        {
            get
            {
                if (String.IsNullOrEmpty(NIF) || String.IsNullOrEmpty(Empresa) || String.IsNullOrEmpty(Domicilio) || String.IsNullOrEmpty(Localidad)
                    || String.IsNullOrEmpty(CodigoPostal) || SelectedCountry == null || SelectedProvince == null)
                {
                    return false;
                }

                return true;
            }
        }

        #endregion

    }
}
