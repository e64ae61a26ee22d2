/*
 * Purchase-process header view: its constructor only loads the XAML layout, and the empty base
 * class supplies the ContentView parent.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using CyvoVik.XForms.Statics;

namespace CyvoVik.XForms.Pages.Payment
{
	public partial class PurchaseProcessHeaderView : PurchaseProcessHeaderViewXaml
	{
		public PurchaseProcessHeaderView()
		{
			InitializeComponent();
		}
	}
	
	public class PurchaseProcessHeaderViewXaml : ContentView 
	{
	}
}
