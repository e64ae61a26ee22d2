/*
 * Builds a localized confirmation popup from four resource keys, hiding the parts whose key is
 * empty, and records in Result which button closed it.
 */
using System;
using xf.popups;
using Xamarin.Forms;
using static CyvoVik.XForms.Data.Services;
using Xamarin.Forms.Xaml;

namespace CyvoVik.XForms.Popups
{
	[XamlCompilation (XamlCompilationOptions.Compile)]
	public partial class OkCancelDialog : PopupBase
	{
		/// <summary>
		/// Defaults to false and becomes true only in the OK handler.
		/// </summary>
		public bool Result { get; private set; }

		public OkCancelDialog (string titleKey, string messageKey, string okKey, string cancelKey)
		{
			InitializeComponent ();

			if (String.IsNullOrEmpty (titleKey)) Title.Text = "";
			else Title.Text = LocalizationService.TryTranslate (titleKey);

			// Tests the resulting text rather than the key, so an empty translation also hides the
			// bar.
			if (String.IsNullOrEmpty (Title.Text)) 
				PopupTitleBar.IsVisible = false;

			if (String.IsNullOrEmpty (messageKey))
				Message.IsVisible = false;
			else Message.Text = LocalizationService.TryTranslate (messageKey);

			if (String.IsNullOrEmpty (okKey))
				OkButton.IsVisible = false;
			else OkButton.Text = LocalizationService.TryTranslate (okKey);

			// The cancel button is never hidden; an empty key falls back to "Global_Cancel".
			if (String.IsNullOrEmpty (cancelKey))
				CancelButton.Text = LocalizationService.TryTranslate ("Global_Cancel");
			else CancelButton.Text = LocalizationService.TryTranslate (cancelKey);

			// Result is set before Close so it already holds the choice when the popup closes.
			OkButton.Clicked += (s, e) => {
				Result = true;
				Close ();
			};

			CancelButton.Clicked += (s, e) => {
				Result = false;
				Close ();
			};
		}
	}
}
