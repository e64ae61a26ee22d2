/*
 * Declares an empty content view that adds no layout or behaviour of its own.
 */
using Xamarin.Forms;

namespace CyvoVik.XForms.Pages.Payment
{
    public class CardPaymentOptionViewXaml : ContentView
    {
        public CardPaymentOptionViewXaml()
        {

        }
    }
}
