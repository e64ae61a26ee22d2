/*
 * Shows the details of one purchase option for a company item. The constructor loads the XAML
 * layout, then BuildUI takes the company name from the item data and the price and price
 * description from the chosen mode.
 */
using static CyvoVik.XForms.Data.Services;
using CyvoVik.XForms.ViewModels.Payment;
using Xamarin.Forms.Xaml;

namespace CyvoVik.XForms.Pages.Payment
{
    public partial class CompanyPurchaseItemDetailView : CompanyPurchaseItemDetailViewXaml
    {
        public CompanyPurchaseItemDetailView(PurchaseItemData itemData, PurchaseMode purchaseOption)
        {
            InitializeComponent();
            BuildUI(itemData, purchaseOption);
        }

        private void BuildUI(PurchaseItemData itemData, PurchaseMode purchaseOption)
        {
            companyNameSpan.Text = itemData.Name;

            price.Text = purchaseOption.Price;
            priceDescription.Text = purchaseOption.PriceDescription;
        }
    }

    /// <summary>
    /// This is an empty base class between the partial view and ContentView, and it adds no
    /// members.
    /// </summary>
    public class CompanyPurchaseItemDetailViewXaml : Xamarin.Forms.ContentView
    {
    }
}
