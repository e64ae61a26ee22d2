/*
 * Declares an abstract content page bound to the company view model, adding nothing beyond its
 * base class.
 */
using CarouselView.FormsPlugin.Abstractions;
using CyvoVik.XForms.Localization;
using Plugin.Geolocator;
using Plugin.Geolocator.Abstractions;
using Plugin.Share;
using Plugin.Share.Abstractions;
using Xamarin.Forms;
using Xamarin.Forms.Maps;

namespace CyvoVik.XForms.Pages.Company
{
    public abstract class CompanyMasterPageXaml : ModelBoundContentPage<ViewModels.Company.CompanyViewModel>
    {
        /// <summary>
        /// Being protected, only derived page classes can call this constructor.
        /// </summary>
        protected CompanyMasterPageXaml()
        {
        }
    }
}
