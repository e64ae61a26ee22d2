/*
 * Shows an administrator's name in a content view by placing the constructor argument into a span
 * defined in the XAML layout.
 */
using Xamarin.Forms;

namespace CyvoVik.XForms.Pages.Payment
{
    public partial class AdministratorPurchaseInfoView : AdministratorPurchaseInfoViewXaml
    {
        public AdministratorPurchaseInfoView(string administratorName)
        {
            InitializeComponent();

            administratorNameSpan.Text = administratorName;

        }

    }

    public class AdministratorPurchaseInfoViewXaml : ContentView
    {
        public AdministratorPurchaseInfoViewXaml()
        {
        }
    }
}
