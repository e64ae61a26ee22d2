namespace CyvoVik.XForms.Data.Interfaces.Browser.CompanyBrowse
{
    using Model;
    using System.Threading;
    using System.Threading.Tasks;

    /// <summary>
    /// Defines the company search; position is a paging offset starting at 0, and the filter
    /// arguments travel with every page, so they must stay the same while paging one result set.
    /// </summary>
    public interface ICompanyBrowseService
    {
        /// <summary>
        /// Request to the searching API for companies
        /// </summary>
        /// <param name="searchTerm">Name of the searched company</param>
        /// <param name="provinceCode">Province Code for searching companies in some province</param>
        /// <param name="companyTypeFilter">Filter to Search public/private/selfemployed companies</param>
        /// <param name="position">Rank of the result</param>
        /// <param name="cancellationToken">The cancellation token</param>
        Task<CompanyBrowseResult> SearchAsync(string searchTerm, string provinceCode, int companyTypeFilter, int position = 0, CancellationToken? cancellationToken = null);
    }
}
