namespace CyvoVik.XForms.Data.Interfaces.Browser.AdministratorBrowse
{
    using System.Threading;
    using System.Threading.Tasks;
    using Model;

    /// <summary>
    /// Defines the administrator search; position is a paging offset starting at 0, and results
    /// arrive in AdministratorBrowseResult.Listado.
    /// </summary>
    public interface IAdministratorBrowseService
    {
        /// <summary>
        /// Request to the searching API for administrators
        /// </summary>
        /// <param name="searchTerm">Name of the searched administrator</param>
        /// <param name="position">Rank of the result</param>
        /// <param name="cancellationToken">The cancellation token</param>
        Task<AdministratorBrowseResult> SearchAsync(string searchTerm, int position = 0, CancellationToken? cancellationToken = null);
    }
}
