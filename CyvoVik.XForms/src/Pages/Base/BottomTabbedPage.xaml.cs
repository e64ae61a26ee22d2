/*
 * BottomTabbedPage adds nothing to TabbedPage. ModelBoundBottomTabbedPage layers a
 * view-model-typed binding context on top of it.
 */
using Xamarin.Forms;
using CyvoVik.XForms.ViewModels;
using CyvoVik.XForms.ViewModels.Base;
using CyvoVik.XForms.Utils;
using System.Linq.Expressions;

namespace CyvoVik.XForms.Pages.Base
{
    public class BottomTabbedPage : TabbedPage
    {
        public BottomTabbedPage ()
        {
        }
    }

    public abstract class ModelBoundBottomTabbedPage<TViewModel> : BottomTabbedPage where TViewModel : BaseViewModel
    {
        protected TViewModel ViewModel
        {
            get { return BindingContext as TViewModel; }
        }

        /// <summary>
        /// Hides the base BindingContext with a typed one. Writes store the value on the base and
        /// raise a change for this name. Reads give null when the context is of another type.
        /// </summary>
        public TViewModel BindingContext
        {
            private get { return base.BindingContext as TViewModel; }
            set
            {
                base.BindingContext = value;
                OnPropertyChanged (ObjectExtensions.GetPropertyName (() => BindingContext));
            }
        }
    }
}
