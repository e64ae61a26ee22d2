/*
 * Shows a centered black label bound to the binding context's Title, on a background that starts
 * white and is bound to the context's Background.
 */
using Xamarin.Forms;

namespace CyvoVik.XForms.Controls
{
    public class TestView :ContentView
    {
        public TestView()
        {
            BackgroundColor = Color.White;

            Label title = new Label
            {
                XAlign = TextAlignment.Center,
                TextColor = Color.Black,
            };
            title.SetBinding(Label.TextProperty, "Title");

            // When the binding context provides Background, it replaces the white set above.
            this.SetBinding(BackgroundColorProperty, "Background");

            Content = new StackLayout
            {
                Children =
                {
                    title
                },
                VerticalOptions = LayoutOptions.CenterAndExpand,
            };
        }
    }
}
