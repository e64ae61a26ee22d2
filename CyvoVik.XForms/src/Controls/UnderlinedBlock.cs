/*
 * An Editor with link-coloured text and a bindable NavigateCommand. Whenever that property
 * changes, OnPropertyChanged swaps in a new TapGestureRecognizer bound to the current command, so
 * a tap runs the latest one. It also exposes an optional text colour, which sets OverrideTextColor
 * when assigned, and an optional font size.
 */
using Xamarin.Forms;
using System.Windows.Input;
using CyvoVik.XForms.Statics;

namespace CyvoVik.XForms.Controls
{
    public class UnderlinedBlock : Editor
    {
        public static readonly BindableProperty NavigateCommandProperty;

        TapGestureRecognizer _tapGestureRecognizer;

        static UnderlinedBlock()
        {
            NavigateCommandProperty = BindableProperty.Create("NavigateCommand", typeof(ICommand), typeof(UnderlinedLabel));
        }


        public UnderlinedBlock()
        {
            this.TextColor = Palette.LinkColor;
        }

        /// <summary>
        /// Stays false until UnderlinedBlockTextColor is set, and nothing in this class sets it
        /// back to false.
        /// </summary>
        public bool OverrideTextColor { get; private set; } 

        Color underlineBlockTextColor;
        public Color UnderlinedBlockTextColor
        {
            get
            {
                return underlineBlockTextColor;
            }
            set
            {
                underlineBlockTextColor = value;
                OverrideTextColor = true;
            }
        }

        public float? UnderlinedBlockFontSize{get;set;}


        public ICommand NavigateCommand
        {
            get { return (ICommand)GetValue(NavigateCommandProperty); }
            set { SetValue(NavigateCommandProperty, value); }
        }

        protected override void OnPropertyChanged(string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);

            if (propertyName == "NavigateCommand")
            {
                // Removing the previous recognizer first keeps a single tap handler attached, so a
                // replaced command is not run as well.
                if (_tapGestureRecognizer != null)
                    this.GestureRecognizers.Remove(_tapGestureRecognizer);

                _tapGestureRecognizer = new TapGestureRecognizer { Command = NavigateCommand };
                this.GestureRecognizers.Add(_tapGestureRecognizer);
            }
        }
    }
}
