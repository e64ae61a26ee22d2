/*
 * Shows a tappable label beside a switch inside a frame, and reports each change of the switch to
 * the given PasswordEntriesController.
 */
using CyvoVik.XForms.Localization;
using CyvoVik.XForms.Statics;
using CyvoVik.XForms.ViewModels.InfoBlocks;
using Xamarin.Forms;

namespace CyvoVik.XForms.Controls.InfoBlocks
{
    public class DisplayPasswordsControl : CustomFrame
    {
		private StackLayout showPasswordLayout;
		private CustomSwitch showPasswordSwitch;

		public DisplayPasswordsControl (PasswordEntriesController controller)
		{
			HorizontalOptions = LayoutOptions.FillAndExpand;
			IsClippedToBounds = true;
			Padding = new Thickness (15, 3); 
			HasShadow = false;

			showPasswordSwitch = new CustomSwitch ();
			// The controller gets the negated switch state: switching on passes false, and
			// switching off passes true.
			showPasswordSwitch.Toggled += (object sender, ToggledEventArgs e) => {
				controller.ChangePasswordVisibilityTo(!e.Value);
			};

			var label = new Label {
				TextColor = Palette.GroupTitlesTextColor,
				Text = TextResources.showPassword_msg
			};

			// Tapping the label flips the switch, which raises Toggled and reaches the controller
			// the same way as touching the switch.
			label.GestureRecognizers.Add (new TapGestureRecognizer(
				(view) => showPasswordSwitch.IsToggled = !showPasswordSwitch.IsToggled
			));


			showPasswordLayout = new StackLayout {
				Padding = new Thickness (15, 3),
				Spacing = 10,
				Orientation = StackOrientation.Horizontal,
				Children = {
					label,
					showPasswordSwitch
				}
			};

			Content = showPasswordLayout;
		}
    }
}
