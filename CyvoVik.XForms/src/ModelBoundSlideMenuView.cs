/*
 * A SlideOverKit menu view whose ViewModel reads BindingContext as TViewModel, giving null when it
 * is another type.
 */
using CyvoVik.XForms.ViewModels.Base;
using SlideOverKit;

namespace CyvoVik.XForms
{
    public abstract class ModelBoundSlideMenuView<TViewModel> : SlideMenuView
        where TViewModel : BaseViewModel
    {
        protected TViewModel ViewModel
        {
            get { return BindingContext as TViewModel; }
        }
    }
}
