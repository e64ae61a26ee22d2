/*
 * Billing-data step of a purchase, built as an awaitable page: the caller pushes it and awaits
 * GetResult, which returns once mResult is resolved. The constructor binds the view model and adds
 * an item summary and a billing form. When the form raises OnNext, DoPayment saves the billing
 * info, pushes the card payment page and awaits its result. That outcome is copied into mResult
 * and this page pops itself; a Pop or an unhandled back press marks the purchase cancelled
 * instead.
 */
using System;
using System.Threading.Tasks;
using CyvoVik.XForms.Pages.Base;
using CyvoVik.XForms.ViewModels.Payment;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CyvoVik.XForms.Pages.Payment
{
	public partial class RegisteredCustomerBillingDataPage : RegisteredCustomerBillingDataPageXaml, IAwaitablePage<PurchaseItemResultViewModel>, INavigationEventReceiver
    {
        private PurchaseItemResultViewModel mResult;

        public RegisteredCustomerBillingDataPage(RegisteredCustomerBillingDataViewModel viewModel)
	    {
	        InitializeComponent();
	        BindingContext = viewModel;

            // Every outcome path below resolves this same instance, and GetResult waits on it.
            mResult = new PurchaseItemResultViewModel();
            BuildUI(viewModel.ItemData, viewModel.PurchaseOption);
            // The NIF typed on the personal data page fills the billing data from that company's card.
            viewModel.LoadCompanyDataAsync();
	    }

        public async Task<PurchaseItemResultViewModel> GetResult()
	    {
	        await mResult.AwaitResolution();
	        return mResult;
	    }

	    public override void OnNavigateOut(NavigationSource source, INavigationEventReceiver target = null)
	    {
	        base.OnNavigateOut(source, null);
            
            // Only a Pop is treated as cancellation; other navigation sources leave the result
            // unresolved.
            if (source == NavigationSource.Pop)
	        {
	            mResult.PurchaseCancelled();
	        }
	    }

	    protected override bool OnBackButtonPressed()
	    {
	        var ret = base.OnBackButtonPressed();
            if (!ret)
	        {
	            // If back button was not handled by base class
	            mResult.PurchaseCancelled();
            }

	        return ret;
	    }

	    private void BuildUI(PurchaseItemData itemData, PurchaseMode purchaseOption)
	    {
	        mainStack.Children.Add(new PurchaseItemResumeView(itemData, purchaseOption));
            var billingDataView = new BillingDataView()
            {
            };
	        billingDataView.OnNext += DoPayment;
            mainStack.Children.Add(billingDataView);
	    }

	    private async void DoPayment(object sender, EventArgs evt)
	    {
	        // The token is released in finally, so it is dismissed even if SetBillingInfoAsync
	        // throws.
	        var token = AcquireCancellationTokenForRequest();
	        var success = false;
	        try
	        {
	            success = await ViewModel.SetBillingInfoAsync(token);
            }
            finally
	        {
	            DismissCancellationTokenForRequest(token);
	        }

	        // If saving the billing info fails, the page stays open and the user can submit the
	        // form again.
	        if (success)
	        {
	            var page = new CardCustomerPaymentPage(ViewModel.ItemData, ViewModel.PurchaseOption);
	            Navigation.PushAsync(page);

	            var paymentResult = await page.GetResult();
                
                // Only Succeeded and Failed are handled; any other status leaves mResult
                // unresolved and this page on the stack.
                switch (paymentResult.Status)
	            {
	                case PurchaseResultStatus.Succeeded:
	                    mResult.PurchaseSucceeded(paymentResult.Item);
                        Navigation.PopAsync(animated: false);
                        break;
	                
                    case PurchaseResultStatus.Failed:
	                    mResult.PurchaseFailed(paymentResult.Error);
                        Navigation.PopAsync(animated: false);
                        break;
	            }
	        }
	    }
	}

	public class RegisteredCustomerBillingDataPageXaml : ModelBoundContentPage<RegisteredCustomerBillingDataViewModel>{}
}
