/*
 * Shows an item summary and a personal-data form; when the form signals next, it pushes a billing
 * page, awaits that page's result, and forwards a success or failure into its own result before
 * popping itself. Callers await GetResult, which completes once that result is resolved by
 * success, failure, or a cancel from the back button or a pop. A semaphore ensures only one
 * billing flow runs at a time.
 */
using CyvoVik.XForms.ViewModels.Payment;
using System;
using Xamarin.Forms.Xaml;
using Xamarin.Forms;

using CyvoVik.XForms.Pages.Base;
using System.Threading.Tasks;

namespace CyvoVik.XForms.Pages.Payment
{
	public partial class RegisteredCustomerPersonalDataPage : RegisteredCustomerPersonalDataPageXaml, IAwaitablePage<PurchaseItemResultViewModel>, INavigationEventReceiver
	{
		private System.Threading.SemaphoreSlim mSemaphore;
		private PurchaseItemResultViewModel mResult;

		public RegisteredCustomerPersonalDataPage (RegisteredCustomerBillingDataViewModel viewModel)
		{
			this.InitializeComponent ();
			mSemaphore = new System.Threading.SemaphoreSlim (1);
			this.BindingContext = viewModel;
			mResult = new PurchaseItemResultViewModel ();
			BuildUI (viewModel.ItemData, viewModel.PurchaseOption);
		}

		public async Task<PurchaseItemResultViewModel> GetResult ()
		{
			await mResult.AwaitResolution ();
			return mResult;
		}

		public void OnNavigateIn (NavigationSource source)
		{
		}

		public override void OnNavigateOut (NavigationSource source, INavigationEventReceiver target = null)
		{
			base.OnNavigateOut (source, target);
			if (source == NavigationSource.Pop) {
				mResult.PurchaseCancelled ();
			}
		}

		protected override bool OnBackButtonPressed ()
		{
			mResult.PurchaseCancelled ();
			return base.OnBackButtonPressed ();
		}

		private void BuildUI (PurchaseItemData itemData, PurchaseMode purchaseOption)
		{
			mainStack.Children.Add (new PurchaseItemResumeView (itemData, purchaseOption));
			var personalDataView = new PersonalDataView ();
			personalDataView.OnNext += GoNext;
			mainStack.Children.Add (personalDataView);
		}

		private async void GoNext (object sender, EventArgs evt)
		{
			// WaitAsync(0) returns false at once while a flow holds the only slot, so repeated
			// next taps are dropped rather than queued.
			if (await mSemaphore.WaitAsync (0)) {
				try {
					var page = new RegisteredCustomerBillingDataPage (ViewModel);
					Navigation.PushAsync (page);
					var finalResult = await page.GetResult ();
					switch (finalResult.Status) {
					case PurchaseResultStatus.Succeeded:
						mResult.PurchaseSucceeded (finalResult.Item);
						Navigation.PopAsync (false);
						break;
					case PurchaseResultStatus.Failed:
						mResult.PurchaseFailed (finalResult.Error);
						Navigation.PopAsync (false);
						break;
					// Any other status leaves this page open and its own result unresolved.
					default:
						break;
					}
				} finally {
					mSemaphore.Release ();
				}
			}
		}
	}
}
