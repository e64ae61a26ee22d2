/*
 * Declares two handler delegates: one receives a link string, the other a PurchaseMode value.
 */
using Xamarin.Forms;
using Plugin.Share;

using CyvoVik.XForms.Data.Interfaces.Payment;
using CyvoVik.XForms.ViewModels.Payment;

namespace CyvoVik.XForms.Pages.Payment {
    public delegate void LinkTappedDelegate(string link);
    public delegate void OnPurchaseOptionSelectedDelegate(PurchaseMode purchaseMode);
}
