/*
 * Adds the block's title through the inherited AddTitle, then a ScrollViewCustomBar built from the
 * same block, with 5 units of padding on the sides and bottom.
 */
using Xamarin.Forms;
using CyvoVik.XForms.ViewModels.InfoBlocks;

namespace CyvoVik.XForms.Controls.InfoBlocks
{
	public class HorizontalScrollControl : TitledInfoGroupControl
	{

		public HorizontalScrollControl(HorizontalSlideInfoGroup block)
		{
			AddTitle(block);

			ScrollViewCustomBar scrollView = new ScrollViewCustomBar(block);

			Padding = new Thickness(5,0,5,5);

			Children.Add(scrollView);
		}
	}
}
