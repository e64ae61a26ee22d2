/*
 * Builds an info group with an optional title row above the group's views. The constructor adds
 * the title only for a TitledInfoGroup with non-blank GroupText, then calls AddViews, so the title
 * is the first child. The title row is a grid with the title in a star column. When Help is set, a
 * tappable help link in an auto column shows the help text in an alert.
 */
using System.Linq;
using CyvoVik.XForms.Localization;
using CyvoVik.XForms.Statics;
using CyvoVik.XForms.ViewModels.InfoBlocks;
using Xamarin.Forms;

namespace CyvoVik.XForms.Controls.InfoBlocks
{
	public class TitledInfoGroupControl : InfoGroupControl
	{
		public TitledInfoGroupControl(InfoGroup block)
			: base()
		{
			if (block is TitledInfoGroup)
			{
				TitledInfoGroup titledInfoGroup = block as TitledInfoGroup;
				AddTitle(titledInfoGroup);
			}

			AddViews(block);
		}



		/// <summary>
		/// Adds no title and no views.
		/// </summary>
		public TitledInfoGroupControl ()
		{
		}

		private View BuildTitleFrame(TitledInfoGroup block)
		{
			// Changes the spacing and padding of this control itself, so they are set to zero only
			// when a title is built.
			Spacing = 0;
			Padding = new Thickness(0);

			var groupTitle = new Label
			{
				Text = block.GroupText,
				FontSize = 18,
				FontAttributes = FontAttributes.Bold,
				HorizontalTextAlignment = TextAlignment.Start,
				TextColor = Palette.GroupTitlesTextColor
			};

			var MegaGrid = new Grid()
			{
				Padding = new Thickness(15, 11),
				HorizontalOptions = LayoutOptions.FillAndExpand,
				IsClippedToBounds = true,
				ColumnDefinitions =
				{
					new ColumnDefinition {
						Width = new GridLength(1, GridUnitType.Star)
				},
					new ColumnDefinition {
						Width = GridLength.Auto
				}
			}
			};

			MegaGrid.Children.Add(groupTitle, 0, 0);

			if (!string.IsNullOrEmpty(block.Help))
			{
				var h = new StackLayout() { Orientation = StackOrientation.Horizontal, HorizontalOptions = LayoutOptions.EndAndExpand, IsClippedToBounds = true };

				var helptext = new Label
				{
					Text = TextResources.Help_Text,
					FontSize = 14,
					HorizontalOptions = LayoutOptions.EndAndExpand,
					VerticalTextAlignment = TextAlignment.Center,
					TextColor = Palette.GroupTitlesTextColor
				};

				var toolTipImage = new Image()
				{
					WidthRequest = 18,
					HeightRequest = 18,
					Source = ImageNames.QUESION_BLUE,
					HorizontalOptions = LayoutOptions.Start
				};

				h.Children.Add(toolTipImage);
				h.Children.Add(helptext);
					
				h.GestureRecognizers.Add(new TapGestureRecognizer()
				{
					NumberOfTapsRequired = 1,
					Command = new Command(() =>
					{
						// Shows the alert on the last page of the navigation stack.
						App.Current.Navigation.NavigationStack.LastOrDefault().DisplayAlert(Localization.TextResources.Help_Text, block.Help, Localization.TextResources.Global_Ok);
					})
				});

				MegaGrid.Children.Add(h, 1, 0);
			}



			return MegaGrid;
		}

		protected void AddTitle(TitledInfoGroup block)
		{
			// Blank GroupText skips the whole row, including the help link, even when Help is set.
			if (!string.IsNullOrWhiteSpace(block.GroupText))
			{
				Children.Add(BuildTitleFrame(block));
			}
		}

		protected void AddHeader(TitledInfoGroup block)
		{
		}
	}
}
