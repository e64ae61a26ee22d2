/*
 * Shows a popup by sending it through MessagingCenter under a fixed message, returning a task that
 * completes once a receiver sets the result; without a receiver it stays pending.
 */
namespace xf.popups
{
    using System.Threading.Tasks;

    using Xamarin.Forms;

    public static class XfPopups
    {
        public static Task<bool> ShowPopup(Page page, PopupBase popup)
        {
            PopupArguments args = new PopupArguments(popup);
            MessagingCenter.Send(page, "xf.popups.DisplayPopup", args);
            return args.Result.Task;
        }        
    }
}
