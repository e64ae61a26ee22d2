/*
 * Lays out two equal-width report buttons side by side in a one-row grid and passes their clicks
 * to callbacks set by the owner. The constructor gives both buttons the same styling and height
 * and places them in the outer columns. Each Clicked handler reads its Action property at click
 * time, so the callbacks may be assigned or replaced after construction, and a null callback makes
 * the click do nothing.
 */
using System;
using CyvoVik.XForms.Statics;
using CyvoVik.XForms.Localization;
using Xamarin.Forms;

namespace CyvoVik.XForms.Controls {
	internal class BlockDownloadReportButtons : Grid {
		
		#region Statics

		private const double ButtonHeight = 56;
		#endregion
		/// <summary>
		/// Invoked by the left button's click; the right button uses EmailReportBtn the same way.
		/// </summary>
		public Action DownloadReportBtn { get; set;}
		public Action EmailReportBtn { get; set;}
		#region Constructor
		public BlockDownloadReportButtons() {

			ColumnSpacing = 0;
			Padding = new Thickness(0);


			RowDefinitions = new RowDefinitionCollection{
				new RowDefinition{ Height = GridLength.Auto},
			};

			// The columns are star, fixed 5, star, so the buttons split the remaining width evenly
			// with a 5-unit gap. The gap comes only from the middle column because ColumnSpacing
			// is 0.
			ColumnDefinitions = new ColumnDefinitionCollection{
				new ColumnDefinition{ Width =new GridLength(1,GridUnitType.Star)},
				new ColumnDefinition{ Width = new GridLength(5)},
				new ColumnDefinition{ Width =new GridLength(1,GridUnitType.Star)},
			};

			Button btn_downloadReport_bottom = new Button {
				BackgroundColor = Palette.ButtonBlue,
				BorderColor = Palette.TextColor,
				BorderWidth = 1,
				HeightRequest = ButtonHeight,
				TextColor = Palette.BackgroundColor,
				Text = TextResources.Descargar_Informe_Btn,
				HorizontalOptions = LayoutOptions.FillAndExpand
			};
			btn_downloadReport_bottom.Clicked += delegate {
				// Copied to a local so that a reset to null between the check and the call cannot
				// throw.
				var action = DownloadReportBtn;
				action?.Invoke();
			};

			Button btn_receiveReportMail_bottom = new Button {
				BackgroundColor = Palette.ButtonBlue,
				BorderColor = Palette.TextColor,
				BorderWidth = 1,
				HeightRequest = ButtonHeight,
				TextColor = Palette.BackgroundColor,
				Text = TextResources.Recibir_Email_Btn,
				HorizontalOptions = LayoutOptions.FillAndExpand
			};
			btn_receiveReportMail_bottom.Clicked+= delegate {
				var action = EmailReportBtn;
				action?.Invoke();
			};

			SetRow(btn_downloadReport_bottom, 0);
			SetColumn(btn_downloadReport_bottom, 0);
			Children.Add(btn_downloadReport_bottom);

			SetRow(btn_receiveReportMail_bottom, 0);
			SetColumn(btn_receiveReportMail_bottom, 2);
			Children.Add(btn_receiveReportMail_bottom);

		}
		#endregion
	}
}
