/*
 * Fixes the model-bound content page base to AdminViewModel, giving admin pages a non-generic base
 * class.
 */
using Xamarin.Forms;

using CyvoVik.XForms.ViewModels.Admin;

namespace CyvoVik.XForms.Pages.Admin
{
	public abstract class AdminPageXaml : ModelBoundContentPage<AdminViewModel>
	{
		protected AdminPageXaml()
		{

		}

	}
}
