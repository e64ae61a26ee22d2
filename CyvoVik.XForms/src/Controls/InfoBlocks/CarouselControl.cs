/*
 * Builds a titled, framed carousel that pages horizontally through one view per element of a
 * CarouselSlideInfoGroup. The constructor adds the title first. It then wraps each element's
 * control from InfoElementFactory in a ContentView and makes the list of those views the
 * carousel's ItemsSource. It sizes the carousel as a square from the main page width and adds it
 * inside a shadowed CustomFrame as this layout's last child.
 */
using CarouselView.FormsPlugin.Abstractions;
using CyvoVik.XForms.ViewModels.InfoBlocks;
using CyvoVik.XForms.Statics;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Xamarin.Forms;

namespace CyvoVik.XForms.Controls.InfoBlocks
{
    public class CarouselControl : TitledInfoGroupControl
    {
        CarouselViewControl myCarousel = new CarouselViewControl();

        public CarouselControl(CarouselSlideInfoGroup block)
        {
            AddTitle(block);

            this.VerticalOptions = LayoutOptions.FillAndExpand;
            this.HorizontalOptions = LayoutOptions.FillAndExpand;
            this.Orientation = StackOrientation.Vertical;
            this.Padding = new Thickness(0);

            var carousel = new CarouselViewControl
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.Transparent,

                ItemsSource = new ObservableCollection<ContentView>(),
                Position = 0,
                InterPageSpacing = 10,
                Orientation = CarouselViewOrientation.Horizontal,
                ShowIndicators = true
            };
            

            var items = new List<ContentView>();
            var index = 1;

            foreach (var info in block.InfoElements)
            {
                // Each element's control is wrapped so padding and fill options apply around it.
                // An empty InfoElements gives an empty carousel.
                var child = new ContentView
                {
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Padding = new Thickness(0,5),
                    Content = ViewModels.InfoBlocks.InfoElementFactory.GetInfoBlockControl(info)
                };

                items.Add(child);

                // This replaces the padding set in the initializer, so each slide keeps only 30
                // units of bottom padding and none on top.
                child.Padding = new Thickness(0, 0, 0, 30);
                index++;
            }

            // The width is read once, at construction, so the carousel keeps this size if the page
            // later changes width. A 360-wide page gives a 360 by 360 request.
            var carouselSize = Application.Current.MainPage.Width;

            carousel.HeightRequest = carouselSize;
            carousel.WidthRequest = carouselSize;

            // The built list replaces the empty collection set in the initializer, and slides
            // appear in InfoElements order.
            carousel.ItemsSource = items;

            var frame = new CustomFrame
            {
                Content = carousel,
                BackgroundColor = Palette.FrameColor,
                Padding = new Thickness(0),

                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HasShadow = true,
                IsClippedToBounds = false
            };

            this.Children.Add(frame);
        }
    }
}
