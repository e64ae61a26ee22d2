/*
 * Builds a compact card from an IconFinancialSubtitleInfo: a colored 15×15 square beside the name,
 * then the bold text with a 12×12 icon, then a subtitle footer, all in a four-column grid.
 * GetColorForFinancial maps Info.dato_grafico's tipo and posicion to a fixed palette to pick the
 * square's color. It reads Info, so Info is assigned before the title row is built. The footer
 * uses the same currency formatting rule as IconFinancialControl.
 */
using System;
using Xamarin.Forms;
using CyvoVik.XForms.ViewModels.InfoBlocks;
using CarouselView.FormsPlugin.Abstractions;
using CyvoVik.XForms.Localization;
using CyvoVik.XForms.Data;

namespace CyvoVik.XForms.Controls.InfoBlocks
{
    public class IconFinancialSubtitleControl : StackLayout
    {
        public IconFinancialSubtitleInfo Info { get; private set; }

        /// <summary>
        /// Values compared with dato_grafico.tipo. A string switch uses exact, case-sensitive
        /// equality, so "activo" would not match.
        /// </summary>
        const string ACTIVO = "ACTIVO";
        const string PASIVO = "PASIVO";
        const string FONDO_MANIOBRA = "FONDO_MAN";
        public IconFinancialSubtitleControl(IconFinancialSubtitleInfo info)
        {
            // Must come first, because GetColorForFinancial, called while building the title row,
            // reads Info.
            Info = info;

            Padding = new Thickness(0, 5);
            Spacing = 0;
            Orientation = StackOrientation.Vertical;
            HorizontalOptions = LayoutOptions.StartAndExpand;

            StackLayout titleStack = new StackLayout() { Orientation = StackOrientation.Horizontal, VerticalOptions = LayoutOptions.FillAndExpand, HorizontalOptions = LayoutOptions.FillAndExpand, Padding = new Thickness(00)};

            // An empty frame used as a colored square left of the name. Its color is fixed here at
            // construction and is not recomputed if dato_grafico changes later.
            titleStack.Children.Add(new CustomFrame { IsClippedToBounds = false, HasShadow = true, BackgroundColor = GetColorForFinancial(), VerticalOptions = LayoutOptions.Center, Padding = new Thickness(0), HorizontalOptions = LayoutOptions.CenterAndExpand, HeightRequest = 15, WidthRequest = 15 });
            titleStack.Children.Add(new Label
            {
                Text = info.Name,
                FontSize = 14,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalTextAlignment = TextAlignment.Center,
                TextColor = Color.Black
            });

            Label subtitle = new Label
            {
                Text = info.Text,
                FontSize = 15,
                FontAttributes = FontAttributes.Bold,
                VerticalTextAlignment = TextAlignment.Start,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };

            Image subtitleImage = new Image
            {
                HeightRequest = 12,
                WidthRequest = 12,
                Source = (IconImageRecognizer.GetImageResource(info.Icon)),
                HorizontalOptions = LayoutOptions.End

            };

            StackLayout footer = new StackLayout() { Spacing = 0, Padding = new Thickness(0, 0, 5, 0), VerticalOptions = LayoutOptions.Start, HorizontalOptions = LayoutOptions.FillAndExpand };

            // Same rule as the text above: Text must be non-null. A currency match parses Subtitle
            // with Convert.ToDecimal, where null gives 0 and non-numeric text throws, then formats
            // it with N in App.Current.culture and appends the currency.
            footer.Children.Add(new Label
            {
                FontSize = 13,
                Text = info.Text.EndsWith(TextResources.App_Currency) ? $"{Convert.ToDecimal(info.Subtitle).ToString("N", App.Current.culture)} {TextResources.App_Currency}" : info.Subtitle,
                HorizontalTextAlignment = TextAlignment.Start,
                HorizontalOptions = LayoutOptions.FillAndExpand,
            });

            // Columns are a star column for the text, a 10-unit gutter, an auto column sized to
            // the icon, and a 10-unit right margin. With ColumnSpacing and RowSpacing set to 0
            // below, those two fixed columns are the only horizontal gaps.
            Grid grid = new Grid()
            {
                VerticalOptions = LayoutOptions.End,
                Padding = new Thickness(0, 0, 0, 0),
                RowDefinitions = new RowDefinitionCollection()
                {
                    new RowDefinition(){ Height = GridLength.Auto },
                    new RowDefinition(){ Height = GridLength.Auto },
                    new RowDefinition(){ Height = GridLength.Auto },
                },
                ColumnDefinitions = new ColumnDefinitionCollection()
                {
                    new ColumnDefinition(){ Width= new GridLength(1, GridUnitType.Star)  },
                    new ColumnDefinition(){ Width = 10 },
                    new ColumnDefinition(){ Width = GridLength.Auto },
                    new ColumnDefinition(){ Width = 10 }
                },
            };
            grid.ColumnSpacing = 0;
            grid.RowSpacing = 0;

            // The title covers columns 0–1 and stops before the icon column. The footer covers
            // 0–2, so nothing occupies the right margin column.
            Grid.SetRow(titleStack, 0);
            Grid.SetColumnSpan(titleStack, 2);
            Grid.SetColumn(titleStack, 0);

            grid.Children.Add(titleStack);

            Grid.SetRow(subtitle, 1);
            Grid.SetColumn(subtitle, 0);

            grid.Children.Add(subtitle);

            // Column 2 is the auto column, so its width follows the 12-unit image between the two
            // gutters.
            Grid.SetRow(subtitleImage, 1);
            Grid.SetColumn(subtitleImage, 2);

            grid.Children.Add(subtitleImage);

            Grid.SetRow(footer, 2);
            Grid.SetColumnSpan(footer, 3);
            Grid.SetColumn(footer, 0);

            grid.Children.Add(footer);

            Children.Add(grid);
        }

        /// <summary>
        /// Picks the square's color. ACTIVO defines posicion 0 and 1, PASIVO defines 0, 1 and 2,
        /// and FONDO_MAN uses one color whatever posicion is. Position 0 shares a color in ACTIVO
        /// and PASIVO. An unknown or null tipo, or a posicion outside those cases, reaches the
        /// break and returns Color.Red; for example, ACTIVO with posicion 2 gives Red. A null Info
        /// or dato_grafico throws, and Convert.ToInt32 throws when posicion cannot be converted.
        /// </summary>
        public Color GetColorForFinancial()
        {
            switch (Info.dato_grafico.tipo)
            {
                case ACTIVO:
                    switch (Convert.ToInt32(Info.dato_grafico.posicion))
                    {
                        case 0:
                            return Color.FromHex("#20457c");
                        case 1:
                            return Color.FromHex("#43c5f6");
                    }
                    break;
                case PASIVO:
                    switch (Convert.ToInt32(Info.dato_grafico.posicion))
                    {
                        case 0:
                            return Color.FromHex("#20457c");
                        case 1:
                            return Color.FromHex("#2d99c1");
                        case 2:
                            return Color.FromHex("#43c5f6");
                    }
                    break;
                case FONDO_MANIOBRA:
                    return Color.FromHex("#d0b4ed");
            }
            return Color.Red;
        }
    }
}
