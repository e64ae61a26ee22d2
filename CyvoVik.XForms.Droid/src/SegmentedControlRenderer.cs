/*
 * Shows a segmented control on Android as a horizontal RadioGroup with one inflated button per
 * child segment. OnElementChanged creates the group only when none exists, then rebuilds the
 * buttons for each newly attached element. First and last buttons get pill backgrounds, and the
 * button matching SelectedValue is checked. A native check change is written back to SelectedValue
 * by matching button text, while the element's OnSelectTab event checks a native button by child
 * index; Dispose detaches both handlers.
 */
using System.Linq;
using Android.Content;
using Android.Widget;
using RadioButton = Android.Widget.RadioButton;
using CyvoVik.XForms.Controls;
using CyvoVik.XForms.Droid;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(SegmentedControl), typeof(SegmentedControlRenderer))]
namespace CyvoVik.XForms.Droid
{
    public class SegmentedControlRenderer : ViewRenderer<SegmentedControl, RadioGroup>
    {
        protected override void OnElementChanged(ElementChangedEventArgs<SegmentedControl> e)
        {
            base.OnElementChanged(e);

            var inflater = (Android.Views.LayoutInflater)Context.GetSystemService(Context.LayoutInflaterService);

            if (Control == null)
            {
                var radioGroup = new RadioGroup(Context) { Orientation = Android.Widget.Orientation.Horizontal };
                radioGroup.CheckedChange += RadioGroupCheckedHandler;
                SetNativeControl(radioGroup);
            }


            if (e.OldElement != null)
            {
                e.OldElement.OnSelectTab -= OnSelectTabHandler;
                // Unsubscribe
            }
            if (e.NewElement != null)
            {

                // Clears buttons left from a previous element so a re-attached renderer does not
                // accumulate segments.
                Control.RemoveAllViews();

                e.NewElement.OnSelectTab += OnSelectTabHandler;
                // Subscribe
                var minWidthPx = (int)Android.Util.TypedValue.ApplyDimension(Android.Util.ComplexUnitType.Dip, e.NewElement.ChildrenMinWidth, Resources.DisplayMetrics);

                for (int i = 0; i < e.NewElement.Children.Count; i++)
                {
                    var element = e.NewElement.Children[i];
                    var nativeChild = (SegmentedControlButton)inflater.Inflate(Resource.Layout.SegmentedButtonSimple, null);

                    // minWidthPx is ChildrenMinWidth in dip scaled by display density, e.g. 80 dip
                    // at density 2.0 gives 160 px; the int cast truncates fractions.
                    nativeChild.SetMinWidth(minWidthPx);
                    nativeChild.Text = element.Text;

                    // Only the ends get pill selectors; middle buttons keep the layout's own
                    // background. With a single child, i == 0 wins, so it gets the left selector
                    // only.
                    if (i == 0)
                    {
                        nativeChild.SetBackgroundResource(Resource.Drawable.tab_pill_left_selector);
                    }
                    // Last element
                    else if (i == e.NewElement.Children.Count - 1)
                    {
                        nativeChild.SetBackgroundResource(Resource.Drawable.tab_pill_right_selector);
                    }

                    Control.AddView(nativeChild);

                    // Checking happens after AddView because RadioGroup.Check selects a child by
                    // id; it raises CheckedChange, which writes the same TabId back to
                    // SelectedValue.
                    if (e.NewElement.SelectedValue == element.TabId)
                    {
                        Control.Check(nativeChild.Id);
                    }
                }
            }
        }

        void RadioGroupCheckedHandler(object sender, RadioGroup.CheckedChangeEventArgs e)
        {
            // An id of -1 means nothing is checked, as right after ClearCheck in
            // OnSelectTabHandler, so SelectedValue is left unchanged.
            if (Control != null && Control.CheckedRadioButtonId != -1)
            {
                var id = Control.CheckedRadioButtonId;
                var radioButton = Control.FindViewById(id);
                var childIndex = Control.IndexOfChild(radioButton);
                var btn = (RadioButton)Control.GetChildAt(childIndex);
                var selection = btn.Text;

                // The lookup is by text, so two segments with equal text both resolve to the first
                // one, and First throws if no child text matches.
                Element.SelectedValue = Element.Children.First(x => x.Text == selection).TabId;
            }
        }

        void OnSelectTabHandler(string tabId)
        {
            try
            {
                if (Control != null)
                {
                    // Unchecking first means an unknown tabId leaves no button checked.
                    Control.ClearCheck();

                    // Element child i is taken to be native child i, which holds because
                    // OnElementChanged adds buttons in the same order.
                    for (int i = 0; Element != null && Element.Children != null && i < Element.Children.Count; i++)
                    {
                        var option = Element.Children[i];
                        if (option.TabId != tabId) continue;

                        // A shorter native list stops the search instead of indexing past the end.
                        var selectedChild = i < Control.ChildCount ? Control.GetChildAt(i) : null;
                        if (selectedChild == null) break;

                        Control.Check(selectedChild.Id);
                        selectedChild.CallOnClick();

                        if (Control == null) break;
                        Control.Invalidate();

                        break;
                    }
                }
            }
            catch
            {
            }
        }

        protected override void Dispose(bool disposing)
        {
            // Handlers are detached only on an explicit managed dispose.
            if (disposing)
            {
                if (Control != null)
                {
                    Control.CheckedChange -= RadioGroupCheckedHandler;
                }
                if (Element != null)
                {
                    Element.OnSelectTab -= OnSelectTabHandler;
                }
            }

            base.Dispose(disposing);
        }
    }
}
