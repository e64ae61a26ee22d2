/*
 * Behaves as a plain Frame; it adds only an empty constructor.
 */
using Xamarin.Forms;

namespace CyvoVik.XForms.Controls {
	public class CustomFrame : Frame  {
		

		#region Constructor
		public CustomFrame () {
		}
		#endregion

	}
}
