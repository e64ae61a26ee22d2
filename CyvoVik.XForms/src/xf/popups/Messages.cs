/*
 * Holds the constant string key used for the display-popup message.
 */
using Xamarin.Forms;

namespace xf.popups
{
    public static class Messages
    {
        public const string DisplayPopupMessage = "xf.popups.DisplayPopup";
    }
}
