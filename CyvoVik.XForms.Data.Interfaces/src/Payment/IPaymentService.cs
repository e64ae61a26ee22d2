namespace CyvoVik.XForms.Data.Interfaces.Payment
{
    using CyvoVik.XForms.Data.Interfaces.Payment.Model;
    using System.ComponentModel;
    using System.Threading;
    using System.Threading.Tasks;

    /// <summary>
    /// Enum containing the diferent payment methods
    /// </summary>
    [DefaultValue(None)]
    public enum PaymentMethod
    {
        /// <summary>
        /// None payment
        /// </summary>
        None,
        /// <summary>
        /// Card payment
        /// </summary>
        Card = 3,
        /// <summary>
        /// PayPal payment
        /// </summary>
        PayPal,
        /// <summary>
        /// DirectDebit payment
        /// </summary>
        Domi
    }

    /// <summary>
    /// SubProducts of the no-payment section
    /// </summary>
    public enum PurchaseType
    {
        /// <summary>
        /// Used in search to indicate current search is for companies (not filtered)
        /// </summary>
        Company = 1,

        /// <summary>
        /// Used in search to indicate current search is for administrators (not filtered)
        /// </summary>
        Administrator = 2,

        /// <summary>
        /// Used in search to indicate current search is for MicroDB's (not filtered)
        /// </summary>
        MicroBD = 3
    }

    /// <summary>
    /// Represents the interface of the Payment API service
    /// </summary>
    public interface IPaymentService
    {
        /// <summary>
        /// Gets the purchase info of a company report
        /// </summary>
        /// <param name="cif">Cif of the company</param>
        /// <param name="cancellationToken">CancelToken</param>
        /// <returns>Result of the API call</returns>
        Task<PurchaseInfoResult> GetCompanyReportPurchaseInfoAsync(string cif, CancellationToken? cancellationToken = null);

        /// <summary>
        /// Gets the purchase info of an administrator report
        /// </summary>
        /// <param name="name">Administrator name</param>
        /// <param name="cancellationToken">CancelToken</param>
        /// <returns>Result of the API call</returns>
        Task<PurchaseInfoResult> GetAdministratorReportPurchaseInfoAsync(string name, CancellationToken? cancellationToken = null);
        
        /// <summary>
        /// Gets the purchase info of a MicroDB for the given area
        /// </summary>
        /// <param name="downLeftLatitude">Bottom Left latitude</param>
        /// <param name="downLeftLongitude">Bottom Left longitude</param>
        /// <param name="upRightLatitude">Top Right latitude</param>
        /// <param name="upRightLongitude">Top Right longitude</param>
        /// <param name="CNAES_Filters">Filters by district and CNAE</param>
        /// <param name="cancellationToken">CancelToken</param>
        /// <returns>Result of the API call</returns>
        Task<PurchaseInfoResult> GetMicroDBPurchaseInfoAsync(double downLeftLatitude, double downLeftLongitude, double upRightLatitude, double upRightLongitude, string CNAES_Filters, CancellationToken? cancellationToken = null);

        /// <summary>
        /// Gets the payment reference for a purchase
        /// </summary>
        /// <param name="item">The purchase item</param>
        /// <param name="method">The payment method</param>
        /// <param name="cancellationToken">CancelToken</param>
        /// <returns>Result of the API call</returns>
        Task<PaymentReference> GetPaymentReference(PurchaseItem item, PaymentMethod method, CancellationToken? cancellationToken = null);

        /// <summary>
        /// Represents the process of performing a payment
        /// </summary>
        /// <param name="item">Items with payment info</param>
        /// <param name="paymentMethod">Payment method to use</param>
        /// <param name="cancellationToken">CancelToken</param>
        /// <returns></returns>
        Task<PaymentResult> DoPaymentAsync(PurchaseItem item, PaymentMethod paymentMethod, CancellationToken? cancellationToken = null);

        /// <summary>
        /// Call the API to verify the payment
        /// </summary>
        /// <param name="paymentId">The ID of the  payment (obtained through GetPaymentReference in step 1)</param>
        /// <param name="cancellationToken">Cancellation token</param>
        /// <returns>Result of the verification</returns>
        Task<VerifyPaymentResult> VerifyPaymentAsync(string paymentId, CancellationToken? cancellationToken = null);
    }
}
