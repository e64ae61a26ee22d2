/*
 * Fills a popup with translated title, message and button text, hides the title bar or message
 * when they are absent, and closes the popup when the button is clicked.
 */
using static CyvoVik.XForms.Data.Services;
using xf.popups;
using Xamarin.Forms;

namespace CyvoVik.XForms.Popups
{
    public partial class OkDialog : PopupBase
    {
        public OkDialog(string titleKey, string messageKey, string okTextKey = "Accept")
        {
            InitializeComponent();

            if (string.IsNullOrEmpty(titleKey))
                Title.Text = "";
            else
                Title.Text = LocalizationService.TryTranslate(titleKey);

            // This tests the translated text rather than the key, so the bar also hides when a key
            // translates to an empty string.
            if (string.IsNullOrEmpty(Title.Text))
                PopupTitleBar.IsVisible = false;

            if (string.IsNullOrEmpty(messageKey))
                Message.IsVisible = false;
            else
                Message.Text = LocalizationService.TryTranslate(messageKey);

            OkButton.Text = LocalizationService.TryTranslate(okTextKey);
            OkButton.Clicked += (sender, e) => Close();
        }
    }
}
