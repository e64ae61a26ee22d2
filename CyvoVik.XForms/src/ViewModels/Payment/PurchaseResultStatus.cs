/*
 * Lists the purchase outcomes; Awaiting is zero, so an unset status reads as Awaiting.
 */
namespace CyvoVik.XForms.ViewModels.Payment {
    public enum PurchaseResultStatus
    {
        Awaiting,
        Succeeded,
        Cancelled,
        Failed
    }
}
