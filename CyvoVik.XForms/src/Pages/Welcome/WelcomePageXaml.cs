/*
 * Ties a content page to WelcomeViewModel through the generic ModelBoundContentPage base.
 */
using Xamarin.Forms;
using CyvoVik.XForms.ViewModels.Welcome;

namespace CyvoVik.XForms.Pages.Welcome
{
    public abstract class WelcomePageXaml : ModelBoundContentPage<WelcomeViewModel>
    {
        
    }
}
