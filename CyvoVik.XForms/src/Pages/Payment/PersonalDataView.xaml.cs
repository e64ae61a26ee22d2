/*
 * Declares an empty ContentView subclass whose constructor does nothing.
 */
using Xamarin.Forms;

namespace CyvoVik.XForms.Pages.Payment
{
	public class PersonalDataViewXaml : ContentView
	{
		public PersonalDataViewXaml ()
		{
		}
	}

}
