/*
 * A tabbed page base whose BindingContext is typed to the view model. Outside code can only set
 * it, and subclasses read it through ViewModel. It has no request-cancellation tracking.
 */
namespace CyvoVik.XForms
{
    using CyvoVik.XForms.Utils;
    using System.Linq.Expressions;
    using Utils;
    using ViewModels.Base;
    using Xamarin.Forms;

    public abstract class ModelBoundTabbedPage<TViewModel> : TabbedPage
        where TViewModel : BaseViewModel
    {
        protected TViewModel ViewModel => base.BindingContext as TViewModel;

        public new TViewModel BindingContext
        {
            // The getter is private, so only this class reads it. Subclasses use ViewModel
            // instead.
            private get
            {
                return base.BindingContext as TViewModel;
            }

            set
            {
                base.BindingContext = value;
                OnPropertyChanged(ObjectExtensions.GetPropertyName(() => BindingContext));
            }
        }
    }
}
