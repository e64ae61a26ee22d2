/*
 * Declares a page type tied to RegisterViewModel through its generic base class.
 */
using Xamarin.Forms;
using CyvoVik.XForms.Register;

namespace CyvoVik.XForms.Pages.Register
{
	public class RegisterPageXaml : ModelBoundContentPage<RegisterViewModel>
	{
		public RegisterPageXaml()
		{
		}
	}
}
