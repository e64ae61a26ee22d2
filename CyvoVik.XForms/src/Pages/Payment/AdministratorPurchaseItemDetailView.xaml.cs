/*
 * Shows one purchase item's name with a purchase option's price and price description, copied once
 * into XAML-declared controls when the view is constructed.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using CyvoVik.XForms.ViewModels.Payment;

namespace CyvoVik.XForms.Pages.Payment
{
	public partial class AdministratorPurchaseItemDetailView : AdministratorPurchaseItemDetailViewXaml
	{
		public AdministratorPurchaseItemDetailView(
			PurchaseItemData itemData, PurchaseMode purchaseOption)
		{
			// Must run before BuildUI, since it creates the named controls that BuildUI writes to.
			InitializeComponent();

			BuildUI(itemData, purchaseOption);
		}

		void BuildUI(
			PurchaseItemData itemData, PurchaseMode purchaseOption)
		{
			administratorNameSpan.Text = itemData.Name;

			price.Text = purchaseOption.Price;
			priceDescription.Text = purchaseOption.PriceDescription;
		}
	}

	public class AdministratorPurchaseItemDetailViewXaml : ContentView
	{
	}
}
