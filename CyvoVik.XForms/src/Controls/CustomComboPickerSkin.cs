/*
 * Draws a picker-like surface in a one-row grid: a text label on the left, and a 95-wide right
 * column holding an icon with a thin separator line at its edge. The constructor picks the font
 * size per platform before it creates the label, then lays out the parts and attaches tap
 * recognizers to the three containers. Every tap ends in elementTapped, which invokes the Tapped
 * action set by the owner. CurrentValue keeps the stored value and the shown text in step,
 * starting from "Provincia".
 */
using System;
using Xamarin.Forms;
using CyvoVik.XForms.Statics;

namespace CyvoVik.XForms.Controls {
	/// <summary>
	/// Apariencia del combobox custom
	/// </summary>
	internal class CustomComboPickerSkin : Grid {

		#region Variables

		int fontSize;
		string mCurrentValue;
		public Action Tapped { get; set; }

		ContentView labelContainer;
		Label textLabel;
		BoxView separator;
		StackLayout buttonContainer;
		Image imagen;
		#endregion

		#region Properties

		public string CurrentValue {
			get {
				return mCurrentValue;
			}
			// Writes straight to the label, so a null value leaves the label empty.
			set {
				mCurrentValue = value;
				textLabel.Text = value;
			}
		}
		#endregion

		#region Constructor

		public CustomComboPickerSkin() {
			fontSize = 14;
			mCurrentValue = "Provincia";
            // This must run before textLabel is built, because the label reads fontSize only once.
            // iOS gets 12 and the other platforms keep 14.
            Device.OnPlatform(
                    iOS: (() => fontSize = 12),
                    Android: (() => { }),
                    WinPhone: (() => { }),
                    Default: (() => { }));
			ColumnDefinitions = new ColumnDefinitionCollection {
				new ColumnDefinition { Width = new GridLength (1, GridUnitType.Star) },
				new ColumnDefinition { Width = 95 },
			};

			RowDefinitions = new RowDefinitionCollection {
				new RowDefinition { Height = new GridLength (1, GridUnitType.Star) },
			};

			separator = new BoxView {
				WidthRequest = 0.7,
				VerticalOptions = LayoutOptions.FillAndExpand,
				HorizontalOptions = LayoutOptions.Start,
				BackgroundColor = Palette.GroupTitlesBackgroundColor
			};

			buttonContainer = new StackLayout {
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.FillAndExpand
			};

			// InputTransparent lets taps on the icon fall through to buttonContainer, whose
			// recognizer handles them; textLabel does the same with labelContainer.
			imagen = new Image {
				InputTransparent = true,
				Source = ImageNames.SORT_DESC,
				HeightRequest = 20,
				WidthRequest = 20,
				HorizontalOptions = LayoutOptions.CenterAndExpand,
				VerticalOptions = LayoutOptions.CenterAndExpand
			};

			labelContainer = new ContentView {
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.CenterAndExpand,
				Padding = new Thickness (15, 0)
			};

			textLabel = new Label {
				InputTransparent = true,
				Text = mCurrentValue,
				HorizontalOptions = LayoutOptions.StartAndExpand,
				VerticalTextAlignment = TextAlignment.Center,
				FontSize = fontSize
			};
			labelContainer.Content = textLabel;


			SetRow (labelContainer, 0);
			SetColumn (labelContainer, 0);
			Children.Add (labelContainer);

			// The separator and buttonContainer share column 1. Start alignment with width 0.7
			// puts the line on the column's left edge, and buttonContainer, added later, sits
			// above it.
			SetRow (separator, 0);
			SetColumn (separator, 1);
			Children.Add (separator);


			buttonContainer.Children.Add (imagen);
			SetRow (buttonContainer, 0);
			SetColumn (buttonContainer, 1);
			Children.Add (buttonContainer);

			SubscribeTaps ();
		}

		/// <summary>
		/// All three recognizers call the same handler, so a tap anywhere on the label area, the
		/// line or the icon column counts as one tap.
		/// </summary>
		void SubscribeTaps() {
			labelContainer.GestureRecognizers.Add (new TapGestureRecognizer {
				NumberOfTapsRequired = 1,
				Command = new Command (() => elementTapped ())
			});

			buttonContainer.GestureRecognizers.Add (new TapGestureRecognizer {
				NumberOfTapsRequired = 1,
				Command = new Command (() => elementTapped ())
			});

			separator.GestureRecognizers.Add (new TapGestureRecognizer {
				NumberOfTapsRequired = 1,
				Command = new Command (() => elementTapped ())
			});
		}
		#endregion

		/// <summary>
		/// Reads Tapped into a local so the null check and the call see the same delegate. When no
		/// Tapped is set, a tap does nothing.
		/// </summary>
		void elementTapped() {
			Action action = Tapped;
			if (action != null) {
				action ();
			}
		}
	}
}
