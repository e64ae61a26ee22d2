/*
 * Lists the text control kinds DEFAULT, SELECTABLE and LINK; DEFAULT is zero and so the default.
 */
using Xamarin.Forms;

using CyvoVik.XForms.Markup;
using CyvoVik.XForms.Statics;

namespace CyvoVik.XForms.Controls.InfoBlocks {
    public enum TEXT_CONTROL_TYPE {
        DEFAULT,
        SELECTABLE,
        LINK
    }
}
