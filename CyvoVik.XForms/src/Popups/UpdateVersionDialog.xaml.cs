/*
 * Shows a popup with a message and an update button, plus a cancel button only when continuing is
 * allowed, and records in Result which button closed it.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using xf.popups;
using CyvoVik.XForms.Statics;
using static CyvoVik.XForms.Data.Services;

namespace CyvoVik.XForms.Popups
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class UpdateVersionDialog : PopupBase
    {
        public bool Result { get; private set; }

        public UpdateVersionDialog(string message, string updateText, bool canContinue)
        {
            InitializeComponent();

            PopupTitleBar.IsVisible = false;
            Message.Text = message;
            OkButton.Text = updateText;
            // When canContinue is false, the update button is the only shown choice.
            CancelButtonContainer.IsVisible = canContinue;
            CancelButton.Text = LocalizationService.TryTranslate("Global_Cancel");

            OkButton.Clicked += (s,e) => { 

                                  // Result is set before Close, so it already holds the choice
                                  // when the popup closes.
                                  Result = true; Close(); 
            };
            CancelButton.Clicked += (s,e) => { 
                    
                                    Result = false; Close(); 
            };
        }
    }
}
