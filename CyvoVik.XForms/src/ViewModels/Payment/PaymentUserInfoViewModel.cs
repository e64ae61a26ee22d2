using CyvoVik.XForms.ViewModels.Base;

namespace CyvoVik.XForms.ViewModels.Payment
{
    /// <summary>
    /// The buyer's personal data on the payment screen; nothing reads a member of it yet.
    /// </summary>
    public class PaymentUserInfoViewModel : BaseViewModel
    {
        public PaymentUserInfoViewModel() : base(null)
        {
        }
    }
}
