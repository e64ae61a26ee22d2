/*
 * Non-generic base that ties the page to the billing data view model.
 */
using CyvoVik.XForms.ViewModels.Payment;

namespace CyvoVik.XForms.Pages.Payment
{
	public class RegisteredCustomerPersonalDataPageXaml : ModelBoundContentPage<RegisteredCustomerBillingDataViewModel>
	{
		public RegisteredCustomerPersonalDataPageXaml ()
		{
		}
	}
}
