/*
 * Builds a card for a ScrollIconInfo as a two-row grid: a fixed-height title bar with the bold
 * Name on top, and below it a body whose background follows the icon value. The body is a single
 * button when IsBuyButton is set. Otherwise it is the Texto label across both body columns when
 * the icon is NONE, or the label beside the icon image. Font sizes are settled first, because the
 * labels copy them when they are created.
 */
using Xamarin.Forms;
using CyvoVik.XForms.Statics;
using CyvoVik.XForms.ViewModels.InfoBlocks;
using CyvoVik.XForms.ViewModels.Base;

namespace CyvoVik.XForms.Controls.InfoBlocks
{
    public class IconControl : Grid
    {
        public StackLayout titleWrapper;

        public ScrollIconInfo Info { get; private set; }
        private int TextSize;
        private int TitletSize;

        public IconControl(ScrollIconInfo iconInfo)
        {
            // Row 0 sizes to the title bar, and row 1 takes all remaining height for the body.
            this.RowDefinitions = new RowDefinitionCollection
            {
                new RowDefinition { Height = GridLength.Auto },
                new RowDefinition { Height = new GridLength(1, GridUnitType.Star) }
            };
            this.TextSize = 17;
            this.TitletSize = 15;
            this.Info = iconInfo;
            ColumnSpacing = 0;
            RowSpacing = 0;
            Padding = new Thickness(15, 5);
            // Name must not be null, since its Length is read; a 29-character name gets 180, and
            // one of 30 or more characters gets 220.
            WidthRequest = Info.Name.Length < 30 ? 180 : 220;
            VerticalOptions = LayoutOptions.FillAndExpand;
            HorizontalOptions = LayoutOptions.FillAndExpand;

            // The single positional argument of Device.OnPlatform is the iOS action, so only iOS
            // gets the smaller 14 and 12 sizes. This has to run before the labels below read
            // TextSize and TitletSize.
            Device.OnPlatform(() =>
            {
                this.TextSize = 14;
                this.TitletSize = 12;
            });
            titleWrapper = new StackLayout
            {
                Padding = new Thickness(10, 5),
                HeightRequest = 35,
                BackgroundColor = Palette.ButtonBlue,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Children = {
				new Label
				{
						Text= Info.Name,
						FontAttributes = FontAttributes.Bold,
						FontSize=this.TitletSize,
						HorizontalOptions = LayoutOptions.StartAndExpand,
						VerticalOptions = LayoutOptions.CenterAndExpand,
						HorizontalTextAlignment = TextAlignment.Start,
						VerticalTextAlignment=TextAlignment.Center,
                       TextColor=Palette.NavigationBarTextColor,
					}
				}
            };
            // Column 0 takes the spare width for the text, and column 1 sizes to the icon image
            // when one is placed there.
            var infoWrapper = new Grid
            {
                BackgroundColor = GetBackGroundColorForIcon(Info.Icono),
                VerticalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness(10, 5),
                ColumnSpacing = 0,
                RowSpacing = 0,
                RowDefinitions = {
                                    new RowDefinition { Height = new GridLength(1, GridUnitType.Star) }
                                     },
                ColumnDefinitions = {
                                        new ColumnDefinition{ Width = new GridLength(1, GridUnitType.Star)},
                                        new ColumnDefinition{ Width = GridLength.Auto}
                                    }
            };
            var valueWrapper = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Padding = new Thickness(0, 5),
                Spacing = 0,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
            };

            var infoContent = new Label
            {
                Text = Info.Texto,
                TextColor = Color.Black,
                FontSize = TextSize,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalTextAlignment = TextAlignment.Center
            };
            Image image = IconImageRecognizer.GetImageForIcon(Info.Icono);
            valueWrapper.Children.Add(infoContent);
            // In the buy case neither valueWrapper nor image is added, so Texto is not shown.
            if (Info.IsBuyButton)
            {
                var buttonBuy = new Button
                {
                    Text = "Consultar",
                    TextColor = Statics.Palette.NavigationBarTextColor,
                    WidthRequest = 120,
                    HeightRequest = 50,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    Style = App.Current.Resources["DynamicGreenButtonStyle"] as Style
                };
                buttonBuy.Clicked += (s, e) =>
                {
                    OnBuyButtonClicked();

                };
                Grid.SetRow(buttonBuy, 0);
                // Spanning both columns lets the button center across the whole body width.
                Grid.SetColumnSpan(buttonBuy, 2);
                infoWrapper.Children.Add(buttonBuy);
            }
            else
            {
                Grid.SetRow(valueWrapper, 0);
                Grid.SetColumn(valueWrapper, 0);
                // With no icon the text takes both columns; otherwise the image fills the
                // auto-width column 1 next to it.
                if (Info.Icono == IconImage.NONE)
                {
                    Grid.SetColumnSpan(valueWrapper, 2);
                    infoWrapper.Children.Add(valueWrapper);
                }
                else
                {
                    infoWrapper.Children.Add(valueWrapper);
                    Grid.SetRow(image, 0);
                    Grid.SetColumn(image, 1);
                    infoWrapper.Children.Add(image);
                }

            }
            Grid.SetRow(titleWrapper, 0);
            Grid.SetColumn(titleWrapper, 0);
            Children.Add(titleWrapper);
            Grid.SetRow(infoWrapper, 1);
            Grid.SetColumn(infoWrapper, 0);
            Children.Add(infoWrapper);
        }

        /// <summary>
        /// GREEN, RED and YELLOW each map to their own fixed background, and every other value,
        /// NONE included, falls back to the palette's group-title color.
        /// </summary>
        Color GetBackGroundColorForIcon(IconImage icono)
        {
            switch (icono)
            {
                case IconImage.GREEN:
                    return Color.FromRgb(242, 246, 233);
                case IconImage.RED:
                    return Color.FromRgb(252, 236, 232);
                case IconImage.YELLOW:
                    return Color.FromRgb(255, 245, 210);
                default:
                    return Palette.GroupTitlesBackgroundColor;
            }
        }

        void OnBuyButtonClicked()
        {
        }
    }
}
