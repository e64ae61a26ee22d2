/*
 * Handles two actions on a page of location search results. Tapping a result opens the company
 * record for that result's NIF through the linker. The download action fetches purchase
 * information, routes the user through login or purchase when needed, and then opens the MicroDB
 * action page. The fetch borrows a cancellation token from the topmost LocationTabbedPage on the
 * navigation stack and hands it back once the fetch ends. Exceptions in both handlers are
 * swallowed.
 */
using System;
using System.Linq;
using CyvoVik.XForms.Data.Interfaces.Common.Model;
using CyvoVik.XForms.Data.Interfaces.Payment;
using CyvoVik.XForms.Localization;
using CyvoVik.XForms.Pages.MicroDB;
using CyvoVik.XForms.Pages.Payment;
using CyvoVik.XForms.Statics;
using CyvoVik.XForms.Utils.Enum;
using CyvoVik.XForms.ViewModels.Browser;
using CyvoVik.XForms.ViewModels.MicroDB;
using CyvoVik.XForms.ViewModels.Payment;
using xf.popups;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CyvoVik.XForms.Pages.Browser
{
    public partial class LocationResultPage : LocationResultPageXaml
    {
        public LocationResultPage()
        {
            InitializeComponent();

            SearchResultsList.ItemSelected += Results_ItemSelected;
        }

        private async void Results_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // Setting SelectedItem to null in the finally block raises this event again with a
            // null item, and this check ends that second call.
            if (e.SelectedItem == null)
                return;

            try
            {
                var item = (LocationBrowserResultViewModel)e.SelectedItem;

                await Linker.FollowLink(Lint.TO_FICHA_EMP, new App.LinkCompanyResultViewModel(item.NIF), null);
            }
            catch (Exception)
            { }
            finally
            {
                // Clearing the selection lets a later tap on the same row raise ItemSelected
                // again.
                SearchResultsList.SelectedItem = null;
            }
        }

        private async void DownloadMicroDB(object sender, EventArgs args)
        {
            if (!UserInfo.HasSession)
            {
                await Navigation.NavigationStack.Last().DisplayOkDialog(null, @"LoginRequiredMessage", @"Accept");
                // The callback calls this handler again with the same arguments, so the download
                // can resume after login.
                App.Current.GoToLogin(false, () => DownloadMicroDB(sender, args));
                return;
            }
            try
            {
                // The token is dismissed in the finally block below, so it is returned even when
                // the fetch throws or is cancelled.
                var cancellationToken = ((ModelBoundContentPage<LocationTabbedViewModel>)Navigation.NavigationStack.Last(x => x is LocationTabbedPage)).AcquireCancellationTokenForRequest();
                PurchaseInfoViewModel item;
                
                try
                {
                    item = await ViewModel.GetPurchaseInfoViewModelAsync(cancellationToken);
                }
                finally
                {
                    ((ModelBoundContentPage<LocationTabbedViewModel>)Navigation.NavigationStack.Last(x => x is LocationTabbedPage)).DismissCancellationTokenForRequest(cancellationToken);
                }

                // Registration leaves the handler without any navigation.
                if (item.MustRegister)
                {
                    return;
                }

                if (item.MustPerformPurchase)
                {
                    var itemData = new PurchaseItemData(item.MicroDBKey.Id, TextResources.MicroDB_ProductName, PurchaseType.MicroBD, item);
                    var purchasePage = new PurchaseItemPage(itemData);
                    // The push is not awaited; the handler then waits on GetResult for the outcome
                    // of the purchase page.
                    Navigation.PushAsync(purchasePage);
                    var purchaseResult = await purchasePage.GetResult();

                    if (purchaseResult.Status != PurchaseResultStatus.Succeeded)
                        return;

                    // After a purchase, the key comes from the purchase result rather than from
                    // item.MicroDBKey.
                    await Navigation.PushAsync(new MicroDBActionPage{BindingContext = new MicroDBActionPageViewModel(purchaseResult.Item.Key)});
                }
                else
                    await Navigation.PushAsync(new MicroDBActionPage{BindingContext = new MicroDBActionPageViewModel(item.MicroDBKey.Id)});
            }
            catch
            { }
        }
    }
}
