/*
 * Shows an action block as a padded frame holding one button styled from the application
 * resources. Tapping the button gathers the current parameters from the block's controller, sends
 * them with the block's action type to the user-edit service, and hands the returned error code to
 * showPopupError. That method turns each known validation code into a localized popup message, and
 * a failure while sending is shown in a popup instead.
 */
using System;
using Xamarin.Forms;
using CyvoVik.XForms.Statics;

namespace CyvoVik.XForms.Controls.InfoBlocks
{
#pragma warning disable
	public class ButtonBlockControl : CustomFrame
	{
		StackLayout Layout = new StackLayout ();
		CyvoVik.XForms.ViewModels.InfoBlocks.ActionBlock actionBlock;
		public ButtonBlockControl (CyvoVik.XForms.ViewModels.InfoBlocks.ActionBlock actionBlock)
		{
			this.actionBlock = actionBlock;
			HorizontalOptions = LayoutOptions.FillAndExpand;
			IsClippedToBounds = true;
			Padding = new Thickness (15, 3);
			HasShadow = false;
			Layout.Padding = new Thickness (15, 3);

			Layout.Spacing = 0;

			var Button = new Button {
				Text = actionBlock.Name
			};
			// The style is looked up by key in the application's resource dictionary; the as cast
			// leaves Style null if that entry is not a Style.
			Button.Style = Xamarin.Forms.Application.Current.Resources ["GreenButtonStyle"] as Style;
			Layout.Children.Add (Button);

			// An exception from gathering data or from the service call is shown in an error popup.
			Button.Clicked += async (object sender, EventArgs args) => {
				try {
					// The controller is asked for its data only when the button is clicked, so the
					// values in the fields at that moment are what get sent.
					var data = new Data.Interfaces.GenericValueStructure.ActionData {
						Action = actionBlock.Type,
						Params = actionBlock.Controller.GetData ()
					};
					// The service answers with an Error code rather than throwing for validation
					// problems, so the result goes straight to showPopupError.
					var res = await Data.Services.UserService.EditUserData (data);
					showPopupError(res);

				} catch (Exception e) {
					Data.Services.Toast.ShowPopUp(e.Message, true);
				}
			};
            

			Content = Layout;

		}
        /// <summary>
        /// Builds a message from one of two localized templates, Required_Field for a missing value
        /// and Wrong_field for a bad one, filled with the localized name of the field. For example,
        /// REQUIRED_EMAIL formats Required_Field with TextResources.Email, and WRONG_NIF formats
        /// Wrong_field with TextResources.NIF.
        /// </summary>
        public void showPopupError(Data.Utils.Error result)
        {
            string error="";

            switch (result)
            {
                case Data.Utils.Error.REQUIRED_NAME:
                    error = string.Format(Localization.TextResources.Required_Field, Localization.TextResources.Nombre);
                    break;
                case Data.Utils.Error.REQUIRED_SURNAME:
                    error = string.Format(Localization.TextResources.Required_Field, Localization.TextResources.Apellidos);
                    break;
                case Data.Utils.Error.REQUIRED_TELEPHONE:
                    error = string.Format(Localization.TextResources.Required_Field, Localization.TextResources.Telefono);
                    break;
                case Data.Utils.Error.REQUIRED_NIF:
                    error = string.Format(Localization.TextResources.Required_Field, Localization.TextResources.NIF);
                    break;
                case Data.Utils.Error.REQUIRED_EMAIL:
                    error = string.Format(Localization.TextResources.Required_Field, Localization.TextResources.Email);
                    break;
                case Data.Utils.Error.REQUIRED_CURRENT_PASSWORD:
                    error = string.Format(Localization.TextResources.Required_Field, Localization.TextResources.OldPassword);
                    break;
                case Data.Utils.Error.REQUIRED_NEW_PASSWORD:
                    error = string.Format(Localization.TextResources.Required_Field, Localization.TextResources.Password);
                    break;
                case Data.Utils.Error.WRONG_NAME:
                    error = string.Format(Localization.TextResources.Wrong_field, Localization.TextResources.Nombre);
                    break;
                case Data.Utils.Error.WRONG_EMAIL:
                    error = string.Format(Localization.TextResources.Wrong_field, Localization.TextResources.Email);
                    break;
                case Data.Utils.Error.WRONG_SURNAME:
                    error =  string.Format(Localization.TextResources.Wrong_field, Localization.TextResources.Apellidos);
                    break;
                case Data.Utils.Error.WRONG_TELEPHONE:
                    error = string.Format(Localization.TextResources.Wrong_field, Localization.TextResources.Telefono);
                    break;
                case Data.Utils.Error.WRONG_NIF:
                    error =  string.Format(Localization.TextResources.Wrong_field, Localization.TextResources.NIF);
                    break;
                case Data.Utils.Error.WRONG_NEW_PASSWORD:
                    error = string.Format(Localization.TextResources.Wrong_field, Localization.TextResources.Password);
                    break;
                case Data.Utils.Error.WRONG_CURRENT_PASSWORD:
                    error = string.Format(Localization.TextResources.Wrong_field, Localization.TextResources.OldPassword);
                    break;
                case Data.Utils.Error.PASSWORD_DONT_MATCH:
                    // A password mismatch reuses the Wrong_field template but names the new
                    // password field through its short label.
                    error = string.Format(Localization.TextResources.Wrong_field, Localization.TextResources.NewPasswordShort);
                    break;
                // CANCEL and SERVER_NOT_VALID produce no message on purpose, so no popup appears for
                // them.
                case Data.Utils.Error.CANCEL:
                    break;
                case Data.Utils.Error.SERVER_NOT_VALID:
                    break;
            }

            // An empty message means no popup, both for CANCEL and SERVER_NOT_VALID and for any
            // code the switch does not list.
            if (!String.IsNullOrEmpty(error))
            {
                Data.Services.Toast.ShowPopUp(error, true);
            }
        }         
	}
}
