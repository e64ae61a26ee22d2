/*
 * Builds a horizontal, clipped row holding one padded TextInfoControl for a text block, and turns
 * a single tap on either the row or that inner control into a call of the supplied delegate with
 * the block. Both tap recognizers read the public action field only when they fire, so reassigning
 * it after construction changes what a tap calls.
 */
using CyvoVik.XForms.Statics;
using CyvoVik.XForms.ViewModels.InfoBlocks;
using Xamarin.Forms;

namespace CyvoVik.XForms.Controls.InfoBlocks
{
	public class BlockTextWithActionImageControl<TBlockTypeInfo> : StackLayout where TBlockTypeInfo : TextInfo
	{
		public TBlockTypeInfo Info { get; private set; }
		public OnTapAction action;

		public BlockTextWithActionImageControl(TBlockTypeInfo textBlock, OnTapAction tapAction, string imageUrl = "")
		{
			Info = textBlock;
			IsClippedToBounds = true;
			this.action = tapAction;
			Orientation = StackOrientation.Horizontal;
			HorizontalOptions = this.HorizontalOptions = LayoutOptions.FillAndExpand;
			Children.Add(AddBlockTextControlToView(
				textBlock,
				imageUrl
			));
			GestureRecognizers.Add(new TapGestureRecognizer
			{
				NumberOfTapsRequired = 1,
				Command = new Command(() => {
					action(Info);
				})
			});
		}

		private TextInfoControl AddBlockTextControlToView(TBlockTypeInfo textBlock, string imageUrl)
		{
			// The control stays in the row even when the text is empty, so the row still has a tap
			// target.
			var content = new TextInfoControl(textBlock, imageUrl)
			{
				Padding = new Thickness(20, 5)
			};
			// The inner control gets its own recognizer too, so a tap that lands on it still calls
			// action with Info.
			content.GestureRecognizers.Add(new TapGestureRecognizer
			{
				NumberOfTapsRequired = 1,
				Command = new Command(() => {
					action(Info);
				})
			});

			return content;
		}

		public delegate void OnTapAction(TBlockTypeInfo textBlock);
	}
}
