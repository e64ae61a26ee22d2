/*
 * Page that adds nothing to its base, typed with MicroDBActionPageViewModel.
 */
using CyvoVik.XForms.ViewModels.MicroDB;
using Xamarin.Forms.Xaml;

namespace CyvoVik.XForms.Pages.MicroDB
{
    public class MicroDBActionPageXaml : ModelBoundContentPage<MicroDBActionPageViewModel>
	{
		public MicroDBActionPageXaml()
		{
		}
	}
}
