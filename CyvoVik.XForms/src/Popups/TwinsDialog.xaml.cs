/*
 * Popup that lists candidate locations and sets Result before closing: picking an item gives a
 * company result built from its NIF, while cancelling gives null.
 */
using CyvoVik.XForms.ViewModels.Browser;
using CyvoVik.XForms.ViewModels.Company;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using xf.popups;

namespace CyvoVik.XForms.Popups
{
	public partial class TwinsDialog : PopupBase
	{
		/// <summary>
		/// Stays null until the popup is closed by a selection.
		/// </summary>
		public ICompanyResultViewModel Result { get; private set; }

		public TwinsDialog (IEnumerable<LocationBrowserResultViewModel> data)
		{
			InitializeComponent ();

			BindingContext = data;

			// Bind Item clicked button
			TwinsList.ItemSelected += ( s, e ) => {
				Result = new App.LinkCompanyResultViewModel( ( (LocationBrowserResultViewModel) e.SelectedItem ).NIF );
				Close();
			};		

			// Bind Cancel button
			CancelButton.Clicked += ( s, e ) => {
				// Null lets callers tell a cancel apart from a selection.
				Result = null;
				Close();
			};	
		}
	}
}
