/*
 * Exposes a read-only CompanyListItem for company result view models.
 */
using CyvoVik.XForms.Data.Interfaces.Company;

namespace CyvoVik.XForms.ViewModels.Company {
    public interface ICompanyResultViewModel {
        CompanyListItem CompanyItem { get; }
    }
}
