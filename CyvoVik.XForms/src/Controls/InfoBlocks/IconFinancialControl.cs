/*
 * Builds a padded vertical card from an IconFinancialInfo, entirely in the constructor. A
 * three-row grid holds the bold name on top, then the bold text with a 20×20 icon to its right,
 * then a subtitle footer. The icon source comes from
 * IconImageRecognizer.GetImageResource(info.Icon). When info.Text ends with the localized currency
 * text, the subtitle is read as a number, reformatted in the app culture, and given the currency
 * suffix.
 */
using System;
using Xamarin.Forms;
using CyvoVik.XForms.ViewModels.InfoBlocks;
using CarouselView.FormsPlugin.Abstractions;
using CyvoVik.XForms.Localization;

namespace CyvoVik.XForms.Controls.InfoBlocks
{
    public class IconFinancialControl : StackLayout
    {
        /// <summary>
        /// Grid that holds every child view. It is public, so callers can reach the built layout
        /// after construction.
        /// </summary>
        public Grid textMultilineStack;

        public IconFinancialInfo Info { get; private set; }

        /// <summary>
        /// Font sizes for the title, middle text and footer. They are read only while the labels
        /// are created, so changing them after the constructor has no visible effect.
        /// </summary>
        int TitleSize = 13;
        int TextSize = 14;
        int SubTitleSize = 12;

        public IconFinancialControl(IconFinancialInfo info)
        {
            Info = info;

            Device.OnPlatform(() => {
                TitleSize = 13;
                TextSize = 14;
                SubTitleSize = 12;
            });

            Padding = new Thickness(15, 5, 15, 10);
            Spacing = 0;
            Orientation = StackOrientation.Vertical;
            HorizontalOptions = LayoutOptions.StartAndExpand;

            textMultilineStack = new Grid()
            {
                VerticalOptions = LayoutOptions.End,
                Padding = new Thickness(10, 10, 0, 10)
            };

            // Three auto-height rows: title, text with icon, footer. Column 0 takes the remaining
            // width and column 1 sizes to the icon, which keeps the text left of the icon.
            textMultilineStack.RowDefinitions = new RowDefinitionCollection()
            {
                new RowDefinition(){ Height = GridLength.Auto },
                new RowDefinition(){ Height = GridLength.Auto },
                new RowDefinition(){ Height = GridLength.Auto },
            };

            textMultilineStack.ColumnDefinitions = new ColumnDefinitionCollection()
            {
                new ColumnDefinition(){ Width= new GridLength(1, GridUnitType.Star) },
                new ColumnDefinition(){ Width = GridLength.Auto }
            };

            StackLayout titleStack = new StackLayout() { VerticalOptions = LayoutOptions.FillAndExpand, HorizontalOptions = LayoutOptions.FillAndExpand, Padding = new Thickness(0, 10) };

            titleStack.Children.Add(new Label
            {
                FontSize = TitleSize,

                Text = info.Name,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalTextAlignment = TextAlignment.Center,
                TextColor = Color.Black,
                FontAttributes = FontAttributes.Bold
            });

            // The title spans both columns, so the name can use the full width above the icon.
            Grid.SetRow(titleStack, 0);
            Grid.SetColumnSpan(titleStack, 2);
            Grid.SetColumn(titleStack, 0);

            textMultilineStack.Children.Add(titleStack);

            Label hoverTextLabel = new Label()
            {
                Text = info.Text,
                FontSize = TextSize,
                FontAttributes = FontAttributes.Bold,
                VerticalTextAlignment = TextAlignment.Start,
                HorizontalOptions = LayoutOptions.StartAndExpand
            };

            Image hoverImage = new Image
            {
                WidthRequest = 20,
                HeightRequest = 20,
                Source = (IconImageRecognizer.GetImageResource(info.Icon)),
                HorizontalOptions = LayoutOptions.Start,
            };

            textMultilineStack.Children.Add(hoverImage);

            StackLayout footer = new StackLayout() { Spacing = 0, Padding = new Thickness(0, 0, 5, 0), VerticalOptions = LayoutOptions.Start, HorizontalOptions = LayoutOptions.FillAndExpand };

            // info.Text must be non-null for EndsWith. On a currency match, Convert.ToDecimal
            // parses Subtitle; null gives 0 and non-numeric text throws FormatException. The
            // result is printed with format N in App.Current.culture, so 1234.5 shows as 1,234.50
            // or 1.234,50 plus the currency, depending on that culture's separators. Otherwise
            // Subtitle is shown unchanged.
            footer.Children.Add(new Label
            {
                FontSize = SubTitleSize,
                Text = info.Text.EndsWith(TextResources.App_Currency) ? $"{Convert.ToDecimal(info.Subtitle).ToString("N", App.Current.culture)} {TextResources.App_Currency}" : info.Subtitle,
                HorizontalTextAlignment = TextAlignment.Start,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalOptions = LayoutOptions.StartAndExpand,
            });

            // hoverImage was added before its cell was set. Row and column are attached
            // properties, so setting them after Add still places it in row 1, column 1 at layout.
            Grid.SetRow(hoverTextLabel, 1);
            Grid.SetColumn(hoverTextLabel, 0);

            textMultilineStack.Children.Add(hoverTextLabel);

            Grid.SetRow(hoverImage, 1);
            Grid.SetColumn(hoverImage, 1);

            // The footer spans both columns below the text and icon.
            Grid.SetRow(footer, 2);
            Grid.SetColumnSpan(footer, 2);
            Grid.SetColumn(footer, 0);

            textMultilineStack.Children.Add(footer);

            Children.Add(textMultilineStack);

        }
    }
}
