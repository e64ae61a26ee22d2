/*
 * Two info block views. LabelInfoControl shows a block name as a bold heading inside a padded
 * frame. EditTextInfoControl shows a caption above a framed entry, picks the keyboard from the
 * block's input code, and writes every text change back into the block's DataInputValue.
 */
using System;
using Xamarin.Forms;
using CyvoVik.XForms.ViewModels.InfoBlocks;
using CarouselView.FormsPlugin.Abstractions;
using CyvoVik.XForms.Statics;
using CyvoVik.XForms.Utils.Enum;

namespace CyvoVik.XForms.Controls.InfoBlocks
{
#pragma warning disable
	public class LabelInfoControl : CustomFrame
	{
		StackLayout Layout = new StackLayout ();

		public LabelInfoControl (CyvoVik.XForms.ViewModels.InfoBlocks.LabelBlock labelBlock)
		{
			HorizontalOptions = LayoutOptions.FillAndExpand;
			IsClippedToBounds = true;
			Padding = new Thickness (15, 3);
			HasShadow = false;
			Layout.Padding = new Thickness (15, 3);

			Layout.Spacing = 0;

			Layout.Children.Add (new Label { VerticalTextAlignment = TextAlignment.Start, TextColor = Palette.GroupTitlesTextColor, Text = labelBlock.Name, FontSize = 20, FontAttributes = FontAttributes.Bold });
			Content = Layout;
		}
	}

	public class EditTextInfoControl : StackLayout
	{
		/// <summary>
		/// Compared with the upper-cased DataInputCode, so the code matches whatever its case is.
		/// </summary>
		const string TELEPHONE_NAME = "TEL";
		const string EMAIL_NAME = "EMAIL";
		public EditTextInfoControl (ViewModels.InfoBlocks.EditTextInfo editTextBlock)
		{
			VerticalOptions = LayoutOptions.FillAndExpand;
			HorizontalOptions = LayoutOptions.FillAndExpand;
			IsClippedToBounds = true;
			Padding = new Thickness (15, 3);

			Children.Add (new Label { Text = editTextBlock.Name, TextColor = Palette.GroupTitlesTextColor, FontSize = 13 });
			Spacing = 0;

			// The Spanish article follows the name's ending. "Apellidos" ends in S, so it gets
			// "los"; "Nombre" gets "el".
			var InputField = new CustomEntryControl {
				TextColor = Palette.GroupTitlesTextColor,
				Text = editTextBlock.Text,
				FontSize = 14,
				Placeholder = String.Format("Introduzca aqui {0} {1}", editTextBlock.Name.ToUpper().EndsWith("S") ? "los" : "el", editTextBlock.Name),
				IsEnabled =editTextBlock.Editable
			};

			// Codes other than these two keep the entry's default keyboard.
			if (editTextBlock.DataInputCode.ToUpper () == TELEPHONE_NAME) {
				InputField.Keyboard = Keyboard.Telephone;
			} else if (editTextBlock.DataInputCode.ToUpper () == EMAIL_NAME) {
				InputField.Keyboard = Keyboard.Email;
			}

			var cf = new CustomFrame {
				IsClippedToBounds=false,
				HasShadow = true,
				Padding = new Thickness(2),
				VerticalOptions = LayoutOptions.FillAndExpand,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				Content = InputField
			};

			// This handler is how typed values reach the view model, which is where a later submit
			// would read them.
			InputField.TextChanged += (object sender, Xamarin.Forms.TextChangedEventArgs args) => {
				editTextBlock.DataInputValue = args.NewTextValue;
			};

			Children.Add (cf);
		}
	}
}
