/*
 * Gives a content view a typed view-model: the BindingContext setter stores the value in the base
 * binding context and raises a property change, and ViewModel reads it back cast to TViewModel.
 */
using System.Linq.Expressions;
using CyvoVik.XForms.Utils;
using CyvoVik.XForms.ViewModels.Base;
using Xamarin.Forms;

namespace CyvoVik.XForms
{
    public abstract class ModelBoundContentView<TViewModel> : ContentView
        where TViewModel : BaseViewModel
    {
        protected TViewModel ViewModel
        {
            // This resolves to the typed property below, so a context of any other type gives
            // null.
            get { return BindingContext as TViewModel; }
        }

        public TViewModel BindingContext
        {
            private get { return base.BindingContext as TViewModel; }
            set
            {
                base.BindingContext = value;
                OnPropertyChanged(ObjectExtensions.GetPropertyName<TViewModel>(()=>BindingContext));
            }
        }
    }
}
