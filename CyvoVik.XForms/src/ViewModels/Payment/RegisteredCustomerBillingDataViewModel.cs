/*
 * Backs a billing-data form for a logged-in customer making a purchase. It prefills name, surname
 * and email from the session, loads the province and country lists, and tracks separate completion
 * flags for the personal and billing parts of the form before sending the data to the user
 * service. Several async jobs can run at once, so each keeps its own loading flag and UpdateIsBusy
 * folds them into IsBusy. Province and country choices are held as objects for the pickers and
 * copied as codes into Provincia and Pais, and those codes are what SetBillingInfoAsync sends.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

using CyvoVik.XForms.Data.Exceptions;
using CyvoVik.XForms.Data.Interfaces.Provinces.Model;
using CyvoVik.XForms.Data.Interfaces.Company.Model;
using static CyvoVik.XForms.Data.Services;
using CyvoVik.XForms.ViewModels.Base;
using CyvoVik.XForms.Utils;
using System.Linq;
using CyvoVik.XForms.Statics;
using CyvoVik.XForms.Data.Interfaces.Countries.Model;
using CyvoVik.XForms.Data.Interfaces.User.Model;

namespace CyvoVik.XForms.ViewModels.Payment
{
	public class RegisteredCustomerBillingDataViewModel : BaseViewModel
	{
		/// <summary>
		/// Each concurrent job has its own flag, and IsBusy is true while any of them is set.
		/// </summary>
		bool mLoadingProvinces;
		bool mLoadingCountries;
		bool mLoadingCompanyInfo;
		bool mSettingBillingInfo;

		IList<Province> provinces;
		IList<Country> countries;
		
		string mNombre;
		string mApellido;
		string mTelefono;
		string mEmail;
		string mPassword;
		string mNIF;
		string mEmpresa;
		string mDomicilio;
		string mLocalidad;
		string mCodigoPostal;
		string mProvincia;
		string mPais;
		Province mSelectedProvince;
		Country mSelectedCountry;
		bool mPrivacyTermsAccepted;

		/// <summary>
		/// The three loads start without being awaited, so the constructor returns before the lists
		/// arrive. NIF is still unset here, so LoadCompanyDataAsync returns at once without calling
		/// the service.
		/// </summary>
		public RegisteredCustomerBillingDataViewModel(PurchaseItemData itemData, PurchaseMode purchaseOption) : base(null)
		{
			ItemData = itemData;
			PurchaseOption = purchaseOption;

			this.Nombre = UserInfo.SessionData.NOMBRE;
			this.Apellido = UserInfo.SessionData.APELL;
			this.Email = UserInfo.SessionData.EMAIL;

			LoadProvinceFiltersAsync();
			LoadCountryFiltersAsync();
            LoadCompanyDataAsync();
		}

		public PurchaseItemData ItemData { get; set; }

		public PurchaseMode PurchaseOption { get; set; }

		public IList<Province> Provinces           
		{
			get => provinces;
			set => SetProperty(ref provinces, value);
		}

		public IList<Country> Countries
		{
			get => countries;
			set => SetProperty(ref countries, value);
		}

		/// <summary>
		/// Each personal-data setter re-raises PersonalDataFormCompleted, and each billing setter
		/// below re-raises BillingFormCompleted, so bound controls refresh as the user types.
		/// </summary>
		public string Nombre
		{
			get => mNombre;
			set
			{
				SetProperty(ref mNombre, value);

				RaisePropertyChanged(() => this.PersonalDataFormCompleted);
			}
		}

		public string Apellido
		{
			get => mApellido;
			set
			{
				SetProperty(ref mApellido, value);

				RaisePropertyChanged(() => this.PersonalDataFormCompleted);
			}
		}

		public string Telefono
        {
            get => mTelefono;
            set
            {
				SetProperty(ref mTelefono, value);

				RaisePropertyChanged(() => this.PersonalDataFormCompleted);
			}
        }

		public string Email
		{
			get => mEmail;
			set 
			{
				SetProperty(ref mEmail, value);

				RaisePropertyChanged(() => this.PersonalDataFormCompleted);
			}
		}

		string Password
		{
			get => mPassword;
			set 
			{
				SetProperty(ref mPassword, value);

				RaisePropertyChanged(() => this.BillingFormCompleted);
			}
		}

		public string NIF
		{
			get => mNIF;
			set 
			{
				SetProperty(ref mNIF, value);

				RaisePropertyChanged(() => this.BillingFormCompleted);
			}
		}

		public string Empresa
		{
			get => mEmpresa;
			set 
			{
				SetProperty(ref mEmpresa, value);

				RaisePropertyChanged(() => this.BillingFormCompleted);
			}
		}

		public string Domicilio
		{
			get => mDomicilio;
			set 
			{
				SetProperty(ref mDomicilio, value);

				RaisePropertyChanged(() => this.BillingFormCompleted);
			}
		}

		public string Localidad
		{
			get => mLocalidad;
			set 
			{
				SetProperty(ref mLocalidad, value);

				RaisePropertyChanged(() => this.BillingFormCompleted);
			}
		}

		public string CodigoPostal
		{
			get => mCodigoPostal;
			set 
			{
				SetProperty(ref mCodigoPostal, value);

				RaisePropertyChanged(() => this.BillingFormCompleted);
			}
		}

		public string Provincia
		{
			get => mProvincia;
			set 
			{
				SetProperty(ref mProvincia, value);

				RaisePropertyChanged(() => this.BillingFormCompleted);
			}
		}

		public string Pais
		{
			get => mPais;
			set 
			{
				SetProperty(ref mPais, value);

				RaisePropertyChanged(() => this.BillingFormCompleted);
			}
		}
	
		/// <summary>
		/// Setting a province also writes its Codigo into Provincia, or an empty string when the
		/// province is cleared, so the code sent with the billing info follows the picker.
		/// </summary>
		public Province SelectedProvince
		{
			get => mSelectedProvince;
			set
			{
				SetProperty(ref mSelectedProvince, value);

				if (value != null)
				{
					this.Provincia = value.Codigo;
				}
				else
				{
					this.Provincia = string.Empty;
				}

				RaisePropertyChanged(() => this.BillingFormCompleted);
			}
		}

		public Country SelectedCountry
		{
			get => mSelectedCountry;
			set
			{
				SetProperty(ref mSelectedCountry, value);

				if (value != null)
				{
					this.Pais = value.Codigo;
				}
				else
				{
					this.Pais = string.Empty;
				}

				RaisePropertyChanged(() => this.BillingFormCompleted);
			}
		}

		public bool PrivacyTermsAccepted
		{
			get => mPrivacyTermsAccepted;
			set
			{
				SetProperty(ref mPrivacyTermsAccepted, value);

				RaisePropertyChanged(() => this.BillingFormCompleted);
			}
		}

		/// <summary>
		/// Nombre, Apellido and Telefono only need to be non-empty, while Email must match the
		/// address pattern passed to Validate.
		/// </summary>
		public bool PersonalDataFormCompleted
		{
			get
			{
				return (!string.IsNullOrEmpty(this.Nombre) &&
					!string.IsNullOrEmpty(this.Apellido) &&
					this.Email.Validate("^[\\w!#$%&'*+\\-/=?\\^_`{|}~]+(\\.[\\w!#$%&'*+\\-/=?\\^_`{|}~]+)*@((([\\-\\w]+\\.)+[a-zA-Z]{2,4})|(([0-9]{1,3}\\.){3}[0-9]{1,3}))$") &&
					!string.IsNullOrEmpty(this.Telefono));
			}
		}

		/// <summary>
		/// Country and province are checked through the selected objects rather than the Provincia
		/// and Pais strings. Empresa is not required.
		/// </summary>
		public bool BillingFormCompleted
		{
			get
			{
				return (!string.IsNullOrEmpty(this.NIF) &&
					!string.IsNullOrEmpty(this.Domicilio) &&
					!string.IsNullOrEmpty(this.Localidad) &&
					!string.IsNullOrEmpty(this.CodigoPostal) &&
					this.SelectedCountry != null &&
					this.SelectedProvince != null &&
					this.PrivacyTermsAccepted);
			}
		}

		async Task LoadProvinceFiltersAsync()
		{
			var webService = ProvincesService;

			this.mLoadingProvinces = true;

			UpdateIsBusy();

			try
			{
				this.Provinces = await webService.GetAllAsync();

				return;
			}
			catch (Exception)
			{
				// On failure the list becomes empty rather than null, so pickers and the later
				// FirstOrDefault lookups in LoadCompanyDataAsync still have a list to work with.
				this.Provinces = new List<Province>();
			}
			finally
			{
				this.mLoadingProvinces = false;

				UpdateIsBusy();
			}
		}

		async Task LoadCountryFiltersAsync()
		{
			var webService = CountriesService;

			this.mLoadingCountries = true;

			UpdateIsBusy();

			try
			{
				this.Countries = await webService.GetAllAsync();
				// Preselects the country whose upper-cased Literal is "ESPAÑA". When none matches,
				// SelectedCountry becomes null and BillingFormCompleted stays false.
				this.SelectedCountry = Countries.FirstOrDefault(x => x.Literal.ToUpper() == "ESPAÑA");

				return;
			}
			catch (Exception)
			{
				this.Countries = new List<Country>();
			}
			finally
			{
				this.mLoadingCountries = false;

				UpdateIsBusy();
			}
		}

		/// <summary>
		/// For example, if provinces have arrived but countries are still loading,
		/// mLoadingCountries keeps IsBusy true; IsBusy turns false only when the last flag clears.
		/// The lock puts the read of all four flags and the write to IsBusy in one step.
		/// </summary>
		void UpdateIsBusy()
		{
			lock (this)
			{
				this.IsBusy = (this.mLoadingProvinces || this.mLoadingCountries || this.mLoadingCompanyInfo || this.mSettingBillingInfo);
			}
		}

		/// <summary>
		/// Returns true only when the service call completes; every failure returns false. An
		/// HttpInternalServerErrorException shows its own message. Another BaseWebServiceException
		/// shows the generic translated message only when HasToast is false. Any other exception
		/// always shows the generic message.
		/// </summary>
		public async Task<bool> SetBillingInfoAsync(CancellationToken? cancellationToken = default(CancellationToken?))
		{
			var userService = UserService;

			try
			{
				this.mSettingBillingInfo = true;

				UpdateIsBusy();

				// Empresa fills both Company and BusinessName, AcceptMailing is always false, and
				// the contract type comes from the purchase option passed in.
				var billingInfo = new BillingInfo()
				{
					FirstName = Nombre,
					LastName = Apellido,
					Email = Email,
					NIF = NIF,
					Company = Empresa,
					BusinessName = Empresa,
					PhoneNumber = Telefono,
					Address = Domicilio,
					PostCode = CodigoPostal,
					City = Localidad,
					Province = Provincia, 
					Country = Pais,
					AcceptConditions = PrivacyTermsAccepted,
					AcceptMailing = false,
					ContractType = PurchaseOption.ContractType
				};

				await userService.SetBillingInfoAsync(billingInfo, cancellationToken);

				return true;
			}
			catch (HttpInternalServerErrorException e)
			{
				Toast.ShowPopUp(e.Message, true);

				return false;
			}
			catch (BaseWebServiceException e)
			{
				if (!e.HasToast)
				{
					Toast.ShowPopUp(CyvoVik.XForms.Data.Services.LocalizationService.Translate("BillingDataUpdateError"), true);
				}

				return false;
			}
			catch 
			{
				Toast.ShowPopUp(CyvoVik.XForms.Data.Services.LocalizationService.Translate("BillingDataUpdateError"), true);

				return false;
			}
			finally
			{
				this.mSettingBillingInfo = false;

				UpdateIsBusy();
			}
		}

        /// <summary>
        /// Looks up company details by NIF and fills company name, address, town, postcode,
        /// province and country from InfoExtra. Provinces and Countries must already be loaded for
        /// the lookups. Exceptions reach the caller after the loading flag is cleared. With an
        /// empty NIF the method does nothing.
        /// </summary>
        public async Task LoadCompanyDataAsync(CancellationToken? cancellationToken = default(CancellationToken?))
        {
			var companiesService = CompanyDetailService;

            if (!string.IsNullOrEmpty(this.NIF))
            {
                try
                {
                    this.mLoadingCompanyInfo = true;

                    UpdateIsBusy();

                    var companyResult = await companiesService.GetCardInfo(this.NIF);

					CompanyTagData.InfoExtra infoExtra = companyResult.Etiqueta.Interno.InfoExtra;

					Empresa = infoExtra.Denominacion;
					Domicilio = infoExtra.Direccion;
					Localidad = infoExtra.Localidad;
					CodigoPostal = infoExtra.CP;

					SelectedProvince = Provinces.FirstOrDefault(x => x.Codigo == infoExtra.Cod_Provincia);

					// When the company's country code matches no loaded country, the "ESPAÑA"
					// entry is used instead, as in LoadCountryFiltersAsync.
					Country pais = Countries.FirstOrDefault(x => x.Codigo == infoExtra.Cod_Pais);

					if (pais == null)
					{
						pais = Countries.FirstOrDefault(x => x.Literal.ToUpper() == "ESPAÑA");
					}

					SelectedCountry = pais;

                    return;
                }
                catch
                {
                    throw;
                }
                finally
                {
                    this.mLoadingCompanyInfo = false;

                    UpdateIsBusy();
                }
            }
        }
    }
}
