/*
 * A popup with three buttons, where each click stores its matching choice in Result and then
 * closes the popup.
 */
using Xamarin.Forms;

namespace CyvoVik.XForms.Popups
{
	public partial class MapSelectorDialog : xf.popups.PopupBase
	{
		public MapSelectorDialogResult Result
		{
			get;
			private set;
		}

		public MapSelectorDialog ()
		{
			InitializeComponent ();

			// Result is assigned before Close in every handler, so the choice is already set when
			// closing begins.
			MapButton.Clicked += (s, e) => {
				Result = MapSelectorDialogResult.Map;
				Close ();
			};

			RouteButton.Clicked += (s, e) => {
				Result = MapSelectorDialogResult.Route;
				Close ();
			};

			CancelButton.Clicked += (s, e) => {
				Result = MapSelectorDialogResult.Cancel;
				Close ();
			};
		}
	}
}
