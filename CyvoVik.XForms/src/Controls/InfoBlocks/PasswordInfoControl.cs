/*
 * Wraps a password entry in a shadowed frame and keeps it in step with its PasswordInfo both ways.
 * The model's PasswordEnabledChanged event switches masking on or off, and every text edit is
 * written back to DataInputValue. Placeholder, editability and initial masking come from the model
 * at construction.
 */
using CyvoVik.XForms.ViewModels.InfoBlocks;
using CyvoVik.XForms.Statics;
using Xamarin.Forms;

namespace CyvoVik.XForms.Controls.InfoBlocks
{
    public class PasswordInfoControl : StackLayout
    {
        private CustomEntryControl currentPassword;
        /// <summary>
        /// Write-only; it switches whether the entry hides its characters.
        /// </summary>
        public bool IsPasswordEnabled
        {
            set
            {
                this.currentPassword.IsPassword = value;
            }
        }

        public PasswordInfoControl(PasswordInfo passwordInfo)
        {
            this.VerticalOptions = LayoutOptions.FillAndExpand;
            this.HorizontalOptions = LayoutOptions.FillAndExpand;
            this.IsClippedToBounds = true;
            this.Padding = new Thickness(15, 3);

            // The handler reads currentPassword only when the event is raised, after the field is
            // assigned below. The model's event keeps a reference to this control for as long as
            // the subscription lasts.
            passwordInfo.PasswordEnabledChanged += (sender, passwordEnabled) =>
            {                
                this.IsPasswordEnabled = passwordEnabled;
            };

            this.currentPassword = new CustomEntryControl 
            {
                TextColor = Palette.GroupTitlesTextColor,
                Placeholder = passwordInfo.Name,
                FontSize = 14,
                IsEnabled = passwordInfo.Editable,
                IsPassword = passwordInfo.IsPaswordEnabled,
            };

            var internalFrame = new CustomFrame
            {
                IsClippedToBounds = false,
                HasShadow = true,
                Padding = new Thickness(2),
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Content = this.currentPassword
            };

            // Each edit overwrites DataInputValue with the entry's whole new text, not just the
            // change.
            this.currentPassword.TextChanged += (sender, args) =>
            {
                passwordInfo.DataInputValue = args.NewTextValue;
            };

            this.Children.Add(internalFrame);
        }
    }
}
