/*
 * Backs the company detail screen. It is built from a list item and, optionally, a fetched card.
 * The card's value groups become info blocks, the first phone, address, fax, email and web value
 * become a Contact, and the card's ad type sets banner or interstitial display. Further methods
 * fetch purchase info and reports, email or download a report, list similar companies, share,
 * export the contact, and toggle favourites and surveillance. Every async service method sets
 * IsBusy and clears it in finally, even when the call throws. All service calls use
 * CompanyItem.NIF, which SetCorrectNIF can replace.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Threading;
using CyvoVik.XForms.Data.Interfaces.Payment.Model;
using static CyvoVik.XForms.Data.Services;
using CyvoVik.XForms.Data.Interfaces.Company.Model;
using CyvoVik.XForms.Data.Interfaces.Company;
using CyvoVik.XForms.Data.Interfaces.Browser.LocationBrowse.Model;
using CyvoVik.XForms.Localization;
using CyvoVik.XForms.ViewModels.Browser;
using CyvoVik.XForms.ViewModels.Company;
using CyvoVik.XForms.ViewModels.Base;
using CyvoVik.XForms.Data.Interfaces.Platform;
using CyvoVik.XForms.Data.Interfaces.GenericValueStructure;
using CyvoVik.XForms.ViewModels.Payment;
using CyvoVik.XForms.ViewModels.InfoBlocks;
using CyvoVik.XForms.Pages.Company;
using CyvoVik.XForms.Data.Interfaces;
using Plugin.Share.Abstractions;
using Plugin.Share;
using CyvoVik.XForms.Data.Interfaces.Browser.LocationBrowse;
using CyvoVik.XForms.Data.Interfaces.Bookmark;
using CyvoVik.XForms.Statics;
using CyvoVik.XForms.Data.Interfaces.Surveillance;
using Xamarin.Forms;
using CyvoVik.XForms.Data.Interfaces.Common.Model;
using CyvoVik.XForms.Data.Interfaces.Advertising;

namespace CyvoVik.XForms.ViewModels.Company
{
    public class CompanyViewModel : BaseViewModel, ICompanyResultViewModel
    {
        /// <summary>
        /// Backing field for IsBannerVisible; ProcessAds writes it through the property so change
        /// notification fires.
        /// </summary>
        private bool mIsBannerVisible = false;
        private bool isInFavourites;
        /// <summary>
        /// Public delegate fields raised by the IsInFavourites setter with the new value, even when
        /// the value has not changed.
        /// </summary>
        public EventHandler<bool> IsInFavouritesChanged;
        private bool isInSurveillance;
        public EventHandler<bool> IsInSurveillanceChanged;

        /// <summary>
        /// If the item has no name, its NIF is written into the passed item's Nombre, so Name shows
        /// the NIF. The caller's object is changed too.
        /// </summary>
        public CompanyViewModel(CompanyListItem companyItem) : base ()
        {
            this.InfoElements = new List<IInfoElement>();
            this.CompanyItem = companyItem;
            if (String.IsNullOrEmpty(this.CompanyItem.Nombre))
                companyItem.Nombre = companyItem.NIF;
        }

        public CompanyViewModel(CompanyListItem companyItem, CompanyCardResult company) : this(companyItem)
        {
            // These lines read company.Etiqueta.Interno without a null check, so the card must
            // carry that data. The check below only guards the grouping loop. Setting the two
            // flags here runs their setters, but no handler can be attached yet.
            this.SetCorrectNIF(company.Etiqueta.Interno.InfoExtra.NIF);
            IsInSurveillance = company.Etiqueta.Interno?.Vigilancia == "1";
            IsInFavourites = company.Etiqueta.Interno?.Favoritos == "1";
            this.Filters = company.Etiqueta.Interno.Filtros;

            if (company != null && company.Control != null && company.Etiqueta != null)
            {
                // One info element is built per value group, kept in server order.
                foreach (var group in company.Etiqueta.Agrupacion)
                {
                    var infoGroup = InfoBlocksBuilder.Build(group);
                    this.InfoElements.Add(infoGroup);
                }

                // Runs after the blocks so Contact reflects the same groups; it replaces any
                // earlier Contact.
                RecognizeStaticInfo(company.Etiqueta.Agrupacion);
            }
            // May show an interstitial ad while the view model is still being constructed.
            ProcessAds(company.Etiqueta);
        }

        /// <summary>
        /// Only set by the two-argument constructor; GetTwins sends it to the twins service.
        /// </summary>
        private CompanyTagData.Filter Filters { get; set; }

        /// <summary>
        /// Refetches the card for the current NIF with no cancellation token. The new list is
        /// assigned only at the end, so the old blocks stay until the fetch finishes. A response
        /// without Control or Etiqueta leaves an empty list.
        /// </summary>
        public async Task UpdateCard()
        {
            var company = await CompanyDetailService.GetCardInfo(this.CompanyItem.NIF);

            var infoElements = new List<IInfoElement>();
            if (company != null && company.Control != null && company.Etiqueta != null)
            {
                foreach (var elem in company.Etiqueta.Agrupacion)
                {
                    var infoData = InfoBlocksBuilder.Build(elem);
                    infoElements.Add(infoData);
                }
                RecognizeStaticInfo(company.Etiqueta.Agrupacion);
            }
            // Ads are still processed when Control is missing, as long as Etiqueta exists.
            if (company?.Etiqueta != null)
                ProcessAds(company.Etiqueta);

            InfoElements = infoElements;
        }
        /// <summary>
        /// Besides returning the report model, this overwrites this.Contact with the report's
        /// contact values. A null report gives an empty model.
        /// </summary>
        public CompanyReportViewModel BuildReportModel(CompanyReportResult company)
        {
            var model = new CompanyReportViewModel();
            if (company != null && company.Control != null && company.Etiqueta != null)
            {
                foreach (var group in company.Etiqueta.Agrupacion)
                {
                    var infoGroup = InfoBlocksBuilder.Build(group);
                    model.InfoElements.Add(infoGroup);
                }

                RecognizeStaticInfo(company.Etiqueta.Agrupacion);
            }
            return model;
        }

        #region Contact

        /// <summary>
        /// True when any of phones, emails, addresses or web sites has an entry; faxes are ignored.
        /// Contact must already be set by RecognizeStaticInfo.
        /// </summary>
        public bool ContactIsValid
        {
            get
            {
                return (Contact.Phones?.Count > 0 ||
                        Contact.Emails?.Count > 0 ||
                        Contact.Addresses?.Count > 0 ||
                        Contact.WebSites?.Count > 0);
            }
        }

        private void RecognizeStaticInfo(IList<ValueGroup> groups)
        {
            // Flattens every group's parsed values into one lazy sequence, which each SearchValues
            // call below enumerates again.
            var allValuesWithoutGrouping = groups.SelectMany(x => x.Valores.ParsedData);

            this.Contact = new Contact()
            {
                Name = this.Name,
                Phones = this.SearchValues(allValuesWithoutGrouping, InfoBlocksBuilder.IsPhoneBlock),
                Addresses = this.SearchValues(allValuesWithoutGrouping, InfoBlocksBuilder.IsAddressBlock),
                Faxes = this.SearchValues(allValuesWithoutGrouping, InfoBlocksBuilder.IsFaxBlock),
                Emails = this.SearchValues(allValuesWithoutGrouping, InfoBlocksBuilder.IsEmailBlock),
                WebSites = this.SearchValues(allValuesWithoutGrouping, InfoBlocksBuilder.IsUrlBlock)
            };
        }
        #endregion

        /// <summary>
        /// Keeps only the first value the predicate accepts, so each returned list holds zero or
        /// one item. For example, two phone values give Phones = [first phone].
        /// </summary>
        private IList<string> SearchValues(IEnumerable<Value> allValuesWithoutGrouping, Func<Value, bool> comparer)
        {
            var values = new List<string>();
            var foundValue = allValuesWithoutGrouping.FirstOrDefault(x => comparer.Invoke(x));
            if (foundValue != null) values.Add(foundValue.Valor);
            return values;
        }

        public bool IsBannerVisible { get => mIsBannerVisible; set => SetProperty(ref mIsBannerVisible, value); }

        public string NIF => CompanyItem.NIF;
        /// <summary>
        /// Changes the shared CompanyItem, so NIF, Share and every later service call use the new
        /// value.
        /// </summary>
        public void SetCorrectNIF(string nif)
        {
            CompanyItem.NIF = nif;
        }
        public string Name => CompanyItem.Nombre;
        public Contact Contact { get; set; }
        public IList<IInfoElement> InfoElements { get; set; }
        public CompanyListItem CompanyItem { get; private set; }
        /// <summary>
        /// Returns null when the payment service returns nothing. Exceptions pass to the caller
        /// after IsBusy is cleared.
        /// </summary>
        public async Task<PurchaseInfoViewModel> GetPurchaseInfoViewModelAsync(CancellationToken? cancellationToken = default(CancellationToken?))
        {
            PurchaseInfoViewModel result = null;
            IsBusy = true;
            try
            {
                var purchaseInfo = await PaymentService.GetCompanyReportPurchaseInfoAsync(this.NIF, cancellationToken);
                if (purchaseInfo != null)
                {
                    result = new PurchaseInfoViewModel(purchaseInfo);
                }
            }
            catch
            {
                throw;
            }
            finally
            {
                IsBusy = false;
            }
            return result;
        }
        public async Task<CompanyReportViewModel> GetCompanyReportAsync(PurchaseItem purchaseItem, CancellationToken? cancellationToken = default(CancellationToken?))
        {
            CompanyReportViewModel result = null;
            IsBusy = true;
            try
            {
                // Ads are processed before the message toast and before the model is built from
                // the same report.
                var report = await CompanyDetailService.GetReportInfo(this.NIF, purchaseItem, cancellationToken);
                if (report?.Etiqueta != null)
                    this.ProcessAds(report.Etiqueta);

                if (report?.Control != null && report.Control.Des_Retorno != UserInfo.DEFAULT_RESPONSE)
                {
                    Toast.ShowPopUp(report.Control.Des_Retorno);
                }
                // A null report still gives an empty CompanyReportViewModel; as a side effect, a
                // valid one replaces Contact.
                result = this.BuildReportModel(report);
            }
            catch
            {
                throw;
            }
            finally
            {
                IsBusy = false;
            }
            return result;
        }

        /// <summary>
        /// Asks the service to email the report for the current NIF; failures reach the caller.
        /// </summary>
        public async Task EmailReport(CancellationToken? cancellationToken = default(CancellationToken?))
        {
            IsBusy = true;
            try
            {
                await CompanyDetailService.EmailReport(this.NIF, cancellationToken);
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
        public async Task DownloadReport(CancellationToken? cancellationToken = default(CancellationToken?))
        {
            IsBusy = true;
            try
            {
                await CompanyDetailService.DownloadReport(this.NIF);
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
        /// <summary>
        /// Companies found singly are added first, then companies inside each group, all flattened
        /// into one list. A null response or listing gives an empty result, not null.
        /// </summary>
        public async Task<IEnumerable<LocationBrowserResultViewModel>> GetTwins(CancellationToken? cancellationToken = default(CancellationToken?))
        {
            IsBusy = true;
            try
            {
                var twinsResponse = await LookingForTwinsService.GetTwinsList(this.Filters, cancellationToken);
                var twins = new List<LocationCompany>();
                if (twinsResponse != null && twinsResponse.Listado_Empresas != null)
                {
                    if (twinsResponse.Listado_Empresas.Lista_Empresas_Sencillo.Empresa_Encontrada != null)
                        twins.AddRange(twinsResponse.Listado_Empresas.Lista_Empresas_Sencillo.Empresa_Encontrada);
                    if (twinsResponse.Listado_Empresas.Lista_Empresas_Grupo.Grupo_Empresa != null)
                        twins.AddRange(twinsResponse.Listado_Empresas.Lista_Empresas_Grupo.Grupo_Empresa.SelectMany(x => x.Empresa_Encontrada));
                }
                var returnValue = new List<LocationBrowserResultViewModel>();
                foreach (var twin in twins)
                {
                    returnValue.Add(new LocationBrowserResultViewModel(twin));
                }
                return returnValue;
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

        public void Share()
        {
            // The shared text is the company URL built from the NIF; the title is the display
            // name, which may be the NIF.
            var shareMessage = new ShareMessage
            {
                Text = CyvoVik.XForms.ViewModels.Company.Share.ComposeCompanySharingUrl(this.NIF),
                Title = this.Name
            };
            CrossShare.Current.Share(shareMessage);
        }

        public void AddToAddressBook()
        {
            // Sends Contact as it is, so RecognizeStaticInfo must have run first.
            ContactService.PutContactInAddressBook(this.Contact);
        }

        public bool IsInFavourites
        {
            get => isInFavourites;
            // Always raises the change handler, even for an unchanged value. The catch blocks
            // below rely on this to push the current state back to listeners after a failure.
            set
            {
                isInFavourites = value;
                IsInFavouritesChanged?.Invoke(this, value);
            }
        }

        async Task AddToFavourites()
        {
            IsBusy = true;
            try
            {
                var result = await BookmarkService.AddCompanyBookmark(CompanyItem);
                // A result code of 1 means added; any other code leaves the company out of
                // favourites.
                IsInFavourites = result.Control.Resultado == 1;
                if (IsInFavourites)
                    Toast.ShowPopUp(TextResources.AddToFavouritesMessage);
            }
            catch(Exception)
            {
                // Reassigning the current value re-raises IsInFavouritesChanged, so a toggle that
                // tried to change snaps back.
                IsInFavourites = IsInFavourites;
            }finally
            {
                IsBusy = false;
            }

        }

        async Task RemoveFromFavourites()
        {
            IsBusy = true;
            try
            {
                var result = await BookmarkService.DeleteCompanyBookmark(NIF);
                // Inverted: code 1 means the delete worked, so the flag becomes false; any other
                // code keeps it true.
                IsInFavourites = !(result.Control.Resultado == 1);
                if(!isInFavourites)
                    Toast.ShowPopUp(TextResources.DeleteFromFavouritesMessage);
            }
            catch(Exception)
            {
                IsInFavourites = IsInFavourites;
            }finally
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// Does nothing when the requested state already matches. For example, if IsInFavourites is
        /// false and true is requested, only AddToFavourites runs. The add and remove methods catch
        /// their own exceptions.
        /// </summary>
        public async void ChangeFavouritesStatus(bool isInFavourites)
        {
            if (IsInFavourites != isInFavourites)
            {
                if (isInFavourites)
                    await AddToFavourites();
                else
                    await RemoveFromFavourites();
            }
        }

        public bool IsInSurveillance
        {
            get => isInSurveillance;
            // Same always-raise rule as IsInFavourites; the surveillance catch blocks use it to
            // restore listeners' state.
            set
            {
                isInSurveillance = value;
                IsInSurveillanceChanged?.Invoke(this, value);
            }
        }


        async Task AddToSurveillance()
        {
            IsBusy = true;
            try
            {
                var result = await SurveillanceService.AddAsync(this.NIF, SurveillanceTypeEnum.Company);
                // Code 1 means the company is now under surveillance; any other code leaves it
                // off.
                IsInSurveillance = result.Control.Resultado == 1;
                if (IsInSurveillance)
                    Toast.ShowPopUp(TextResources.AddToSurveillanceMessage);
            }
            catch (Exception)
            {
                IsInSurveillance = IsInSurveillance;
            }
            finally
            {
                IsBusy = false;
            }
        }

        async Task RemoveFromSurveillance()
        {
            IsBusy = true;
            try
            {
                var result = await SurveillanceService.DeleteAsync(this.NIF, SurveillanceTypeEnum.Company);
                // Code 1 on delete clears the flag; any other code keeps surveillance on.
                IsInSurveillance = !(result.Control.Resultado == 1);
                if (!isInSurveillance)
                    Toast.ShowPopUp(TextResources.DeleteFromSurveillanceMessage);
            }
            catch (Exception)
            {
                IsInSurveillance = IsInSurveillance;
            }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// Does nothing when the state already matches; otherwise adds or removes surveillance for
        /// the current NIF.
        /// </summary>
        public async void ChangeSurveillanceStatus(bool isInSurveillance)
        {
            if (IsInSurveillance != isInSurveillance)
            {
                if (isInSurveillance)
                    await AddToSurveillance();
                else
                    await RemoveFromSurveillance();
            }
        }
        /// <summary>
        /// No_Publi hides the banner, Banner shows it, and Inters hides it and shows a full-screen
        /// ad. Any other value leaves IsBannerVisible unchanged. result.Interno must be non-null.
        /// </summary>
        private void ProcessAds(CompanyTagData result)
        {
            switch (result.Interno.Publi)
            {
                case AdType.No_Publi:
                    this.IsBannerVisible = false;
                    break;
                case AdType.Banner:
                    this.IsBannerVisible = true;
                    break;
                case AdType.Inters:
                    this.IsBannerVisible = false;
                    AdService.ShowIntersticial();
                    break;
            }
        }
    }
}
