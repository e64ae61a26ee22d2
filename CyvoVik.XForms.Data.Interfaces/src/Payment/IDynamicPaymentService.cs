namespace CyvoVik.XForms.Data.Interfaces.Payment
{
    using Model;
    using System.Threading;
    using System.Threading.Tasks;

    /// <summary>
    /// Interface to manage the bank card data
    /// </summary>
    public interface IDynamicPaymentService
    { 
        /// <summary>
        /// Represents the process of performing a payment
        /// </summary>
        /// <param name="item">Items with payment info</param>
        /// <param name="paymentMethod">Payment method to use</param>
        /// <param name="cancellationToken">CancelToken</param>
        /// <returns></returns>
        Task<PaymentResult> DoPaymentAsync(PurchaseItem item, PaymentMethod paymentMethod, CancellationToken? cancellationToken = null);
    }
}
