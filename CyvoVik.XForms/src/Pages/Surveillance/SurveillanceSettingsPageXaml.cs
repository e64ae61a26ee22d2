/*
 * Non-generic base that fixes the page's view model type to SurveillanceSettingsViewModel, so the
 * XAML-backed page needs no generic base.
 */
using Xamarin.Forms;
using CyvoVik.XForms.ViewModels.Surveillance;
using CyvoVik.XForms.Localization;

namespace CyvoVik.XForms.Pages.Surveillance
{
	public abstract partial class SurveillanceSettingsPageXaml : ModelBoundContentPage<SurveillanceSettingsViewModel>
	{
		protected SurveillanceSettingsPageXaml() { }
	}
}
