/*
 * Wraps a XAML-defined label in a tappable view: Text reads and writes the label's text directly,
 * and a tap gesture added in the constructor raises OnClick, which does nothing when no handler is
 * attached.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

/// <summary>
/// Text with right arrow.
/// </summary>

namespace CyvoVik.XForms.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ButtonTextWithRightArrow : ContentView
    {
        public string Text
        {
            get
            {
                return lblTitle.Text;
            }

            set
            {
                lblTitle.Text = value;
            }
        }

        public ButtonTextWithRightArrow()
        {
            // Must run first, because Text and the tap handler rely on lblTitle and the view tree
            // built from the XAML.
            InitializeComponent();
            GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = new Command(() =>
                {
                    OnClick?.Invoke();
                })
            });
        }
        public delegate void OnElementClicked();
        public event OnElementClicked OnClick;
    }
}
