/*
 * Translates a fixed Text key once, when the markup is evaluated, and can place the result into
 * StringFormat.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using static CyvoVik.XForms.Data.Services;

namespace CyvoVik.XForms.Localization
{
	[ContentProperty ("Text")]
	public class TranslateExtension : IMarkupExtension
	{
		public TranslateExtension ()
		{
		}

		public TranslateExtension (string text) : this ()
		{
			this.Text = text;
		}

		public string Text { set; get; }

		public string StringFormat { set; get; }

		public object ProvideValue (IServiceProvider serviceProvider)
		{
			if (this.Text == null) {
				return "";
			}

			var translation = CyvoVik.XForms.Data.Services.LocalizationService.Translate (this.Text);

			// The translation fills placeholder {0}; for example, StringFormat "Name: {0}" with
			// translation "Nom" yields "Name: Nom".
			if (StringFormat != null && StringFormat != "") {
				return String.Format (StringFormat, translation);
			} else {
				return translation;
			}
		}
	}
}
