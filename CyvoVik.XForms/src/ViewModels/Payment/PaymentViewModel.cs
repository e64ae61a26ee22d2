/*
 * Groups a product with fresh user, billing and terms sub-view models for a payment screen. Both
 * constructors build the same three children; only the second sets Product.
 */
using CyvoVik.XForms.ViewModels.Base;
using Xamarin.Forms;
using System.Runtime.CompilerServices;

namespace CyvoVik.XForms.ViewModels.Payment
{
    public class PaymentViewModel : BaseViewModel
    {
        public PaymentViewModel() : base(null)
        {
            UserData = new PaymentUserInfoViewModel();
            BillingData = new PaymentBillingInfoViewModel();
            Terms = new PaymentTermsViewModel();
        }

        public PaymentViewModel(Shop.ProductModel product) : base(null)
        {
            Product = product;
            UserData = new PaymentUserInfoViewModel();
            BillingData = new PaymentBillingInfoViewModel();
            Terms = new PaymentTermsViewModel();
        }

        /// <summary>
        /// Null when the parameterless constructor was used.
        /// </summary>
        public Shop.ProductModel Product { get; set; }
        public PaymentUserInfoViewModel UserData { get; set; }
        public PaymentBillingInfoViewModel BillingData { get; set; }
        public PaymentTermsViewModel Terms { get; set; }
    }
}
