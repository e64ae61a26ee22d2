/*
 * Chains the five personal-data entries so that finishing each one moves focus to the next, and
 * finishing the last one raises OnNext so whoever subscribed can move on.
 */
using System;

using Xamarin.Forms;

namespace CyvoVik.XForms.Pages.Payment
{
	public partial class PersonalDataView : PersonalDataViewXaml
	{
		public PersonalDataView ()
		{
			InitializeComponent ();

			nombreEntry.Completed += (object s, EventArgs e) => {
				apellidoEntry.SetEntryFocus ();
			};

			apellidoEntry.Completed += (object s, EventArgs e) => {
				telefonoEntry.SetEntryFocus ();
			};

			telefonoEntry.Completed += (object s, EventArgs e) => {
				emailEntry.SetEntryFocus ();
			};

			emailEntry.Completed += (object s, EventArgs e) => {
				nifEntry.SetEntryFocus ();
			};

			nifEntry.Completed += (object s, EventArgs e) => {
				// GoNext ignores both arguments, so passing nulls is enough to reuse it from this
				// handler.
				GoNext (null, null);
			};
		}

		#region Events

		public event EventHandler OnNext;
		async private void GoNext (object sender, EventArgs evt)
		{
			// With no subscribers nothing happens; handlers receive null EventArgs, so they must
			// not read it.
			if (OnNext != null)
				OnNext (this, null);
		}

		#endregion
	}
}
