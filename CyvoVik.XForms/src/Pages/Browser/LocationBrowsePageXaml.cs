/*
 * Declares an empty abstract page whose binding context is typed as LocationBrowseViewModel
 * through ModelBoundContentPage.
 */
using CyvoVik.XForms.ViewModels.Browser;
using Plugin.Geolocator;
using Xamarin.Forms;
using CyvoVik.XForms.Pages.Base;
using CyvoVik.XForms.Localization;
using CyvoVik.XForms.ViewModels;
using ImageCircle.Forms.Plugin.Abstractions;
using Plugin.Share;
using CyvoVik.XForms.Statics;
using CyvoVik.XForms.Utils;
using Xamarin;
using Xamarin.Forms.Internals;

namespace CyvoVik.XForms.Pages.Browser
{
    public abstract class LocationBrowsePageXaml : ModelBoundContentPage<LocationBrowseViewModel>
    {
    }
}
