/*
 * Builds a Binding whose values pass through a TranslateConverter, so the bound value is used as a
 * resource key and shown translated. With no Path set, it binds to the source object itself.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using static CyvoVik.XForms.Data.Services;

namespace CyvoVik.XForms.Localization
{
	[ContentProperty ("Path")]
	public class TranslateBindingExtension : IMarkupExtension<BindingBase>
	{
		private const string SelfPath = ".";

		public TranslateBindingExtension ()
		{
			Mode = BindingMode.Default;
			Path = SelfPath;
		}

		public string Path { set; get; }

		public BindingMode Mode { set; get; }

		public IValueConverter Converter { set; get; }

		public object ConverterParameter { set; get; }

		public string StringFormat { set; get; }

		public object Source { set; get; }

		BindingBase IMarkupExtension<BindingBase>.ProvideValue (IServiceProvider serviceProvider)
		{
			// Any user Converter is wrapped so it runs first, and its output becomes the key.
			return new Binding (Path, Mode, new TranslateConverter (Converter), ConverterParameter, StringFormat, Source);
		}
		object IMarkupExtension.ProvideValue (IServiceProvider serviceProvider)
		{
			return (this as IMarkupExtension<BindingBase>).ProvideValue (serviceProvider);
		}
	}
}
