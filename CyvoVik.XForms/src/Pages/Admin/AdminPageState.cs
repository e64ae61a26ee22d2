/*
 * Enumerates the admin page states; None comes first, so it has the value zero and is what an
 * unset AdminPageState field holds.
 */
using Xamarin.Forms;

using CyvoVik.XForms.Statics;
using CyvoVik.XForms.Popups;
using CyvoVik.XForms.Controls;
using CyvoVik.XForms.Utils.Enum;
using CyvoVik.XForms.Pages.Base;
using CyvoVik.XForms.Markup;
using CyvoVik.XForms.Pages.Login;
using CyvoVik.XForms.Utils;
using CyvoVik.XForms.Pages.Utils;

namespace CyvoVik.XForms.Pages.Admin {
    public enum AdminPageState {
        None,
        CardLoaded,
        LoginNeeded,
        ReportLoaded
    }
}
