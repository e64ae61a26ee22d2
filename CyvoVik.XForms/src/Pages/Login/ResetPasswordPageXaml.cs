/*
 * Fixes the reset page's generic base to the login partner view model.
 */
using CyvoVik.XForms.ViewModels.Login;

namespace CyvoVik.XForms.Pages.Login
{
    public abstract class ResetPasswordPageXaml : ModelBoundContentPage<LoginPartnerViewModel>
    {
    }
}
