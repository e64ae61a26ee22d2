/*
 * Declares an empty abstract view type whose generic view model argument is fixed to
 * LocationTabbedViewModel.
 */
using CyvoVik.XForms.ContentViews;
using CyvoVik.XForms.ViewModels.Browser;
using Xamarin.Forms;
using Xamarin.Forms.Maps;

namespace CyvoVik.XForms.Pages.Browser
{
    public abstract class MapPageXaml : ModelBoundContentView<LocationTabbedViewModel> { }
}
