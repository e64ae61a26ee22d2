/*
 * A horizontal scroll view that lays out one control per info element of the group, in a single
 * row with no spacing; InfoElementFactory builds each control.
 */
using Xamarin.Forms;
using CyvoVik.XForms.ViewModels.InfoBlocks;

namespace CyvoVik.XForms.Controls
{
	public class ScrollViewCustomBar : ScrollView
	{
		public ScrollViewCustomBar (HorizontalSlideInfoGroup group)
		{
			Orientation = ScrollOrientation.Horizontal;
			Padding = new Thickness (0, 10, 0, 10);
			StackLayout stackContainer = new StackLayout () {
				Orientation = StackOrientation.Horizontal,
				Padding = new Thickness (20, 10, 0, 10),
				Spacing = 0
			};
			foreach (var infoElement in group.InfoElements)
			{
				var infoElementControl = InfoElementFactory.GetInfoBlockControl (infoElement);
				stackContainer.Children.Add (infoElementControl);
			}
			Content = stackContainer;
		}

		double scrollSize;

		double ScrollSize{
			get {
				return scrollSize;
			}
			// The setter only ever raises the stored size, so the field keeps the largest value
			// seen. For example, setting 300 and then 200 leaves 300.
			set {
				if (value > scrollSize) {
					scrollSize = value;
				}
			}
		}
	}
}
