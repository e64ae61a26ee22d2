/*
 * Shows an icon entry as a shadowed frame whose content is one horizontal stack: a bold title on a
 * blue block, then the icon image beside the entry text on a tinted block. The constructor creates
 * Layout first, because AddTitleRow and AddImageAndLabelRow both append to it, and assigns it to
 * Content last. Because the stack is horizontal, the two blocks sit side by side rather than one
 * under the other.
 */
using Xamarin.Forms;
using CyvoVik.XForms.ViewModels.InfoBlocks;
using CyvoVik.XForms.Statics;

namespace CyvoVik.XForms.Controls.InfoBlocks
{
    public class OldIconControl : CustomFrame
    {
		StackLayout Layout;
        public IconInfo Info { get; private set; }
        public OldIconControl(IconInfo iconInfo)
        {
			Layout = new StackLayout();
			Padding = new Thickness(10);
			HasShadow = true;
			IsClippedToBounds = false;
			WidthRequest = 30;
			HeightRequest = 30;

			Info = iconInfo;

            Layout.Spacing = 0;
            Layout.Orientation = StackOrientation.Horizontal;

            HorizontalOptions = HorizontalOptions = LayoutOptions.Start;
            AddTitleRow(iconInfo.Name);
            AddImageAndLabelRow(iconInfo.Text, iconInfo.Icon);

            Content = Layout; 
        }

        private void AddTitleRow(string title)
        {
			Layout.Children.Add(new StackLayout
			{
				HeightRequest = 40,
				Padding = new Thickness(10, 15, 10, 15),
				BackgroundColor = Palette.ButtonBlue,
				Children =
				{
                    new Label
                    {
                        Text = title,
                        FontAttributes = FontAttributes.Bold,
                        HorizontalOptions = LayoutOptions.CenterAndExpand,
                        TextColor = Palette.NavigationBarTextColor
                    }
				}
			});
        }

		/// <summary>
		/// The image comes from IconImageRecognizer for the given icon and sits left of the text, 3
		/// units apart.
		/// </summary>
		private void AddImageAndLabelRow(string text, IconImage icon)
        {
			Layout.Children.Add(new StackLayout
			{
				BackgroundColor = Palette.GroupTitlesBackgroundColor,
				Orientation = StackOrientation.Horizontal,
				Spacing = 3,
				VerticalOptions = LayoutOptions.FillAndExpand,
				Padding = new Thickness(0, 0, 0, 0),
				Children =
				{
                    IconImageRecognizer.GetImageForIcon(icon),
					new StackLayout
					{
						Spacing = 0,
						Children ={ new Label { Text = text, FontSize = 12, HorizontalOptions = LayoutOptions.CenterAndExpand } }
					}
				}
			});
        }

    }
}
