/*
 * Tracks two consent checkboxes for the payment flow. Each setter re-raises PayTermsCompleted,
 * which depends only on PrivacyTerms, so the email consent does not affect whether this step is
 * complete.
 */
using CyvoVik.XForms.ViewModels.Base;

namespace CyvoVik.XForms.ViewModels.Payment
{
    public class PaymentTermsViewModel : BaseViewModel
    {
        bool mPrivacyTerms;
        bool mEmailTerms;

        public bool PrivacyTerms
        {
            get { return mPrivacyTerms; }

            set
            {
                SetProperty(ref mPrivacyTerms, value, "PrivacyTerms");
                RaisePropertyChanged(() => PayTermsCompleted);
            }
        }

        public bool EmailTerms
        {
            get { return mEmailTerms; }

            set
            {
                SetProperty(ref mEmailTerms, value, "EmailTerms");
                RaisePropertyChanged(() => PayTermsCompleted);
            }
        }

        public bool PayTermsCompleted
        {
            get
            {
                // EmailTerms has no effect here: with PrivacyTerms true and EmailTerms false, this
                // still returns true.
                return PrivacyTerms;
            }
        }

        public PaymentTermsViewModel() : base(null)
        {
        }
    }
}
