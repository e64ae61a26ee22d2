/*
 * An empty abstract page class that binds ModelBoundContentPage to CompanyBrowseViewModel, so
 * subclasses inherit a non-generic base.
 */
using Xamarin.Forms;

using CyvoVik.XForms.ViewModels.Browser;

namespace CyvoVik.XForms.Pages.Browser
{
	public abstract class CompanyBrowsePageXaml
		: ModelBoundContentPage<CompanyBrowseViewModel>
    {
    }
}
