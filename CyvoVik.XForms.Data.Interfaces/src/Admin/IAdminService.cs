namespace CyvoVik.XForms.Data.Interfaces.Admin
{
    using CyvoVik.XForms.Data.Interfaces.Admin.Model;
    using CyvoVik.XForms.Data.Interfaces.Payment.Model;
    using System.Threading;
    using System.Threading.Tasks;

    /// <summary>
    /// Represents the interface of the Administrator API service
    /// </summary>
    public interface IAdminService
    { 
        /// <summary>
        /// Call to the API service to get the administrator card
        /// </summary>
        /// <param name="name">Name of the Administrator</param>
        /// <param name="cancellationToken">CancelToken</param>
        /// <returns>Administrator card info result</returns>
        Task<AdminCardResult> GetCardInfo(string name, CancellationToken? cancellationToken = null);

        /// <summary>
        /// Call to the API service to get the administrator report
        /// </summary>
        /// <param name="name">Administrator name</param>
        /// <param name="purchaseItem">The purchase item</param>
        /// <param name="cancellationToken">CancelToken</param>
        /// <returns>Report info result</returns>
        Task<AdminReportResult> GetReportInfo(string name, PurchaseItem purchaseItem, CancellationToken? cancellationToken = null);
    }
}
