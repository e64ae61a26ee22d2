/*
 * Offers payment method choices and raises OnPaymentMethodSelected with the tapped method. The
 * constructor attaches a tap handler to each button, but the Domi option is only shown and wired
 * for one lint value.
 */
using CyvoVik.XForms.Controls;
using CyvoVik.XForms.Data.Interfaces.Common.Model;
using CyvoVik.XForms.Data.Interfaces.Payment;
using CyvoVik.XForms.Statics;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CyvoVik.XForms.Pages.Payment
{
    public partial class CardPaymentOptionView : CardPaymentOptionViewXaml
    {
        public CardPaymentOptionView(Lint lint)
        {
            // This must run first because the named buttons are created here.
            InitializeComponent();

            paypalBtn.GestureRecognizers.Add(new TapGestureRecognizer((view) =>
            {
                OnPaymentMethodSelected?.Invoke(this, PaymentMethod.PayPal);
            }));

            creditCardBtn.GestureRecognizers.Add(new TapGestureRecognizer((view) =>
            {
                OnPaymentMethodSelected?.Invoke(this, PaymentMethod.Card);
            }));

            // For any other lint, the Domi frame keeps its XAML visibility and tapping it raises
            // nothing.
            if (lint == Lint.TO_CLI)
            {
                (domicBtn.Parent as Frame).IsVisible = true;
                domicBtn.GestureRecognizers.Add(new TapGestureRecognizer((view) =>
                {
                    OnPaymentMethodSelected?.Invoke(this, PaymentMethod.Domi);
                }));
            }
        }

        /// <summary>
        /// Raised with this view as sender. If no handler is subscribed, taps do nothing.
        /// </summary>
        public event PaymentMethodSelected OnPaymentMethodSelected;
	}
}
