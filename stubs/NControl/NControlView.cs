// Stand-in for NControl's NControlView (package not served here): a Xamarin.Forms view whose
// look a subclass paints in Draw. Draw is called by a renderer with a canvas and the view's
// bounds; no renderer runs here, so the view only takes its place and colour in the layout.
using NGraphics;
using Xamarin.Forms;

namespace NControl.Abstractions
{
    public class NControlView : View
    {
        public virtual void Draw(ICanvas canvas, NGraphics.Rect rect)
        {
        }
    }
}
