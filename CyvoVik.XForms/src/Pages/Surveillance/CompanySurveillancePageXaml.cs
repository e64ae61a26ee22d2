/*
 * Pins the generic model-bound page base to the company surveillance view model and adds no
 * behaviour of its own.
 */
using CyvoVik.XForms.ViewModels.Surveillance;

namespace CyvoVik.XForms.Pages.Surveillance
{
	public abstract class CompanySurveillancePageXaml : ModelBoundContentPage<CompanySurveillanceViewModel>
	{
		/// <summary>
		/// Only derived pages can construct this.
		/// </summary>
		protected CompanySurveillancePageXaml()
		{
		}
	}
}
