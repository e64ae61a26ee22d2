/*
 * Shows a summary of the item and its card payment options, runs a payment when the user picks a
 * method, and exposes the outcome as an awaitable result. The constructor builds the views and
 * wires the selection handler. That handler calls PaymentService with the page's cancellation
 * token; on success it stores the item in mResult and pops the page. Leaving by a pop or the back
 * button cancels the token and marks mResult as cancelled. GetResult waits for mResult to resolve
 * and then returns it.
 */
using System;
using CyvoVik.XForms.Pages.Base;
using CyvoVik.XForms.ViewModels.Payment;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using CyvoVik.XForms.Localization;
using System.Threading;
using System.Threading.Tasks;
using CyvoVik.XForms.Data.Interfaces.Payment.Model;
using static CyvoVik.XForms.Data.Services;

namespace CyvoVik.XForms.Pages.Payment
{
    public partial class CardCustomerPaymentPage : CardCustomerPaymentPageXaml, IAwaitablePage<PurchaseItemResultViewModel>, INavigationEventReceiver
    {
        /// <summary>
        /// Created once per page, so one token covers every payment attempt; once it is cancelled,
        /// any later DoPaymentAsync call gets a token that is already cancelled.
        /// </summary>
        CancellationTokenSource mCancellationSource;
        /// <summary>
        /// Shared outcome: the selection handler writes it on success, the pop and back-button
        /// paths write it on cancellation, and GetResult reads it.
        /// </summary>
        PurchaseItemResultViewModel mResult;

        public CardCustomerPaymentPage(PurchaseItemData itemData, PurchaseMode purchaseOption)
        {
            InitializeComponent();
            // Both fields are set before BuildUI, so the handler finds them ready when a method is
            // first selected.
            mCancellationSource = new CancellationTokenSource();
            mResult = new PurchaseItemResultViewModel();
            BuildUI(itemData, purchaseOption);
        }

        /// <summary>
        /// Returns the same mResult object whether the purchase succeeded or was cancelled; callers
        /// tell the two apart from its state.
        /// </summary>
        public async Task<PurchaseItemResultViewModel> GetResult()
        {
            await mResult.AwaitResolution();
            return mResult;
        }

        void BuildUI(PurchaseItemData itemData, PurchaseMode purchaseOption)
        {
            // Local to this build with a count of 1. While a payment runs, the handler's Wait(0)
            // returns false at once, so a second tap is dropped rather than queued.
            var semaphore = new SemaphoreSlim(1);
            PaymentMethodSelected OnPaymentMethodSelected = async (CardPaymentOptionView itemView, Data.Interfaces.Payment.PaymentMethod paymentMethod) =>
            {
                if (semaphore.Wait(0))
                {
                    IsBusy = true;
                    try
                    {
                        // Identity comes from itemData; price, contract type and Lint come from
                        // the chosen purchaseOption; the method comes from the tapped option.
                        var item = new PurchaseItem
                        {
                            Key = itemData.Id,
                            MicroDBKey = itemData.ViewModel.MicroDBKey,
                            Name = itemData.Name,
                            Price = purchaseOption.Price,
                            ContractType = purchaseOption.ContractType,
                            PurchaseType = itemData.Type,
                            PaymentMethod = paymentMethod,
                            Lint = purchaseOption.Lint

                        };
                        var paymentResult = await PaymentService.DoPaymentAsync(item, paymentMethod, mCancellationSource.Token);
                        // Statuses other than Successful and Failed, such as a cancelled payment, fall
                        // through with no message and keep the page open.
                        switch (paymentResult.Status)
                        {
                            case PaymentStatus.Successful:
                                mResult.PurchaseSucceeded(paymentResult.Item);
                                // Not awaited, so the handler goes on to the finally block while
                                // the pop proceeds.
                                Navigation.PopAsync(false);
                                break;
                            case PaymentStatus.Failed:
                                Toast.ShowPopUp(Data.Services.LocalizationService.Translate("PaymentError"), true);
                                break;
                        }
                    }
                    finally
                    {
                        // Runs even if the payment call throws, so busy state is cleared and later
                        // selections are not locked out.
                        IsBusy = false;
                        semaphore.Release();
                    }
                }
            };
            mainStack.Children.Add(new PurchaseItemResumeView(itemData, purchaseOption));
            // Lint is passed to the option view as well as to the purchase item.
            var paymentOptionView = new CardPaymentOptionView(purchaseOption.Lint);
            paymentOptionView.OnPaymentMethodSelected += OnPaymentMethodSelected;
            mainStack.Children.Add(paymentOptionView);
        }

        public void OnNavigateIn(NavigationSource source)
        {
        }
        public void OnNavigateOut(NavigationSource source, INavigationEventReceiver target = null)
        {
            // Only a pop counts as leaving; other navigation sources leave the payment running and
            // the result unresolved.
            if (source == NavigationSource.Pop)
            {
                if (!mCancellationSource.IsCancellationRequested)
                {
                    mCancellationSource.Cancel();

                }
                mResult.PurchaseCancelled();
            }

        }

        protected override bool OnBackButtonPressed()
        {
            if (!mCancellationSource.IsCancellationRequested)
            {
                mCancellationSource.Cancel();

            }
            mResult.PurchaseCancelled();
            // The base class decides how the back press is handled; the cancellation is recorded
            // either way.
            return base.OnBackButtonPressed();
        }
    }

    public class CardCustomerPaymentPageXaml : ContentPage
    {
        public CardCustomerPaymentPageXaml()
        {
        }
    }
}
