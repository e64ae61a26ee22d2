/*
 * Lays out an admin report view whose compiled XAML binds to the view model passed in.
 */
using CyvoVik.XForms.ViewModels.Admin;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CyvoVik.XForms.Controls.Admin
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AdminReportControl : StackLayout
    {
        public AdminReportControl(AdminReportViewModel viewModel)
        {
            // Set first, so bindings built during InitializeComponent resolve against the view
            // model immediately.
            BindingContext = viewModel;
            InitializeComponent();
        }
    }
}
