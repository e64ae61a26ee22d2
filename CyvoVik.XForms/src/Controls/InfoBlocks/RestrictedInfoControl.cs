/*
 * Shows a restricted info item as a small caption over a bold value, with text sizes reduced on
 * iOS. Tapping the value first shows the item's toast, if it has one, and then follows its
 * redirect link with a view model built from RedirectKey.
 */
using System;
using Xamarin.Forms;
using static CyvoVik.XForms.Data.Services;
using CyvoVik.XForms.ViewModels.InfoBlocks;
using CyvoVik.XForms.Utils.Enum;

namespace CyvoVik.XForms.Controls.InfoBlocks
{
#pragma warning disable
	public class RestrictedInfoControl : ContentView
	{
		public RestrictedInfo Info { get; private set; }
		int titleSize = 14;
		int textSize = 16;
		public RestrictedInfoControl (RestrictedInfo restrictedInfo)
		{
			Info = restrictedInfo;
			// Only the iOS slot of Device.OnPlatform is given, so other platforms keep sizes 16
			// and 14.
			Device.OnPlatform (() => {
				textSize = 14;
				titleSize = 12;
			});
			Padding = new Thickness (0);
			IsClippedToBounds = true;
			var stack = new StackLayout {
				IsClippedToBounds = true,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.FillAndExpand,
				Padding = new Thickness(20,0),
			};
			stack.Children.Add (
				new Label { Text = Info.Name, FontSize = titleSize}
			);
			var label = new Label { Text = Info.Text, FontSize = textSize, FontAttributes = FontAttributes.Bold};
			// The tap is on the value label only; tapping the caption does nothing.
			label.GestureRecognizers.Add(new TapGestureRecognizer{
				Command = new Command(async () =>{
					// The popup is awaited before the link is followed, and an empty or null Toast
					// skips it.
					if(!string.IsNullOrEmpty(Info.Toast))
						await Toast.ShowPopUp(Info.Toast, "", "Aceptar");			
					// An officer's link (card or report) hands on an officer of that name; any other, a company.
					if (Info.RedirectTo == Data.Interfaces.Common.Model.Lint.TO_FICHA_ADM || Info.RedirectTo == Data.Interfaces.Common.Model.Lint.TO_INF_ADM)
						Linker.FollowLink(Info.RedirectTo, new ViewModels.Browser.AdministratorBrowseResultViewModel(new Data.Interfaces.Browser.AdministratorBrowse.Model.AdministratorListItem { Nombre = Info.RedirectKey }, null), null);
					else
						Linker.FollowLink(Info.RedirectTo, new CyvoVik.XForms.App.LinkCompanyResultViewModel(Info.RedirectKey), null);
				})
			});
			stack.Children.Add (label);

			Content = stack;

		}
	}
}
