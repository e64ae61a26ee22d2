namespace CyvoVik.XForms.Data.Interfaces.Browser.Company
{
    using LocationBrowse.Model;
    using CyvoVik.XForms.Data.Interfaces.Company.Model;
    using System.Threading;
    using System.Threading.Tasks;

    /// <summary>
    /// Interface to get the posible twins of a searched company
    /// </summary>
    public interface ILookingForTwinsService
    {
        /// <summary>
        /// Call to the API service to get the data needed for the filter form, and the company selected data
        /// </summary>
        /// <param name="cif">ID of the company (Cif)</param>
        /// <param name="cancellationToken">Task cancellation</param>
        /// <returns>API result</returns>
        Task<TwinsFilterResult> GetTwinsFilter(string cif, CancellationToken? cancellationToken = null);
        
        /// <summary>
        /// Call to the API service to get the posible twins filtered company list
        /// </summary>
        /// <param name="filters">Request with Cif and filter info</param>
        /// <param name="cancellationToken">Task cancellation</param>
        /// <returns>API result</returns>
       Task<LocationBrowseResult> GetTwinsList(CompanyTagData.Filter filters, CancellationToken? cancellationToken = null);
        
        /// <summary>
        /// Call to the API service to get the posible twins unfiltered company list
        /// </summary>
        /// <param name="cif">ID of the company (Cif)</param>
        /// <param name="cancellationToken">Task cancellation</param>
        /// <returns>API result</returns>
        Task<LocationBrowseResult> GetTwinsList(string cif, CancellationToken? cancellationToken = null);
    }
}
