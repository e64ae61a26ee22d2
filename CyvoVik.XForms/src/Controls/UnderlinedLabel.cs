/*
 * Gives a Label the palette's link colour and makes it tappable. Each time NavigateCommand is set,
 * the label swaps its previous tap recognizer for a new one bound to that command, so at most one
 * recognizer of its own is attached.
 */
using System.Windows.Input;
using CyvoVik.XForms.Statics;
using Xamarin.Forms;

namespace CyvoVik.XForms.Controls
{
    public class UnderlinedLabel : Label
    {

        public static readonly BindableProperty NavigateCommandProperty =
            BindableProperty.Create("NavigateCommand", typeof(ICommand), typeof(UnderlinedLabel));

        private TapGestureRecognizer _tapGestureRecognizer;

        public UnderlinedLabel()
        {

            TextColor = Palette.LinkColor;
        }

        public ICommand NavigateCommand
        {
            get
            {
                return (ICommand) GetValue(NavigateCommandProperty);
            }
            set
            {
                SetValue(NavigateCommandProperty, value);
            }
        }

        protected override void OnPropertyChanged(string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);

            // The string must match the name registered for the bindable property. Setting the
            // command to null still adds a recognizer, which has no command.
            if (propertyName == "NavigateCommand")
            {
                if (_tapGestureRecognizer != null)
                {
                    GestureRecognizers.Remove(_tapGestureRecognizer);
                }

                _tapGestureRecognizer = new TapGestureRecognizer
                {
                    Command = NavigateCommand,
                };
                GestureRecognizers.Add(_tapGestureRecognizer);
            }
        }
    }
}
