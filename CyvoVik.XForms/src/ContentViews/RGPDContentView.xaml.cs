/*
 * Code-behind for a XAML-defined content view; it only loads the compiled XAML layout.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CyvoVik.XForms.ContentViews
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class RGPDContentView : ContentView
	{
		public RGPDContentView()
		{
			InitializeComponent();
		}
	}
}
