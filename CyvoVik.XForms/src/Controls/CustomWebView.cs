/*
 * Behaves as a plain WebView; it adds only an empty constructor.
 */
using Xamarin.Forms;

namespace CyvoVik.XForms.Controls
{
	public class CustomWebView : WebView 
    {

		#region Constructor
		public CustomWebView() 
        {
		}
        #endregion
	}
}
