/*
 * Declares an abstract login page base, typed over LoginViewModel, for subclasses to build on.
 */
using CyvoVik.XForms.ViewModels.Login;

namespace CyvoVik.XForms.Pages.Login
{
    public abstract class LoginPageXaml : ModelBoundContentPage<LoginViewModel>
    {
        protected LoginPageXaml()
        {
        }
    }
}
