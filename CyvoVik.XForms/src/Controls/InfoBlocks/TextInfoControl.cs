/*
 * Shows a TextInfo as an optional name label above its text. The text is rendered as a plain
 * label, a selectable editor, or an icon-and-text row when a URL is given. Each constructor stores
 * its settings and chooses the mode, then Build appends children from those fields. Changing
 * Selectable clears the children and rebuilds them, and sizesAdjusted keeps the iOS size reduction
 * from repeating on each rebuild.
 */
using CyvoVik.XForms.Statics;
using CyvoVik.XForms.ViewModels.InfoBlocks;
using Xamarin.Forms;

namespace CyvoVik.XForms.Controls.InfoBlocks
{
	public class TextInfoControl : StackLayout
	{
		bool hasDefaultPadding;
		int textSize;
		int subTextSize;
		bool bold;
		string url;
		bool sizesAdjusted;

		public TextInfo Info;
		TextInfo textBlock;

		TEXT_CONTROL_TYPE type;
		/// <summary>
		/// Ignored in link mode. Setting it to true on empty text switches the mode, but Build
		/// still adds no text view.
		/// </summary>
		public bool Selectable
		{
			get
			{
				return type == TEXT_CONTROL_TYPE.SELECTABLE;
			}
			set
			{
				if (type != TEXT_CONTROL_TYPE.LINK)
				{
					if (value)
					{
						type = TEXT_CONTROL_TYPE.SELECTABLE;
					}
					else
					{
						type = TEXT_CONTROL_TYPE.DEFAULT;
					}

					// Build only appends, so without this clear the old views would stay beside
					// the new ones.
					Children.Clear(); 
					Build();
				}
			}
		}
		/// <summary>
		/// Build reads this field, so a change shows only after a rebuild; link text uses the
		/// palette colour instead.
		/// </summary>
		public Xamarin.Forms.Color LabelTextColor = Palette.GroupTitlesTextColor;


		public TextInfoControl(TextInfo TextBlock,
			bool Selectable,
			bool HasDefaultPadding = true,
			int TextSize = 20,
			int SubTextSize = 15,
			bool Bold = true)
		{
			type = TEXT_CONTROL_TYPE.DEFAULT;
			// Selectable takes effect only when there is text to select.
			if (Selectable && !string.IsNullOrEmpty(TextBlock.Text))
			{
				type = TEXT_CONTROL_TYPE.SELECTABLE;
			}

			textBlock = TextBlock;
			hasDefaultPadding = HasDefaultPadding;
			textSize = TextSize;
			subTextSize = SubTextSize;
			bold = Bold;
			url = "";

			Build();
		}


		public TextInfoControl(TextInfo TextBlock,
			string Url = "",
			bool HasDefaultPadding = true,
			int TextSize = 20,
			int SubTextSize = 15,
			bool Bold = true)
		{
			type = TEXT_CONTROL_TYPE.DEFAULT;
			textBlock = TextBlock;
			hasDefaultPadding = HasDefaultPadding;
			textSize = TextSize;
			subTextSize = SubTextSize;
			bold = Bold;
			url = Url;

			// A non-empty URL selects link mode, where the URL becomes the image source of the
			// icon.
			if (!string.IsNullOrEmpty(Url))
			{
				type = TEXT_CONTROL_TYPE.LINK;
			}

			Build();
		}

		void Build()
		{
			Info = textBlock;
			HorizontalOptions = LayoutOptions.FillAndExpand;
			IsClippedToBounds = true;

			// With a single action, OnPlatform applies it only on iOS. There, both text sizes
			// shrink by 4 on the first Build call.
			Device.OnPlatform(() => {
				if (!sizesAdjusted)
				{
					textSize = textSize - 4;
					subTextSize = subTextSize - 4;
					sizesAdjusted = true;
				}
			});

			Padding = hasDefaultPadding ? 
				new Thickness(20,5) : 
				new Thickness(5, 5, 5, 5);

			Spacing = 0;

			// Name needs non-whitespace content, while Text only needs to be non-empty, so
			// whitespace-only text still gets a view.
			if (!string.IsNullOrWhiteSpace(Info.Name))
			{
				Children.Add(new Label
				{
					HorizontalOptions = LayoutOptions.FillAndExpand,
					Text = Info.Name,
					TextColor = LabelTextColor,
					FontSize = subTextSize
				});
			}

			if (!string.IsNullOrEmpty(Info.Text))
			{
				switch (type)
				{
					case TEXT_CONTROL_TYPE.SELECTABLE:

						Children.Add(new ExtendedEditor()
						{
							HorizontalOptions = LayoutOptions.FillAndExpand,
							TextColor = LabelTextColor,
							Text = Info.Text,
							FontSize = textSize,
							FontAttributes = bold ? FontAttributes.Bold : FontAttributes.None
						});

						break;

					case TEXT_CONTROL_TYPE.LINK:
                        
						// The auto column is sized to the icon, and the star column takes the rest
						// of the width for the text.
						var textGrid = new Grid()
						{
							ColumnDefinitions = new ColumnDefinitionCollection 
							{
								new ColumnDefinition {
									Width = GridLength.Auto
							},new ColumnDefinition {
									Width = new GridLength(1, GridUnitType.Star)
							}
						},
							ColumnSpacing = 5,
							Padding = new Thickness(0),
							HorizontalOptions = LayoutOptions.FillAndExpand,
							VerticalOptions = LayoutOptions.FillAndExpand
						};

						var image = new Xamarin.Forms.Image()
						{
							Source = url,
							HorizontalOptions = LayoutOptions.Start,
							VerticalOptions = LayoutOptions.Start,
							HeightRequest = 22,
							WidthRequest = 22,
						};

						// The right and top padding space the 22-unit icon from the text and lower
						// it slightly to meet the first text line.
						var imageOptions = new ContentView()
						{
							HorizontalOptions = LayoutOptions.Start,
							VerticalOptions = LayoutOptions.FillAndExpand,
							Padding = new Thickness(0, 3, 5, 0),
							Content = image
						};

						var linkText = new Label()
						{
							HorizontalOptions = LayoutOptions.FillAndExpand,
							TextColor = Palette.GroupTitlesTextColor,
							Text = Info.Text,
							FontSize = textSize,
							FontAttributes = bold ? FontAttributes.Bold : FontAttributes.None
						};

						textGrid.Children.Add(imageOptions, 0, 0);
						textGrid.Children.Add(linkText, 1, 0);

						Children.Add(textGrid);

						break;

					default:

						Children.Add(new Label
						{
							HorizontalOptions = LayoutOptions.FillAndExpand,
							TextColor = LabelTextColor,
							Text = Info.Text,
							FontSize = textSize,
							FontAttributes = bold ? FontAttributes.Bold : FontAttributes.None
						});

						break;
				}
			}
		}
	}
}
