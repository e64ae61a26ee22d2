/*
 * Turns a bound value into a translated string one way only, using the value, or an optional
 * nested converter's output, as the lookup key.
 */
using Xamarin.Forms;
using static CyvoVik.XForms.Data.Services;
using System.Globalization;
using System;

namespace CyvoVik.XForms.Localization
{
	public class TranslateConverter : IValueConverter
	{
		IValueConverter nestedConverter;

		public TranslateConverter ()
		{
		}
		public TranslateConverter (IValueConverter nestedConverter) : this()
		{
			this.nestedConverter = nestedConverter;
		}


		public object Convert (object value, Type targetType, object parameter, CultureInfo culture)
		{
			string key = null;

			// The nested converter's result is stringified with ToString; a null result leaves
			// the key null.
			if (nestedConverter != null) {
				key = nestedConverter.Convert (value, targetType, parameter, culture)?.ToString ();
			} else
				if (value != null)
					key = value.ToString ();
				else
					key = null;

			// A null key yields an empty string and no lookup takes place; for example, a null
			// bound value with no nested converter shows as empty.
			if (key != null)
				return CyvoVik.XForms.Data.Services.LocalizationService.Translate (key);

			return "";
		}

		public object ConvertBack (object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotSupportedException ();
		}
	}
}
