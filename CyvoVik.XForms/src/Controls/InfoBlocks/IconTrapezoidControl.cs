/*
 * Builds one row of a stepped info graphic: a colored trapezoid holding the item name, joined to a
 * tinted panel with the item text, an icon and a subtitle. The row index sets both the fill color,
 * through GetTrapezoidColor and ColorSwitch, and an inset that grows by TriangleWidth per side for
 * each row. TriangleView pieces at the cell edges draw the slanted ends and the joint between the
 * two halves.
 */
using System;
using Xamarin.Forms;
using CyvoVik.XForms.ViewModels;
using CyvoVik.XForms.ViewModels.InfoBlocks;
using CyvoVik.XForms.Localization;

namespace CyvoVik.XForms.Controls.InfoBlocks
{
	public class IconTrapezoidControl : ContentView
	{
		int ColorTrapezoidWidth = 124;
		const int TriangleWidth = 4;
		int MainText_Size = 15;
		int SubText_Size = 12;
		int CurrentRowCount;
		public IconTrapezoidInfo Info { get; private set; }
		public IconTrapezoidControl(IconTrapezoidInfo info, int row)
		{
			CurrentRowCount = row;
			Info = info;

			// Device.OnPlatform takes the iOS action as its first parameter, so these smaller
			// sizes apply only on iOS. They must be set before Content is built below, because the
			// layout reads them once.
			Device.OnPlatform(() =>
			{
				ColorTrapezoidWidth = 95;
				MainText_Size = 12;
				SubText_Size = 10;
			});

			if (row == 0)
			{
				Padding = new Thickness(20, 30, 20, 0);
			}
			else {
				Padding = new Thickness(20, 0, 20, 0);
			}

			Padding = new Thickness(20, 0, 20, 0);

			HorizontalOptions = LayoutOptions.StartAndExpand;

			// Two star columns split the width 0.4 to 0.6 between the colored shape and the text
			// panel. The padding insets both by TriangleWidth times row on each side: row 0 gets
			// none, and row 3 gets 12 on the left and right.
			Content = new Grid
			{
				Padding = new Thickness(TriangleWidth * row, 0, TriangleWidth * row, 0),
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.FillAndExpand,
				ColumnSpacing = 3,
				RowSpacing = 0,
				RowDefinitions =
				{
					new RowDefinition{Height=GridLength.Auto},
				},
				ColumnDefinitions =
				{
					new ColumnDefinition{Width=new GridLength(0.4, GridUnitType.Star)},
					new ColumnDefinition{Width=new GridLength(0.6, GridUnitType.Star)}
				},
				Children = {
					{
						new Grid
						{
							// Colored shape: a left triangle, a center column of fixed width
							// ColorTrapezoidWidth holding the name, and a closing triangle, over
							// the row color.
							ColumnSpacing = 0,
							RowSpacing = 0,
							Padding=new Thickness(0),
							HorizontalOptions = LayoutOptions.FillAndExpand,
							VerticalOptions = LayoutOptions.FillAndExpand,
							BackgroundColor = GetTrapezoidColor(row),
							RowDefinitions =
							{
								new RowDefinition{Height=new GridLength(1, GridUnitType.Star)},
							},
							ColumnDefinitions =
							{
								new ColumnDefinition{Width=TriangleWidth},
								new ColumnDefinition{Width=ColorTrapezoidWidth},
								new ColumnDefinition{Width=TriangleWidth}
							},
							Children =
							{
								{ new TriangleView(TriangleView.TriangleSide.Left), 0, 0 },

								{
									new StackLayout
									{
										// The name label uses a fixed size of 11, unaffected by
										// the iOS size change; the 60 height request is what the
										// Auto row of the outer grid has to fit.
										Spacing = 0,
										Padding= new Thickness(0),
										Children = {
											new Label{Text=info.Name,TextColor=Color.White,FontSize=11, VerticalOptions=LayoutOptions.CenterAndExpand, VerticalTextAlignment=TextAlignment.Center, HorizontalOptions=LayoutOptions.CenterAndExpand},
										},
										VerticalOptions=LayoutOptions.FillAndExpand,
										HorizontalOptions=LayoutOptions.FillAndExpand,
										Orientation=StackOrientation.Horizontal,
										HeightRequest=60
									}, 1, 0
								},

								{ new TriangleView(TriangleView.TriangleSide.Internal_Close), 2, 0 },
							}
						}, 0, 0
					},

					{
						new Grid
						{
							// The negative left padding pulls this half leftward by TriangleWidth,
							// toward the closing triangle of the colored shape.
							Padding = new Thickness(-TriangleWidth, 0, 0, 0),
							HorizontalOptions = LayoutOptions.FillAndExpand,
							VerticalOptions = LayoutOptions.FillAndExpand,
							ColumnSpacing = 0,
							RowSpacing = 0,
							RowDefinitions =
							{
								new RowDefinition{Height=new GridLength(1, GridUnitType.Star)},
							},
							ColumnDefinitions =
							{
								new ColumnDefinition{Width=TriangleWidth},
								new ColumnDefinition{Width=new GridLength(1, GridUnitType.Star)},
								new ColumnDefinition{Width=TriangleWidth}
							},
							Children =
							{
								{ new TriangleView(TriangleView.TriangleSide.Internal_Open), 0, 0 },

								{
									new Grid
									{
										// Text and icon sit in the top-left cell of a 1.5 to 1
										// grid, and the subtitle sits alone in the bottom-right
										// cell on a dark background.
										Padding= new Thickness(5,0,0,0),
										BackgroundColor = Statics.Palette.GroupTitlesBackgroundColor,
										HorizontalOptions = LayoutOptions.FillAndExpand,
										VerticalOptions = LayoutOptions.FillAndExpand,
										ColumnSpacing = 0 ,
										RowSpacing = 0,
										RowDefinitions =
										{
											new RowDefinition{Height=new GridLength(1, GridUnitType.Star)},
											new RowDefinition{Height=GridLength.Auto},
										},
										ColumnDefinitions =
										{
											new ColumnDefinition{Width=new GridLength(1.5, GridUnitType.Star)},
											new ColumnDefinition{Width=new GridLength(1, GridUnitType.Star)}
										},
										Children =
										{
											{
												new StackLayout{
													VerticalOptions=LayoutOptions.CenterAndExpand, HorizontalOptions=LayoutOptions.CenterAndExpand,
													Orientation=StackOrientation.Horizontal,
													Spacing=5,
													Padding= new Thickness(0),
													Children =
													{
														new Label{Text=info.Text,FontSize= MainText_Size, VerticalOptions=LayoutOptions.CenterAndExpand, VerticalTextAlignment=TextAlignment.Center, HorizontalOptions=LayoutOptions.CenterAndExpand},
														new Image{
															Source = IconImageRecognizer.GetImageResource(info.Icon),
															HorizontalOptions=LayoutOptions.CenterAndExpand,
															VerticalOptions = LayoutOptions.CenterAndExpand,
															WidthRequest=8, HeightRequest=8
														},
													}
												}, 0, 0
											},
											{
												new Label{
													// When Text ends with the currency string, Subtitle
													// is parsed as a number and formatted with group
													// separators and two decimals in the app culture,
													// then followed by the currency. Under an English
													// culture, 1234.5 shows as 1,234.50.
													// Convert.ToDecimal throws if Subtitle is not
													// numeric text.
													BackgroundColor=Statics.Palette.DarkGray,
													Text = info.Text.EndsWith(TextResources.App_Currency)
														? string.Format("{0} {1}", Convert.ToDecimal(info.Subtitle).ToString("N", App.Current.culture), TextResources.App_Currency)
														: info.Subtitle,
													TextColor=Color.White,
													FontSize = SubText_Size, 
													VerticalOptions=LayoutOptions.CenterAndExpand, VerticalTextAlignment=TextAlignment.Center, HorizontalOptions=LayoutOptions.CenterAndExpand
												}, 1, 1
											},
										}
									}, 1, 0
								},

								{ new TriangleView(TriangleView.TriangleSide.Right){ BackgroundColor = Statics.Palette.GroupTitlesBackgroundColor }, 2, 0 },
							}
						}, 1, 0
					}
				}
			};
		}


		protected override SizeRequest OnSizeRequest(double widthConstraint, double heightConstraint)
		{
			return base.OnSizeRequest(widthConstraint, heightConstraint);
		}

		/// <summary>
		/// Maps a 0-based row to color index 1 to 6, and rows 0 to 5 take 1 to 6 in order. From row
		/// 6 on, the 1-based number is tested against 6, 5, 4, 3 and 2, and the first divisor wins;
		/// if none divides it, the % 1 test picks color 1. For example, row 11 becomes 12 and gives
		/// 6, row 7 becomes 8 and gives 4, and row 6 becomes 7 and gives 1. Row -1 becomes 0 and
		/// gets the default background.
		/// </summary>
		public Color GetTrapezoidColor(int row)
		{
			row++;

			if (row < 7)
			{
				return ColorSwitch(row);
			}
			else
			{
				if (row % 6 == 0)
				{
					return ColorSwitch(6);
				}
			}

			if (row % 5 == 0)
			{
				return ColorSwitch(5);
			}

			if (row % 4 == 0)
			{
				return ColorSwitch(4);
			}
			if (row % 3 == 0)
			{
				return ColorSwitch(3);
			}
			if (row % 2 == 0)
			{
				return ColorSwitch(2);
			}
			if (row % 1 == 0)
			{
				return ColorSwitch(1);
			}

			return ColorSwitch(0);
		}

		/// <summary>
		/// Indexes 1 to 6 give six fixed hex colors; any other value, such as 0, falls to the
		/// palette background color.
		/// </summary>
		public Color ColorSwitch(int row)
		{
			switch (row)
			{
				case 1:
					return Color.FromHex("2a95fb");
				case 2:
					return Color.FromHex("3abefc");
				case 3:
					return Color.FromHex("73d6fa");
				case 4:
					return Color.FromHex("63cba6");
				case 5:
					return Color.FromHex("44a765");
				case 6:
					return Color.FromHex("0f8636");
				default:
					return Statics.Palette.BackgroundColor;
			}
		}




	}
}
