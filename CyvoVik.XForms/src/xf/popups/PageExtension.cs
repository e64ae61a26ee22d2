/*
 * Extension methods on Page that build an OK, OK/Cancel or view dialog and show it through
 * XfPopups, awaiting a bool task that completes when something sets the popup's result. Each
 * public method funnels into the private DisplayPopup, which rejects a null popup before showing
 * it.
 */
namespace xf.popups
{
    using System;
    using System.Threading.Tasks;

    using CyvoVik.XForms.Popups;

    using Xamarin.Forms;

    public static class PageExtension
    {
        private static async Task<bool> DisplayPopup(Page page, PopupBase popup)
        {
            if (popup == null)
            {
                throw new ArgumentNullException(nameof(popup));
            }

            return await XfPopups.ShowPopup(page, popup);
        }

        public static async Task<bool> DisplayOkDialog(this Page page, string titleKey, string messageKey, string okTextKey = "Global_Ok_Caps")
        {
            OkDialog dialog = new OkDialog(titleKey, messageKey, okTextKey);
            return await DisplayPopup(page, dialog);
        }

        public static async Task<bool> DisplayViewPopUp(this Page page, View view, string aditionalInfo, string title = "")
        {
            ViewDialog dialog = new ViewDialog(view, aditionalInfo, title);
            return await DisplayPopup(page, dialog);
        }

        public static async Task<bool> DisplayOkCancelDialog(this Page page, string titleKey, string messageKey, string okKey = "Global_Ok_Caps", string cancelKey = "Global_Cancel")
        {            
            OkCancelDialog dialog = new OkCancelDialog(titleKey, messageKey, okKey, cancelKey);
            // The dialog's own Result is read only when the awaited show returns true; a false
            // from the show becomes false here.
            if (await DisplayPopup(page, dialog))
            {
                return dialog.Result;
            }

            return false;
        }

    }
}
