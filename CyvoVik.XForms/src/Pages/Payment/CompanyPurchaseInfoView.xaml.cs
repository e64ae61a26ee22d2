/*
 * Shows a company name in a Xamarin.Forms view by loading its XAML layout, then putting the given
 * name into a span.
 */
using CyvoVik.XForms.Statics;
using Xamarin.Forms;

namespace CyvoVik.XForms.Pages.Payment
{
    public partial class CompanyPurchaseInfoView : CompanyPurchaseInfoViewXaml
    {
        public CompanyPurchaseInfoView(string companyName)
        {
            InitializeComponent();
            // Must run after InitializeComponent, which creates companyNameSpan from the XAML.
            companyNameSpan.Text = companyName;
        }
    }

    public class CompanyPurchaseInfoViewXaml : ContentView
    {
        public CompanyPurchaseInfoViewXaml()
        {
        }
    }
}
