using Xamarin.Forms;

namespace CyvoVik.XForms.Controls
{
    /// <summary>
    /// A view drawn natively as a shape: the Android head renders it with its native Shape view.
    /// </summary>
    public class ShapeView : View
    {
    }
}
