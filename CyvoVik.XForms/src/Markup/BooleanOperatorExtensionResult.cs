/*
 * Wraps one boolean and raises PropertyChanged only when a new value differs from the stored one,
 * so bindings to Value refresh on real changes.
 */
using System.ComponentModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CyvoVik.XForms.Markup
{
    // Clase de apoyo, metodo de encapsulamiento.
    public class BooleanOperatorExtensionResult: INotifyPropertyChanged
    {
        bool mValue;

        public bool Value
        {

            get
            {
                return mValue;
            }
            set
            {
                // Assigning the current value again does nothing and raises no event.
                if (mValue != value)
                {
                    mValue = value;
                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(CyvoVik.XForms.Utils.ObjectExtensions.GetPropertyName(() => Value)));
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

    }
}
