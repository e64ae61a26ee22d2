/*
 * Code-behind for a Grid-based XAML template; its constructor calls InitializeComponent to build
 * the declared layout.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using CyvoVik.XForms.Statics;

namespace CyvoVik.XForms.Controls.Admin {
    public partial class PositionListItemTemplate : Grid {
        public PositionListItemTemplate () {
            InitializeComponent();
        }
    }
}
