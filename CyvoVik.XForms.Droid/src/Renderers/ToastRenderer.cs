/*
 * Puts up IToast text as Android toasts on the application-wide context rather than a page's
 * context.
 */
using Android.Widget;
using CyvoVik.XForms.Data.Interfaces.Platform;
using System.Threading.Tasks;

using Application = Android.App.Application;

namespace CyvoVik.XForms.Droid.Renderers
{
    /// <summary>
    /// Class to show informative messages in a toast component to the end user.
    /// </summary>
    public class ToastRenderer : IToast
    {
        public void ToastForTextLongDuration(string text)
        {
            // Long-duration toast.
            Toast.MakeText(Application.Context, text, ToastLength.Long).Show();
        }

        public void ToastForTextShortDuration(string text)
        {
            // Short-duration toast.
            Toast.MakeText(Application.Context, text, ToastLength.Short).Show();
        }

        Task<bool> IToast.ShowPopUp(string text, bool isError)
        {
            return Task.FromResult(true);
        }

        Task<bool> IToast.ShowPopUp(string text, string title, string buttonText)
        {
            return Task.FromResult(true);
        }


    }
}
