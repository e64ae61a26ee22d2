/*
 * Code-behind for a page that works on a MicroDB through its view model. Each time the page
 * appears it asks the view model to load the data. The download and email handlers await a view
 * model call, then show an OK dialog whose text reports success or failure. Cancel pops the page
 * off the navigation stack.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using xf.popups;

namespace CyvoVik.XForms.Pages.MicroDB
{
    public partial class MicroDBActionPage : MicroDBActionPageXaml
    {
        public MicroDBActionPage()
        {
            InitializeComponent();
        }

        //----------------------------------------------------------------
        // Page events
        //----------------------------------------------------------------

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Runs on every appearance, including a return from a pushed page, so the data is
            // reloaded each time.
            ViewModel.GetMicroDB();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
        }

        //----------------------------------------------------------------
        // Actions
        //----------------------------------------------------------------

        private async void DownloadClicked(object sender, EventArgs args)
        {
            // Any exception from Download is caught here and shown as a failure dialog. The title
            // stays the same and only the text key changes.
            try
            {
                await ViewModel.Download();
                await this.DisplayOkDialog(
                    "MicroBDDownloadedDialogTitle",
                    "MicroBDDownloadedDialogText",
                    "Accept");
            }
            catch
            {
                await this.DisplayOkDialog(
                    "MicroBDDownloadedDialogTitle",
                    "MicroBDNotDownloadedDialogText",
                    "Accept");
            }

        }

        private async void SendEmailClicked(object sender, EventArgs args)
        {
            // Same pattern as download: a failed SendToEmail gives the failure text under the same
            // title.
            try
            {
                await ViewModel.SendToEmail();
                await this.DisplayOkDialog(
                    "MicroBDEmailedDialogTitle",
                    "MicroBDEmailedDialogText",
                    "Accept");
            }
            catch
            {
                await this.DisplayOkDialog(
                    "MicroBDEmailedDialogTitle",
                    "MicroBDNotEmailedDialogText",
                    "Accept");
            }
        }

        private async void CancelClicked(object sender, EventArgs args)
        {
            // Returns to the previous page without changing any view model state.
            await Navigation.PopAsync();
        }

    }
}
