using System;
using xf.popups;
using Xamarin.Forms;

namespace CyvoVik.XForms.Popups
{
    /// <summary>
    /// A toast: a short text at the bottom of the screen that closes by itself.
    /// </summary>
    public class NotificationPopup : PopupBase
    {
        public NotificationPopup(string text)
        {
            InputTransparent = true;
            Content = new Label
            {
                Text = text,
                TextColor = Color.White,
                BackgroundColor = Color.FromHex("#CC000000"),
                Padding = new Thickness(15, 10),
                HorizontalTextAlignment = TextAlignment.Center,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.EndAndExpand,
                Margin = new Thickness(20, 0, 20, 60)
            };
        }

        /// <summary>
        /// Shows the text through the popup host on the main page and closes it after durationMs
        /// milliseconds.
        /// </summary>
        public static void Show(string text, uint durationMs)
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                var popup = new NotificationPopup(text);
                XfPopups.ShowPopup(Application.Current.MainPage, popup);
                Device.StartTimer(TimeSpan.FromMilliseconds(durationMs), () =>
                {
                    popup.Close();
                    return false;
                });
            });
        }
    }
}
