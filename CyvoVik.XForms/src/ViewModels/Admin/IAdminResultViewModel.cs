/*
 * Exposes a read-only AdministratorListItem Source for admin result view models.
 */
using CyvoVik.XForms.Data.Interfaces.Browser.AdministratorBrowse.Model;

namespace CyvoVik.XForms.ViewModels.Admin {
    public interface IAdminResultViewModel {
        AdministratorListItem Source { get; }
    }
}
