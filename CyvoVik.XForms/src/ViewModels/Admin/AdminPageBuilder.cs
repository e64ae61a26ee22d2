/*
 * Builds the administrator page for a search result. It fetches the card for the result's name
 * through the given service, then wraps it in an AdminViewModel whose constructor fills the info
 * blocks and the ad state. Exceptions from the fetch reach the caller, such as Linker.FollowLink.
 */
using CyvoVik.XForms.Data.Interfaces.GenericValueStructure;
using CyvoVik.XForms.Pages.Admin;
using CyvoVik.XForms.ViewModels.InfoBlocks;
using CyvoVik.XForms.ViewModels.Payment;
using static CyvoVik.XForms.Data.Services;
using System.Threading.Tasks;
using Xamarin.Forms;
using CyvoVik.XForms.Localization;
using CyvoVik.XForms.Popups;
using CyvoVik.XForms.Statics;
using CyvoVik.XForms.Data.Interfaces.Admin;

namespace CyvoVik.XForms.ViewModels.Admin
{
    public class AdminPageBuilder
    {
        public static async Task<AdminPage> Build(IAdminService adminService, IAdminResultViewModel adminResult, System.Threading.CancellationToken? cancellationToken = null)
        {
            var cardInfo = await adminService.GetCardInfo(adminResult.Source.Nombre, cancellationToken);

            return new AdminPage(new AdminViewModel(adminResult.Source, cardInfo));
        }
          
    }
}
