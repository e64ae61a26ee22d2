/*
 * Carries a popup together with a completion source whose task yields the popup's bool result.
 */
namespace xf.popups
{
    using System.Threading.Tasks;

    public class PopupArguments
    {
        public PopupArguments(PopupBase popup)
        {
            this.Popup = popup;
            this.Result = new TaskCompletionSource<bool>();
        }        

        public PopupBase Popup { get; }

        public TaskCompletionSource<bool> Result { get; }

        public void SetResult(bool result)
        {
            // TrySetResult ignores later calls, so only the first result counts.
            this.Result.TrySetResult(result);
        }
    }
}
