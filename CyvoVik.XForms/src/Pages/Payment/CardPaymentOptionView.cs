/*
 * Declares a generic page that returns a typed result through a Task, and a handler taking the
 * sending view and a PaymentMethod.
 */
using System.Threading.Tasks;

using Xamarin.Forms;

using CyvoVik.XForms.Data.Interfaces.Payment;

namespace CyvoVik.XForms.Pages.Payment {
    public interface IAwaitablePage<TResult>
    {
        Task<TResult> GetResult();
    }

    public delegate void PaymentMethodSelected(CardPaymentOptionView sender, PaymentMethod method);
}
