/*
 * View model for a welcome screen; it keeps no state beyond what BaseViewModel provides.
 */
using CyvoVik.XForms.Data.Exceptions;
using static CyvoVik.XForms.Data.Services;
using CyvoVik.XForms.Data.Interfaces;
using Xamarin.Forms;
using CyvoVik.XForms.ViewModels.Base;

namespace CyvoVik.XForms.ViewModels.Welcome
{
	public class WelcomeViewModel : BaseViewModel
	{
		public void LoginAsGuest()
		{
		}

		public WelcomeViewModel() : base()
		{
			
		}
	}
}
