/*
 * Builds a card from an icon info item: a blue header strip with the bold name, then a tinted grid
 * with the text, a small icon and a subtitle underneath. The ScrollIconInfo constructor copies its
 * fields into a new IconWithSubtitleInfo, so both constructors feed the same Build method.
 */
using Xamarin.Forms;
using CyvoVik.XForms.Localization;
using CyvoVik.XForms.Statics;
using CyvoVik.XForms.ViewModels.InfoBlocks;

namespace CyvoVik.XForms.Controls.InfoBlocks
{
#pragma warning disable
	public class IconWithSubtitleControl : StackLayout
	{
		public IconWithSubtitleInfo info { get; private set; }
		/// <summary>
		/// These default sizes are reduced in Build on iOS, so they must be set before any label is
		/// created.
		/// </summary>
		int TextSize = 17;
		int TitletSize = 15;
		int SubTitletSize = 14;
		public IconWithSubtitleControl (IconWithSubtitleInfo info)
		{
			this.info = info;
			Build();
		}

		/// <summary>
		/// Maps Icono, Subtitulo and Texto onto Icon, Subtitle and Text, so Build only has to
		/// handle one info type.
		/// </summary>
		public IconWithSubtitleControl(ScrollIconInfo info){
			this.info = new IconWithSubtitleInfo{Icon=info.Icono, Name=info.Name, Subtitle=info.Subtitulo, Text = info.Texto};
			Build();
		}

		private void Build(){
			// The single action passed is the iOS slot of Device.OnPlatform, so only iOS gets the
			// smaller sizes 14, 12 and 11.
			Device.OnPlatform (() => {
				TextSize = 14;
				TitletSize = 12;
				SubTitletSize = 11;
			});
			Padding = new Thickness (15, 5);

			Spacing = 0;
			Orientation = StackOrientation.Vertical;
			// Longer names get a wider card. A 12-character name gives 180, and a name of 30
			// characters or more gives 220.
			WidthRequest = info.Name.Length < 30 ? 180 : 220;
			HorizontalOptions = LayoutOptions.FillAndExpand;
			VerticalOptions = LayoutOptions.FillAndExpand;
			var frame = new StackLayout {
				HeightRequest = 35,
				BackgroundColor = Palette.ButtonBlue,
				Spacing = 15,
				HorizontalOptions = LayoutOptions.Fill,
				Padding = new Thickness (10,5),
				Children = {
					new Label {
						Text = info.Name,
						FontSize = TitletSize,
						HorizontalTextAlignment = TextAlignment.Start,
						VerticalTextAlignment = TextAlignment.Center,
						VerticalOptions = LayoutOptions.FillAndExpand,
						HorizontalOptions = LayoutOptions.FillAndExpand,
						TextColor = Palette.NavigationBarTextColor,
						FontAttributes = FontAttributes.Bold
					}
				}
			};
			// Row 0 holds the text in the star column and the icon in the auto column, with a
			// 5-unit gap column between them. Row 1 is sized to its content and holds the
			// subtitle, which spans from column 0 up to column 3, so it covers all three columns.
			var grid = new Grid{
				RowSpacing = 0,
				BackgroundColor = GetBackGroundColorForIcon(info.Icon),
				VerticalOptions = LayoutOptions.FillAndExpand,
				Padding = new Thickness(10),
				RowDefinitions = new RowDefinitionCollection {
					new RowDefinition { Height = new GridLength(1, GridUnitType.Star) },
					new RowDefinition { Height = GridLength.Auto },
				},
				ColumnDefinitions = new ColumnDefinitionCollection {
					new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
					new ColumnDefinition { Width = 5 },
					new ColumnDefinition { Width = GridLength.Auto },
				},
				Children = {
					{ new Label {
						Text = info.Text,
						FontSize = TextSize,
						TextColor = Color.Black,
						VerticalTextAlignment = TextAlignment.Center,
						VerticalOptions = LayoutOptions.CenterAndExpand,
						HorizontalOptions = LayoutOptions.StartAndExpand,
					}, 0, 0 },
					{ new Image { WidthRequest = 16, 
						HeightRequest = 16, 
						VerticalOptions=LayoutOptions.Center,
						Source = ViewModels.InfoBlocks.IconImageRecognizer.GetImageResource(info.Icon), 
						HorizontalOptions = LayoutOptions.Start
					}, 2, 0 },
					{ new StackLayout{Padding= new Thickness(0), Spacing = 0,VerticalOptions=LayoutOptions.Start,HorizontalOptions=LayoutOptions.FillAndExpand, Children = {
							new Label{ FontSize = SubTitletSize,Text = info.Subtitle,VerticalTextAlignment=TextAlignment.End,HorizontalTextAlignment = TextAlignment.Start, HorizontalOptions = LayoutOptions.FillAndExpand}
						}
					}, 0, 3, 1, 2 }
				}
			};
			// Header first, then body, because the vertical stack draws its children in the order
			// they are added.
			Children.Add (frame);
			Children.Add (grid);
		}

		/// <summary>
		/// GREEN, RED and YELLOW get light tints. Any other icon value falls back to the palette's
		/// group title background color.
		/// </summary>
		private Color GetBackGroundColorForIcon(IconImage icono){
			switch (icono) {
			case IconImage.GREEN:
				return Color.FromRgb (242, 246, 233);
			case IconImage.RED:
				return Color.FromRgb (252, 236, 232);
			case IconImage.YELLOW:
				return Color.FromRgb (255, 245, 210);
			default:
				return Palette.GroupTitlesBackgroundColor;
			}
		}
	}
}
