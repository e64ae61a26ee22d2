/*
 * Base view for popups: Close detaches the view from its parent and then raises CloseRequest.
 */
namespace xf.popups
{
    using System;

    using Xamarin.Forms;

    public abstract class PopupBase : ContentView
    {
        /// <summary>
        /// The empty initial handler keeps the delegate non-null when raised.
        /// </summary>
        public event EventHandler CloseRequest = (a, b) =>
            {
            };

        public void Close()
        {
            this.Parent = null;
            this.RaiseCloseRequest();
        }

        private void RaiseCloseRequest()
        {
            this.CloseRequest(this, EventArgs.Empty);
        }
    }
}
