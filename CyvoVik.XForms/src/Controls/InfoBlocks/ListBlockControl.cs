/*
 * Builds a titled, framed vertical list of the controls for every element of a ListInfoGroup, with
 * a separator between neighbouring entries. The title is added first. The entries go into a
 * transparent body stack with no spacing, and that stack is placed in a shadowed CustomFrame added
 * as this layout's last child.
 */
using System;
using CyvoVik.XForms.ViewModels.InfoBlocks;
using CyvoVik.XForms.Localization;
using Xamarin.Forms;
using CyvoVik.XForms.Statics;

namespace CyvoVik.XForms.Controls.InfoBlocks
{
    public class ListBlockControl : TitledInfoGroupControl
    {
        public ListBlockControl(ListInfoGroup block)
        {
            AddTitle(block);

            this.VerticalOptions = LayoutOptions.FillAndExpand;
            this.HorizontalOptions = LayoutOptions.FillAndExpand;
            this.Orientation = StackOrientation.Vertical;
            this.Padding = new Thickness(0);

            var bodyLayout = new StackLayout
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Spacing = 0,
                Padding = new Thickness(5, 5),
                Orientation = StackOrientation.Vertical,
                BackgroundColor = Color.Transparent,
                IsClippedToBounds = false,
            };

            var index = 1;
            foreach (var info in block.InfoElements)
            {
                // Each entry wraps the control that InfoElementFactory returns, with 5 units of
                // padding above and below.
                var child = new ContentView
                {
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Padding = new Thickness(0, 5),
                    Content = ViewModels.InfoBlocks.InfoElementFactory.GetInfoBlockControl(info)
                };

                bodyLayout.Children.Add(child);

                // index counts entries from 1, so a separator follows every entry except the last.
                // With 3 elements the body holds entry, separator, entry, separator, entry. With
                // one element there is no separator, and with none the body stays empty.
                if (index < (block.InfoElements.Count))
                {
                    bodyLayout.Children.Add(GetSeparator());
                }

                index++;
            }

            var frame = new CustomFrame
            {
                Content = bodyLayout,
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
