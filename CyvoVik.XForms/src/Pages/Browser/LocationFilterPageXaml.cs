/*
 * Closes the generic slide-menu view over LocationFilterListViewModel so subclasses need no type
 * argument.
 */
using CyvoVik.XForms.ViewModels.Browser;
using CyvoVik.XForms.Views;

namespace CyvoVik.XForms.Pages.Browser
{
	public abstract class LocationFilterPageXaml : ModelBoundSlideMenuView<LocationFilterListViewModel>
	{
		/// <summary>
		/// Protected: only subclasses can call it.
		/// </summary>
		protected LocationFilterPageXaml() : base()
		{ }
	}
}
