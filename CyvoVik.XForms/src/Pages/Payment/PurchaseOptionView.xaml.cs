/*
 * Builds a card for one purchase option from a PurchaseMode. It fills the title, description
 * labels, price, price note and button text, and hides the title and price note when they are
 * empty. It then picks a button style from the contract type. Clicking the button raises
 * OnSelected with the same PurchaseMode, so the choice only reaches code that has subscribed.
 */
using CyvoVik.XForms.ViewModels.Payment;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using System;
using System.Linq;



namespace CyvoVik.XForms.Pages.Payment
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class PurchaseOptionView : PurchaseOptionViewXaml
	{
		public event OnPurchaseOptionSelectedDelegate OnSelected;
        
        
		
		
		public PurchaseOptionView(PurchaseMode purchaseMode)
		{
			InitializeComponent();
		
			BuildUI(purchaseMode);
		}




		private void BuildUI(PurchaseMode purchaseMode)
		{
			title.Text = purchaseMode.Title;
			title.IsVisible = !string.IsNullOrEmpty(purchaseMode.Title);

			// Null or empty description texts are skipped, so they add no blank labels.
			foreach (var description in purchaseMode.DescriptionParts.Where(x => !string.IsNullOrEmpty(x.Text)))
			{
				var label = new Label
				{
					Text = description.Text,
					 HorizontalOptions = LayoutOptions.StartAndExpand
					 
					 
				};
                
                label.Style = (Style)Xamarin.Forms.Application.Current.Resources["SmallLabelStyle"];
                
				descriptionStack.Children.Add(label);
			}

			price.Text = purchaseMode.Price ;
			priceDescription.Text = purchaseMode.PriceDescription ;
			priceDescription.IsVisible = !string.IsNullOrEmpty(purchaseMode.PriceDescription);
			purchaseButton.Text = purchaseMode.ButtonText;


			// A null contract type, or one starting with "BONO" in any letter case, gets the blue
			// style. For example, "bono10" is blue and anything else is green.
			if (purchaseMode.ContractType == null || purchaseMode.ContractType.StartsWith("BONO", StringComparison.OrdinalIgnoreCase))
				purchaseButton.Style = (Style)App.Current.Resources["BlueButtonStyle"];
			else
				purchaseButton.Style = (Style)App.Current.Resources["GreenButtonStyle"];
				

			// The lambda captures purchaseMode, so each click reports the option this view was
			// built with.
			purchaseButton.Clicked += (s, e) =>
			{
				PurchaseHandler(purchaseMode);
			};
		}

		void PurchaseHandler(PurchaseMode purchaseMode)
		{
			// With no subscriber, a click does nothing.
			OnSelected?.Invoke(purchaseMode);
		}
	}
}
