/*
 * Implements IToast by sending timed toasts (3500 or 2000, unsigned) to NotificationPopup and
 * dialogs to App.Current.ShowPopUp, returning its bool result.
 */
using System.Threading.Tasks;
using CyvoVik.XForms.Data.Interfaces.Platform;
using CyvoVik.XForms.Popups;

namespace CyvoVik.XForms.Service.Platform
{
	public class CustomToastService : IToast
	{
		public void ToastForTextLongDuration(string text)
		{
			NotificationPopup.Show(text, 3500u);
		}

		public void ToastForTextShortDuration(string text)
		{
			NotificationPopup.Show(text, 2000u);
		}

		public async Task<bool> ShowPopUp(string text, bool isError = false)
		{
			// Non-error popups get an empty title, and the button label here is fixed.
			return await App.Current.ShowPopUp(isError ? "Error" : "", text, "Aceptar");
		}

		public async Task<bool> ShowPopUp(string text, string title, string buttonText)
		{
			return await App.Current.ShowPopUp(title, text, buttonText);
		}
	}
}
