/*
 * Empty content view with nothing built in its constructor.
 */
using Xamarin.Forms;

namespace CyvoVik.XForms.Pages.Payment
{
    public class BillingDataViewXaml : ContentView
    {
        public BillingDataViewXaml()
        {
        }
    }
}
