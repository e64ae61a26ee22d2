using System.Linq;
using Xamarin.Forms;
using CyvoVik.XForms.Statics;
using CyvoVik.XForms.ViewModels.InfoBlocks;

namespace CyvoVik.XForms.Controls.InfoBlocks
{
#pragma warning disable
	public partial class HelpDisplay : ContentView
	{
		public HelpInfo Info { get; private set; }

		public HelpDisplay (HelpInfo info)
		{
			InitializeComponent ();
			Info = info;

			// The label shows the block name, while the alert shows Title and Text; the two may
			// differ.
			lblTitle.Text = info.Name;
			// A single tap anywhere on the view, including the icon, opens the explanation.
			GestureRecognizers.Add (new TapGestureRecognizer () {
				NumberOfTapsRequired = 1,
				Command = new Command (() => {
					// page se usa para llamar al metodo display alert, en lugar de llamar al metodo local DisplayAlert,
					// porque con el context.navigation.currentpage da null, mientras que usando page si que va. por esto
					// es importante mantener el metodo display alert en la primera pagina del stack (en vez de en la actual)
					var page = App.Current.Navigation.NavigationStack.First();
					page.DisplayAlert(Info.Title, Info.Text, Localization.TextResources.Global_Ok);
				})
			});
		}

	}
}
