/*
 * Shows one ProductModel as a card: a two-by-two grid that pairs localized captions with the
 * company name and product description, then the price and a buy button. The grid sits in a
 * horizontal infoBlock stack, which is added first to the main stack. The price stack and the
 * button follow underneath, and the whole stack becomes the frame's content. Pressing the button
 * raises OnClick with the stored Model, so a subscriber learns which product was chosen.
 */
using Xamarin.Forms;
using CyvoVik.XForms.ViewModels.Shop;
using CyvoVik.XForms.Localization;

namespace CyvoVik.XForms.Controls.OfferList
{
    class ProductBlock : Frame
    {
        public ProductModel Model { get; private set; }

        public ProductBlock(ProductModel model)
        {
            // Model is stored before any view is built because the grid labels read Model while
            // the price label reads the parameter. Both refer to the same object.
            Model = model;

            var mainLayout = new StackLayout
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };

            var infoBlock = new StackLayout
            {
                Padding = new Thickness(0, 0, 0, 0),
                Orientation = StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.EndAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };

            // Rows size to their content, and the columns split the width 1 to 2. In a 300-wide
            // grid the captions get 100 and the values get 200.
            var grid = new Grid
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                RowDefinitions = new RowDefinitionCollection
                {
                    new RowDefinition { Height = new GridLength(1, GridUnitType.Auto)},
                    new RowDefinition { Height = new GridLength(1, GridUnitType.Auto)}
                },
                ColumnDefinitions = new ColumnDefinitionCollection
                {
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength(2, GridUnitType.Star) }
                },
            };

            // Each cell holds a one-label stack with CenterAndExpand, which centres the label
            // vertically within its row.
            var placeHolderBlock1 = new StackLayout
            {
                Spacing = 0,
                Padding = new Thickness(0, 0, 0, 0),
                VerticalOptions = LayoutOptions.CenterAndExpand,

                Children =
                {
                    new Label
                    {
                        Text = TextResources.companyNameLbl,
                        HorizontalOptions = LayoutOptions.Start
                    }
                }
            };

            var placeHolderBlock2 = new StackLayout
            {
                Spacing = 0,
                Padding = new Thickness(0, 0, 0, 0),
                VerticalOptions = LayoutOptions.CenterAndExpand,

                Children =
                {
                    new Label
                    {
                        Text = Model.CompanyName,
                        VerticalOptions = LayoutOptions.Center,
                        HorizontalOptions = LayoutOptions.Start
                    }
                }
            };
            // Row and column are attached properties, so setting them after Add still places the
            // view. This stack goes to row 0, column 0, and the company name goes beside it in
            // column 1.
            grid.Children.Add(placeHolderBlock1);
            Grid.SetRow(placeHolderBlock1, 0);
            Grid.SetColumn(placeHolderBlock1, 0);

            grid.Children.Add(placeHolderBlock2);
            Grid.SetRow(placeHolderBlock2, 0);
            Grid.SetColumn(placeHolderBlock2, 1);

            var placeHolderBlock3 = new StackLayout
            {
                Spacing = 0,
                Padding = new Thickness(0, 0, 0, 0),
                VerticalOptions = LayoutOptions.CenterAndExpand,

                Children =
                {
                    new Label
                    {
                        Text = TextResources.selectedProductLbl,
                        HorizontalOptions = LayoutOptions.Start
                    }
                }
            };

            var placeHolderBlock4 = new StackLayout
            {
                Spacing = 0,
                Padding = new Thickness(0, 0, 0, 0),
                VerticalOptions = LayoutOptions.CenterAndExpand,

                Children =
                {
                    new Label
                    {
                        Text = Model.ProductDescription,
                        VerticalOptions = LayoutOptions.Center,
                        HorizontalOptions = LayoutOptions.Start
                    }
                }
            };

            // The second row holds the selectedProductLbl caption in column 0 and the product
            // description in column 1.
            grid.Children.Add(placeHolderBlock3);
            Grid.SetRow(placeHolderBlock3, 1);
            Grid.SetColumn(placeHolderBlock3, 0);

            grid.Children.Add(placeHolderBlock4);
            Grid.SetRow(placeHolderBlock4, 1);
            Grid.SetColumn(placeHolderBlock4, 1);

            // The grid goes into infoBlock, the first child of the main stack, so the details
            // appear above the price.
            infoBlock.Children.Add(grid);
            mainLayout.Children.Add(infoBlock);

            // Price block.
            var priceLayout = new StackLayout
            {
                Padding = new Thickness(0, 10, 0, 10),
                Orientation = StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.EndAndExpand,
                HorizontalOptions = LayoutOptions.CenterAndExpand,

                Children =
                {
                    new Label
                    {
                        // A Price of 20 shows as "PVP 20 " followed by the App_Currency text.
                        // Unlike OfferListBlock, there is no per-month figure.
                        Text = $"PVP {model.Price.ToString()} {TextResources.App_Currency}",
                        FontAttributes = FontAttributes.Bold,
                        FontSize = 16,
                        TextColor = Color.Lime,
                        VerticalOptions = LayoutOptions.CenterAndExpand,
                        HorizontalOptions = LayoutOptions.CenterAndExpand
                    }
                }
            };

            mainLayout.Children.Add(priceLayout);

            // Button
            var button = new Button
            {
                Text = $"{TextResources.BuyNow_Btn}   >",
                BackgroundColor = Color.Yellow
            };

            // The button is added as the last child, so it sits below the price.
            button.Clicked += Button_Clicked;
            mainLayout.Children.Add(button);

            Content = mainLayout;
            Padding = new Thickness(15, 10, 15, 10);
        }

        /// <summary>
        /// Forwards the press as OnClick with this card's model. Nothing happens when there are no
        /// subscribers.
        /// </summary>
        private void Button_Clicked(object sender, System.EventArgs e)
        {
            OnClick?.Invoke(Model);
        }

        /// <summary>
        /// onClicked
        /// </summary>
        public event OnProductBlockClicked OnClick;
        /// <summary>
        /// Handler signature for OnClick: subscribers receive the ProductModel the card was built
        /// from.
        /// </summary>
        public delegate void OnProductBlockClicked(ProductModel model);
    }
}
