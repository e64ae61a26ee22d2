namespace CyvoVik.XForms.Data.Interfaces.Payment.Model
{
    /// <summary>
    /// Enum with the results of a payment
    /// </summary>
    public enum PaymentStatus
    {
        /// <summary>
        /// Successful
        /// </summary>
        Successful = 0,
        /// <summary>
        /// Payment cancelled
        /// </summary>
        Cancelled = 1,
        /// <summary>
        /// Failed
        /// </summary>
        Failed = 2
    }
}
