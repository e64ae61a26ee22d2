/*
 * Declares an abstract content view base typed on FilterGroupModel that adds no behavior of its
 * own.
 */
namespace CyvoVik.XForms.Pages.Browser
{
	using ViewModels.Browser;
	using Xamarin.Forms;
	using Xamarin.Forms.Xaml;
	public abstract class FilterPageXaml: ModelBoundContentView<FilterGroupModel>
	{
		protected FilterPageXaml() {}
	}
}
