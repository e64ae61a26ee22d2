/*
 * Shows an item for sale with its purchase modes and reports the outcome through a
 * PurchaseItemResultViewModel. BuildUI sets the title and description by item type and adds one
 * option view per mode. Picking an option calls StartItemPurchase, which, depending on the mode's
 * Lint, either pushes a follow-up page and relays its result or resolves the result at once and
 * pops. Callers await GetResult, which finishes once mResult is marked succeeded, failed or
 * cancelled, including cancellation from the back button or a Pop navigation.
 */
using CyvoVik.XForms.ViewModels.Payment;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using CyvoVik.XForms.Data.Interfaces.Common.Model;
using static CyvoVik.XForms.Data.Services;
using CyvoVik.XForms.Data.Interfaces.Payment;
using CyvoVik.XForms.Data.Interfaces.Payment.Model;
using CyvoVik.XForms.Data;
using CyvoVik.XForms.Data.Interfaces.Localization;

namespace CyvoVik.XForms.Pages.Payment
{
    public partial class PurchaseItemPage : PurchaseItemPageXaml, IAwaitablePage<PurchaseItemResultViewModel>, Base.INavigationEventReceiver
    {
        /// <summary>
        /// This is the one result object shared by the navigation handlers and StartItemPurchase.
        /// It is created before BuildUI so that handlers attached there always find it.
        /// </summary>
        private PurchaseItemResultViewModel mResult;

        public PurchaseItemPage(PurchaseItemData itemData)
        {
            InitializeComponent();

            mResult = new PurchaseItemResultViewModel();
            BuildUI(itemData);
        }

        /// <summary>
        /// Waits until something on this page resolves mResult, then returns that same instance.
        /// </summary>
        public async Task<PurchaseItemResultViewModel> GetResult()
        {
            await mResult.AwaitResolution();
            return mResult;
        }

        public void OnNavigateIn(Base.NavigationSource source)
        {
        }

        public void OnNavigateOut(Base.NavigationSource source, Base.INavigationEventReceiver target = null)
        {
            // Only a Pop counts as cancellation; leaving by any other navigation source leaves
            // mResult unresolved.
            if(source == Base.NavigationSource.Pop)
            {
                mResult.PurchaseCancelled();
            }
        }

        protected override bool OnBackButtonPressed()
        {
            // The result is marked cancelled before the base handling runs.
            mResult.PurchaseCancelled();
            return base.OnBackButtonPressed();
        }

        private void BuildUI(PurchaseItemData itemData)
        {
            var localization = LocalizationService;

            // Company, Administrator and MicroBD each get a translated title and a description
            // view. Any other type gets neither, but its options are still listed below.
            switch (itemData.Type)
            {
                case PurchaseType.Company:
                    Title = localization.Translate("PurchaseItemPage_Company_Title");
                    var companyDetail = new PurchaseItemDescriptionView(itemData.Name, itemData.ViewModel);
                    // Each tapped link opens a WebPage, which is given a callback that pops it off
                    // the stack.
                    companyDetail.OnLinkTapped += (link) => Navigation.PushAsync(new Pages.Utils.WebPage(link, () => Navigation.PopAsync()));
                    mainStack.Children.Add(companyDetail);
                    break;
                case PurchaseType.Administrator:
                    Title = localization.Translate("PurchaseItemPage_Administrator_Title");
                    var administratorDetail = new PurchaseItemDescriptionView(itemData.Name, itemData.ViewModel);
                    administratorDetail.OnLinkTapped += (link) => Navigation.PushAsync(new Pages.Utils.WebPage(link, () => Navigation.PopAsync()));
                    mainStack.Children.Add(administratorDetail);
                    break;
                case PurchaseType.MicroBD:
                    Title = localization.Translate("PurchaseItemPage_MicroDB_Title");
                    var microdbDetail = new PurchaseItemDescriptionView(itemData.Name, itemData.ViewModel);
                    microdbDetail.OnLinkTapped += (link) => Navigation.PushAsync(new Pages.Utils.WebPage(link, () => Navigation.PopAsync()));
                    mainStack.Children.Add(microdbDetail);
                    break;
            }

            foreach (var purchaseOption in itemData.ViewModel.Modes)
            {
                var optionView = new PurchaseOptionView(purchaseOption);
                // The handler ignores its argument and uses the purchaseOption captured from this
                // loop iteration, so each view starts a purchase for its own mode.
                optionView.OnSelected += (purchaseMode) => StartItemPurchase(itemData, purchaseOption);
                mainStack.Children.Add(optionView);
            }
        }

        async void StartItemPurchase(PurchaseItemData itemData, PurchaseMode purchaseOption)
        {
            // Both variables are set to the same page instance, and only for TO_CLI, TO_TPV and
            // TO_BDD_MKT.
            Xamarin.Forms.Page purchasePage = null;
            IAwaitablePage<PurchaseItemResultViewModel> awaitablePage = null;
            switch (purchaseOption.Lint)
            {
                // A registered customer goes first to a personal data page built on a billing view
                // model.
                case Lint.TO_CLI:
                    var registeredCustomerCheckPage = new RegisteredCustomerPersonalDataPage(new RegisteredCustomerBillingDataViewModel(itemData, purchaseOption));
                    awaitablePage = registeredCustomerCheckPage;
                    purchasePage = registeredCustomerCheckPage;
                    break;
                case Lint.TO_TPV:
                case Lint.TO_BDD_MKT:
                    var anonymousCustomerPurchasePage = new CardCustomerPaymentPage(itemData, purchaseOption);
                    awaitablePage = anonymousCustomerPurchasePage;
                    purchasePage = anonymousCustomerPurchasePage;
                    break;
                // Here the purchase is resolved at once with no payment method and this page is
                // popped without animation. purchasePage stays null, so the follow-up block below
                // is skipped.
                case Lint.TO_CONTINUE:
                    mResult.PurchaseSucceeded(new PurchaseItem()
                    {
                        Key = itemData.Id,
                        MicroDBKey = itemData.ViewModel.MicroDBKey,
                        Name = itemData.Name,
                        Price = purchaseOption.Price,
                        ContractType = purchaseOption.ContractType,
                        PurchaseType = itemData.Type,
                        PaymentMethod = PaymentMethod.None,
                        Lint = purchaseOption.Lint
                    });
                    Navigation.PopAsync(false);
                    break;
                // This matches TO_CONTINUE except that the recorded payment method is PayPal.
                case Lint.TO_LOGIN:
                    mResult.PurchaseSucceeded(new PurchaseItem()
                    {
                        Key = itemData.Id,
                        MicroDBKey = itemData.ViewModel.MicroDBKey,
                        Name = itemData.Name,
                        Price = purchaseOption.Price,
                        ContractType = purchaseOption.ContractType,
                        PurchaseType = itemData.Type,
                        PaymentMethod = PaymentMethod.PayPal,
                        Lint = purchaseOption.Lint
                    });
                    Navigation.PopAsync(false);
                    break;
            }

            // This stays null for TO_CONTINUE, TO_LOGIN and any Lint not listed above; for an
            // unlisted Lint, nothing happens at all.
            if (purchasePage != null)
            {
                await Navigation.PushAsync(purchasePage);
                // The follow-up page is awaited only after the push has completed.
                var purchaseResult = await awaitablePage.GetResult();
                // Only Succeeded and Failed are passed on to mResult and followed by a pop. Any
                // other status leaves mResult unresolved and the stack unchanged.
                switch (purchaseResult.Status)
                {
                    case PurchaseResultStatus.Succeeded:
                        mResult.PurchaseSucceeded(purchaseResult.Item);
                        Navigation.PopAsync(false);
                        break;
                    case PurchaseResultStatus.Failed:
                        mResult.PurchaseFailed(purchaseResult.Error);
                        Navigation.PopAsync(false);
                        break;
                }
            }
        }
    }

    /// <summary>
    /// This is an empty base class between the partial page and ContentPage, and it adds no
    /// members.
    /// </summary>
    public class PurchaseItemPageXaml : ContentPage
    {
    }
}
