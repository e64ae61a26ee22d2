/*
 * Holds one administrator's card for display and the actions on it. The full constructor chains
 * down through the others, sets the surveillance flag from the card, turns each Agrupacion group
 * into an InfoGroup block, and applies the card's ad setting. Report and purchase loading set
 * IsBusy for the length of the call and rethrow failures. Surveillance changes go through the
 * service and update the flag only when the service reports success. Name, taken from the list
 * item, is the key sent to every service call.
 */
using CyvoVik.XForms.Data.Interfaces.Admin.Model;
using CyvoVik.XForms.Data.Interfaces.Advertising;
using CyvoVik.XForms.Data.Interfaces.Browser.AdministratorBrowse.Model;
using CyvoVik.XForms.Data.Interfaces.GenericValueStructure;
using CyvoVik.XForms.Data.Interfaces.Payment.Model;
using CyvoVik.XForms.Data.Interfaces.Surveillance;
using static CyvoVik.XForms.Data.Services;
using CyvoVik.XForms.Localization;
using CyvoVik.XForms.Pages.Admin;
using CyvoVik.XForms.Statics;
using CyvoVik.XForms.Utils.Enum;
using CyvoVik.XForms.ViewModels.Base;
using CyvoVik.XForms.ViewModels.InfoBlocks;
using CyvoVik.XForms.ViewModels.Payment;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace CyvoVik.XForms.ViewModels.Admin
{
    public class AdminViewModel : BaseViewModel
    {
        public AdministratorListItem AdministratorItem { get; private set; }


        private bool mIsBannerVisible;
        /// <summary>
        /// Set through SetProperty so the view gets notified; ProcessAds is its only writer here.
        /// </summary>
        public bool IsBannerVisible
        {
            get { return mIsBannerVisible; }
            set { SetProperty(ref mIsBannerVisible, value); }
        }

        public AdminViewModel()
        {
            Blocks = new List<InfoGroup>();
        }

        public AdminViewModel(AdministratorListItem source)
        {
            Blocks = new List<InfoGroup>();
            AdministratorItem = source;
        }

        /// <summary>
        /// Runs after the chained constructors, so AdministratorItem, IsInSurveillance and an empty
        /// Blocks list are already set. Blocks are added in the order the card lists its groups.
        /// </summary>
        public AdminViewModel(AdministratorListItem source, AdminCardResult admin)
            : this(source, admin.IsSurveillance)
        {

            foreach (ValueGroup t in admin.FICHA_ADMINISTRADORES.Agrupacion)
            {
                var group = InfoBlocksBuilder.Build(t);
                Blocks.Add(group);
            }

            ProcessAds(admin);
        }

        public AdminViewModel(AdministratorListItem source, bool surveillance) : this(source)
        {
            IsInSurveillance = surveillance;
        }

        /// <summary>
        /// Null when the view model was built without a source item; the service calls below then
        /// get a null name.
        /// </summary>
        public string Name
        {
            get { return AdministratorItem?.Nombre; }
        }

        public IList<InfoGroup> Blocks { get; set; }

        /// <summary>
        /// A return description different from UserInfo.DEFAULT_RESPONSE is shown as a toast.
        /// Errors reach the caller after IsBusy is reset.
        /// </summary>
        public async Task<AdminReportViewModel> GetAdminReportAsync(PurchaseItem purchaseItem, System.Threading.CancellationToken? cancellationToken = null)
        {
            IsBusy = true;
            try
            {
                AdminReportResult result = await AdminService.GetReportInfo(Name, purchaseItem, cancellationToken);

                ProcessAds(result);

                var ret = new AdminReportViewModel(AdministratorItem, result);

                if (result.Control.Des_Retorno != UserInfo.DEFAULT_RESPONSE)
                    Toast.ShowPopUp(result.Control.Des_Retorno, false);

                return ret;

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
        /// A plain auto-property, so changes made through the methods below raise no notification
        /// to bound views.
        /// </summary>
        public bool IsInSurveillance { get; set; }

        /// <summary>
        /// Returns the state after the call: true when the service answers Resultado 1 or when the
        /// flag was already true. Any other answer or an exception leaves the flag as it was.
        /// </summary>
        private async Task<bool> AddSurveillance()
        {
            try
            {
                var result = await SurveillanceService.AddAsync(Name, SurveillanceTypeEnum.Administrator);
                if (result.Control.Resultado == 1)
                    IsInSurveillance = true;
            }
            catch (Exception)
            {
            }
            return IsInSurveillance;
        }

        /// <summary>
        /// Mirrors AddSurveillance: Resultado 1 clears the flag, and any other answer or an
        /// exception keeps it.
        /// </summary>
        private async Task<bool> RemoveSurveillance()
        {
            try
            {
                var result = await SurveillanceService.DeleteAsync(Name, SurveillanceTypeEnum.Administrator);
                if (result.Control.Resultado == 1)
                    IsInSurveillance = false;
            }
            catch (Exception)
            {
            }
            return IsInSurveillance;
        }

        /// <summary>
        /// This is async void, so callers can't await the change or learn when IsInSurveillance has
        /// been updated. Asking for the state already held does nothing.
        /// </summary>
        public async void ChangeSurveillanceStatus(bool isInSurveillance)
        {
            if(IsInSurveillance != isInSurveillance)
            {
                if (isInSurveillance)
                    await AddSurveillance();
                else
                    await RemoveSurveillance();
            }
        }

        /// <summary>
        /// Gives null when the service returns null. Exceptions propagate after IsBusy is reset.
        /// </summary>
        public async Task<PurchaseInfoViewModel> GetPurchaseInfoViewModelAsync(System.Threading.CancellationToken? cancellationToken = null)
        {
            PurchaseInfoViewModel ret = null;
            IsBusy = true;
            try
            {
                var purchaseResult = await PaymentService.GetAdministratorReportPurchaseInfoAsync(Name, cancellationToken);

                if (purchaseResult != null)
                    ret = new PurchaseInfoViewModel(purchaseResult);

            }
            catch
            {
                throw;
            }
            finally
            {
                IsBusy = false;
            }

            return ret;
        }

        /// <summary>
        /// Only the card's Publi decides the banner: No_Publi and Inters hide it, Banner shows it,
        /// and Inters also shows an interstitial ad at once. Any other value leaves the banner as
        /// it was.
        /// </summary>
        private void ProcessAds(AdminCardResult result)
        {
            switch (result.FICHA_ADMINISTRADORES.Interno.Publi)
            {
                case AdType.No_Publi:
                    IsBannerVisible = false;
                    break;
                case AdType.Banner:
                    IsBannerVisible = true;
                    break;
                case AdType.Inters:
                    IsBannerVisible = false;
                    AdService.ShowIntersticial();
                    break;
            }
        }

        private void ProcessAds(AdminReportResult result)
        {
        }
    }
}
