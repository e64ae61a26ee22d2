/*
 * Lists the logo size variants; BIG is zero and so the default.
 */
using Xamarin.Forms;

namespace CyvoVik.XForms.Statics {
    public enum SizeLogo {
        BIG,
        SMALL,
        MENU
    }
}
