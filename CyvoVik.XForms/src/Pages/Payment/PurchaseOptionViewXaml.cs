/*
 * A plain ContentView base for PurchaseOptionView that adds no members.
 */
using Xamarin.Forms;

namespace CyvoVik.XForms.Pages.Payment
{
	public class PurchaseOptionViewXaml : ContentView
	{
		public PurchaseOptionViewXaml()
		{
		}
	}
}
