/*
 * Abstract, non-generic base that ties the bottom tabbed browser page to BrowserViewModel and adds
 * no members.
 */
using CyvoVik.XForms.Pages.Base;
using CyvoVik.XForms.ViewModels.Browser;

namespace CyvoVik.XForms.Pages.Browser
{
    public abstract class BrowserPageXaml : ModelBoundBottomTabbedPage<BrowserViewModel>
    {
        protected BrowserPageXaml()
        { }
    }
}
