namespace CyvoVik.XForms.Data.Interfaces.Company
{
    using CyvoVik.XForms.Data.Interfaces.Company.Model;
    using CyvoVik.XForms.Data.Interfaces.Payment.Model;
    using System.Threading;
    using System.Threading.Tasks;

    /// <summary>
    /// Interface for detail company
    /// </summary>
    public interface ICompanyDetailService
    {
        /// <summary>
        /// Call to the API service to get the company card
        /// </summary>
        /// <param name="cif">CIF of the Company</param>
        /// <param name="cancellationToken">CancelToken</param>
        /// <returns>Company card info result</returns>
        Task<CompanyCardResult> GetCardInfo(string cif, CancellationToken? cancellationToken = null);

        /// <summary>
        /// Call to the API service to get the company report
        /// </summary>
        /// <param name="cif">CIF of the Company</param>
        /// <param name="purchaseItem">The purchase item</param>
        /// <param name="cancellationToken">CancelToken</param>
        /// <returns>Report info result</returns>
        Task<CompanyReportResult> GetReportInfo(string cif, PurchaseItem purchaseItem, CancellationToken? cancellationToken = null);

        /// <summary>
        /// Initiates the download of the PDF report with the company data
        /// </summary>
        /// <param name="cif">CIF of the company</param>
        /// <param name="cancellationToken">CancelToken</param>
        /// <returns>Task result</returns>
        Task DownloadReport(string cif, CancellationToken? cancellationToken = null);

        /// <summary>
        /// Initiate the operation of creating the PDF report with the company data and sends it by email, through Web backend
        /// </summary>
        /// <param name="cif">CIF of the company</param>
        /// <param name="cancellationToken">CancelToken</param>
        /// <returns>Task result</returns>
        Task EmailReport(string cif, CancellationToken? cancellationToken = null);
    }
}
