using Android.Content;
using Android.Widget;

namespace CyvoVik.XForms.Droid
{
    /// <summary>
    /// One tab of a SegmentedControl: the radio button that the SegmentedButtonSimple layout holds.
    /// </summary>
    public class SegmentedControlButton : RadioButton
    {
        public SegmentedControlButton(Context context) : base(context)
        {
        }
    }
}
