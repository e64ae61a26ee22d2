/*
 * Behaves as a plain Switch; it adds only an empty constructor.
 */
using Xamarin.Forms;

namespace CyvoVik.XForms.Controls {
	public class CustomSwitch : Switch  {
		

		#region Constructor
		public CustomSwitch () {
		}
		#endregion

	}
}
