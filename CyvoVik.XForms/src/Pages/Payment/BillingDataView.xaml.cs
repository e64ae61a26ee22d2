/*
 * Billing form that steps focus through its fields as each is completed and hands the payment
 * action to OnNext subscribers.
 */
using System;
using Xamarin.Forms;

namespace CyvoVik.XForms.Pages.Payment
{
    public partial class BillingDataView : BillingDataViewXaml
    {
        public event EventHandler OnNext;

        public BillingDataView()
        {
            InitializeComponent();

            // Completing a field focuses the next one, ending at codigoPostalEntry.
            this.empresaEntry.Completed += (s, e) => this.domicilioEntry.SetEntryFocus();
            this.domicilioEntry.Completed += (s, e) => this.localidadEntry.SetEntryFocus();
            this.localidadEntry.Completed += (s, e) => this.codigoPostalEntry.SetEntryFocus();
        }

        async void DoPayment(object sender, EventArgs evt)
        {
            // Event args are null, so handlers receive no data beyond the sender.
            OnNext?.Invoke(this, null);
        }
    }
}
