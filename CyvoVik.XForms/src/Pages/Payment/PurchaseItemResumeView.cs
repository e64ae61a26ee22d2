/*
 * Shows a summary of the item being bought. The constructor first creates the markup-defined
 * controls, then BuildUI fills them from the item data and the chosen purchase mode, so it must
 * run after InitializeComponent.
 */
using CyvoVik.XForms.ViewModels.Payment;
using System;
using Xamarin.Forms;

namespace CyvoVik.XForms.Pages.Payment
{
    public partial class PurchaseItemResumeView : ContentView
    {
		public PurchaseItemResumeView(PurchaseItemData itemData, PurchaseMode purchaseOption)
        {
            InitializeComponent();
            BuildUI(itemData, purchaseOption);
        }

        private void BuildUI(PurchaseItemData itemData, PurchaseMode purchaseOption)
        {
            itemNameTitle.Text = itemData.Name;

            // A null contract type, or one starting with "BONO" in any letter case, takes the
            // heading from the item description; any other type uses the mode's title.
            if (purchaseOption.ContractType == null || purchaseOption.ContractType.StartsWith("BONO", StringComparison.OrdinalIgnoreCase))
            {
                title.Text = itemData.ViewModel.Description.Title;
            }
            else
            {
                title.Text = purchaseOption.Title;
            }

            // Visibility checks only the description title, even when the heading text came from
            // the purchase mode.
            title.IsVisible = !string.IsNullOrEmpty(itemData.ViewModel.Description.Title);
            price.Text = purchaseOption.Price;
            priceDescription.Text = purchaseOption.PriceDescription;
            priceDescription.IsVisible = !string.IsNullOrEmpty(purchaseOption.PriceDescription);
        }
	}
}
