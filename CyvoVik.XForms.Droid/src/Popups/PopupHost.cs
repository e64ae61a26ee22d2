using System.Collections.Generic;
using Xamarin.Forms;
using xf.popups;

namespace CyvoVik.XForms.Droid.Popups
{
    /// <summary>
    /// Shows the popups that xf.popups asks for over the page that asked, topmost last, and
    /// completes each one's PopupArguments with true when the popup asks to close.
    /// </summary>
    public static class PopupHost
    {
        static readonly List<PopupBase> shown = new List<PopupBase>();

        public static IReadOnlyList<PopupBase> Shown => shown;

        public static void Start()
        {
            MessagingCenter.Unsubscribe<Page, PopupArguments>(shown, Messages.DisplayPopupMessage);
            MessagingCenter.Subscribe<Page, PopupArguments>(shown, Messages.DisplayPopupMessage, (page, args) =>
                Device.BeginInvokeOnMainThread(() => Show(page, args)));
        }

        static void Show(Page page, PopupArguments args)
        {
            var popup = args.Popup;
            popup.CloseRequest += (sender, e) =>
            {
                shown.Remove(popup);
                args.SetResult(true);
            };
            popup.Parent = page;
            shown.Add(popup);
        }
    }
}
