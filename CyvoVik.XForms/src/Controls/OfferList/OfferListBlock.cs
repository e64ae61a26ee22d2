/*
 * Shows one OfferModel as a card: a bold title, one centred label per Info line, the price with
 * its per-month price, and a buy button. The model is kept in Model and passed back through
 * OnClick when the button is pressed, so a subscriber learns which offer was picked without
 * keeping its own link from card to model.
 */
using Xamarin.Forms;
using CyvoVik.XForms.ViewModels.Shop;
using CyvoVik.XForms.Localization;

namespace CyvoVik.XForms.Controls.OfferList
{
    class OfferListBlock : Frame
    {
        public OfferModel Model { get; private set; }

        public OfferListBlock(OfferModel model)
        {
            Model = model;

            var mainLayout = new StackLayout
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };

            // StartAndExpand here, CenterAndExpand on the descriptions and EndAndExpand on the
            // price spread the three parts down the card when it is taller than its content.
            var titleLabel = new Label
            {
                Text = model.Title,
                FontAttributes = FontAttributes.Bold,
                VerticalOptions = LayoutOptions.StartAndExpand,
                HorizontalOptions = LayoutOptions.CenterAndExpand
            };

            var descLayout = new StackLayout
            {
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };

            // Each Info entry becomes its own centred line. An empty Info leaves the middle
            // section with no labels.
            foreach(var info in model.Info)
            {
                descLayout.Children.Add(new Label
                {
                    Text = info,
                    HorizontalOptions = LayoutOptions.CenterAndExpand
                });
            }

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
                        // Price goes straight into the string, so a Price of 20 reads "PVP 20 "
                        // followed by the App_Currency text. The smaller label beside it shows
                        // PricePerMonth, the currency and App_Period in brackets.
                        Text = $"PVP {model.Price } {TextResources.App_Currency}",
                        FontAttributes = FontAttributes.Bold,
                        FontSize = 16,
                        TextColor = Color.Lime,
                        VerticalOptions = LayoutOptions.CenterAndExpand,
                        HorizontalOptions = LayoutOptions.StartAndExpand
                    },
                    new Label
                    {
                        Text = $"({ model.PricePerMonth } { TextResources.App_Currency} { TextResources.App_Period })",
                        FontSize = 12,
                        VerticalOptions = LayoutOptions.CenterAndExpand,
                        HorizontalOptions = LayoutOptions.EndAndExpand
                    }
                }
            };

            // The order of these calls puts the title on top, then the descriptions, then the
            // price, with the button appended below them.
            mainLayout.Children.Add(titleLabel);
            mainLayout.Children.Add(descLayout);
            mainLayout.Children.Add(priceLayout);

            // Button
            var button = new Button
            {
                Text = $"{TextResources.BuyNow_Btn}   >",
                BackgroundColor = Color.Yellow
            };

            button.Clicked += Button_Clicked;
            mainLayout.Children.Add(button);

            Content = mainLayout;
            Padding = new Thickness(15, 10, 15, 10);
        }

        /// <summary>
        /// Forwards the press as OnClick with this card's model. With no subscribers nothing
        /// happens.
        /// </summary>
        private void Button_Clicked(object sender, System.EventArgs e)
        {
            OnClick?.Invoke(Model);
        }

        /// <summary>
        /// onClicked
        /// </summary>
        public event OnOfferBlockClicked OnClick;
        /// <summary>
        /// Handler signature for OnClick: it receives the OfferModel the card was built from, not
        /// the button or the event args.
        /// </summary>
        public delegate void OnOfferBlockClicked(OfferModel model);
    }
}
