// Stand-in for Xamarin.Forms.Maps' Pin and PinType (package not served here): a pin is the
// label, address, position and type it is given. The platform's map reports a user's tap on the
// pin's marker with SendMarkerClick, which raises MarkerClicked.
using System;

namespace Xamarin.Forms.Maps
{
    public enum PinType
    {
        Place
    }

    public class Pin
    {
        public string Label { get; set; }
        public string Address { get; set; }
        public Position Position { get; set; }
        public PinType Type { get; set; }

        public event EventHandler<PinClickedEventArgs> MarkerClicked;

        public void SendMarkerClick() => MarkerClicked?.Invoke(this, new PinClickedEventArgs());
    }

    public class PinClickedEventArgs : EventArgs
    {
    }
}
