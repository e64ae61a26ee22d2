/*
 * Builds a horizontally scrolling row from a HorizontalSlideInfoGroup, adding one control per info
 * element in order, each produced by InfoElementFactory.GetInfoBlockControl.
 */
using Xamarin.Forms;
using CyvoVik.XForms.ViewModels.InfoBlocks;

namespace CyvoVik.XForms.Controls
{
    public class ScrollViewWithoutBars : ScrollView
    {
        public ScrollViewWithoutBars(HorizontalSlideInfoGroup group)
        {
            this.Orientation = ScrollOrientation.Horizontal;
            this.Padding = new Thickness (0, 5, 0, 5);

            // Zero spacing keeps the blocks flush with each other, and the left padding of 20
            // indents the first one.
            StackLayout stack = new StackLayout 
            {
                Spacing = 0,
                Orientation = StackOrientation.Horizontal,
                Padding = new Thickness(20, 5, 0, 10)
            };

            foreach (IInfoElement de in group.InfoElements)
            {
                stack.Children.Add(InfoElementFactory.GetInfoBlockControl(de, false));
            }

            this.Content = stack;
        }
    }
}
