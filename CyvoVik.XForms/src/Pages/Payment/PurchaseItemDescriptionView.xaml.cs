/*
 * Builds a purchase item description from a view model. The item name and title labels are hidden
 * when their text is empty. Each description part with text is appended to the main stack, either
 * as a plain label or as a tappable underlined link label. Tapping a link raises OnLinkTapped with
 * that label's address, leaving the action to subscribers.
 */
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CyvoVik.XForms.Pages.Payment
{
	public partial class PurchaseItemDescriptionView
	{
		public PurchaseItemDescriptionView( string itemName, CyvoVik.XForms.ViewModels.Payment.PurchaseInfoViewModel purchaseInfo )
		{
			// This must run before BuildUI, which uses itemNameTitle, title and mainStack.
			this.InitializeComponent();

			BuildUI( itemName, purchaseInfo );
		}

		private void BuildUI( string itemName, CyvoVik.XForms.ViewModels.Payment.PurchaseInfoViewModel purchaseInfo )
		{
			this.itemNameTitle.Text = itemName;
			this.itemNameTitle.IsVisible = !string.IsNullOrEmpty( itemName );

			this.title.Text = purchaseInfo.Description.Title;
			this.title.IsVisible = !string.IsNullOrEmpty( purchaseInfo.Description.Title );

			foreach ( var descriptionPart in purchaseInfo.Description.DescriptionParts.Where( x => !string.IsNullOrEmpty( x.Text ) ) )
			{
				if ( descriptionPart is CyvoVik.XForms.ViewModels.Payment.LinkDescriptionPart )
				{
					// Tabs and hyphens are removed anywhere in the text, then the ends are
					// trimmed, so "\t- Terms " becomes "Terms".
					var text = descriptionPart.Text.Replace( "\t", "" );
					text = text.Replace( "-", "" );
					text = text.Trim();

                    var label = new HRefUnderlinedLabel { Text = text, HRef = ( (CyvoVik.XForms.ViewModels.Payment.LinkDescriptionPart) descriptionPart ).Link, Style = (Style)Application.Current.Resources[ "SmallLinkLabelStyle" ], FontSize = 17.5, HorizontalOptions = LayoutOptions.Start };
                    // The first argument applies on iOS only, overriding 17.5 with 14.
                    Device.OnPlatform( () => label.FontSize = 14 );

                    label.GestureRecognizers.Add( new TapGestureRecognizer { Command = new Command( () => LinkTappedHandler( label.HRef ) ) } );

					this.mainStack.Children.Add( label );
				}
				else
				{
					this.mainStack.Children.Add( new Label { Text = descriptionPart.Text, Style = (Style)Application.Current.Resources[ "SmallLabelStyle" ] } );
				}
			}
		}

		private void LinkTappedHandler( string link )
		{
			// With no subscribers the tap is ignored.
			this.OnLinkTapped?.Invoke( link );
		}

		public event LinkTappedDelegate OnLinkTapped;
	}

	public class PurchaseItemDescriptionViewXaml : ContentView
	{
		public PurchaseItemDescriptionViewXaml ()
		{
		}
	}

    public class HRefUnderlinedLabel : CyvoVik.XForms.Controls.UnderlinedLabel
    {
        public string HRef { get; set; }
    }
}
