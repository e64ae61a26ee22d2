/*
 * Declares an empty abstract subclass of SlideOverKit's slide menu view.
 */
using SlideOverKit;
namespace CyvoVik.XForms.Pages.Company
{
    public abstract class CompanyOptionsViewXaml : SlideOverKit.SlideMenuView
    {
    }
}
