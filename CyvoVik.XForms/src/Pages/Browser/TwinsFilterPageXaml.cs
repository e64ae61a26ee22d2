/*
 * Fixes the model-bound content view base to LocationFilterListViewModel for the filter page.
 */
using Xamarin.Forms;

using CyvoVik.XForms.ViewModels.Browser;

namespace CyvoVik.XForms.Pages.Browser
{
    public abstract class TwinsFilterPageXaml : ModelBoundContentView<LocationFilterListViewModel>
	{
		protected TwinsFilterPageXaml()
		{

		}

	}
}
