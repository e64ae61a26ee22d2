/*
 * Abstract, non-generic base that ties a content page to AdministratorBrowseViewModel and adds no
 * members.
 */
using CyvoVik.XForms.ViewModels.Browser;

namespace CyvoVik.XForms.Pages.Browser
{
    public abstract class AdministratorBrowsePageXaml : ModelBoundContentPage<AdministratorBrowseViewModel>
    {
        protected AdministratorBrowsePageXaml()
        { }
    }
}
