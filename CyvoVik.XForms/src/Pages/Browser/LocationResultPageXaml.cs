/*
 * Empty abstract base class that fixes ModelBoundContentView's type argument to
 * LocationTabbedViewModel.
 */
using CyvoVik.XForms.ViewModels.Browser;
using SlideOverKit;

namespace CyvoVik.XForms.Pages.Browser
{
    public abstract class LocationResultPageXaml : ModelBoundContentView<LocationTabbedViewModel>
    {
    }
}
