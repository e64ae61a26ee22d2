/*
 * Lists the three values a map selector dialog result can take: Map, Route or Cancel.
 */
using NGraphics;

using Xamarin.Forms;

using SlideOverKit;

using CyvoVik.XForms.Statics;
using CyvoVik.XForms.Markup;
using CyvoVik.XForms.Utils.Enum;
using CyvoVik.XForms.Controls;

namespace CyvoVik.XForms.Popups {
    public enum MapSelectorDialogResult {
        Map,
        Route,
        Cancel
    }
}
