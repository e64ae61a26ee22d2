/*
 * Keeps the shared CheckBox control and a native Android CheckBox in step in both directions.
 * Ticking the native box writes IsToggled, and an IsToggled change writes back to the native
 * Checked state.
 */
using System.ComponentModel;
using Android.App;
using Android.Widget;
using CyvoVik.XForms.Controls;
using CyvoVik.XForms.Droid.Renderers;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using CheckBox = CyvoVik.XForms.Controls.CheckBox;
[assembly: ExportRenderer(typeof(CheckBox),
                         typeof(CheckBoxRenderer))]

namespace CyvoVik.XForms.Droid.Renderers
{
    /// <summary>
    /// Android implementation of checkbox, backed by a native CheckBox and its CheckedChange event.
    /// </summary>
    public class CheckBoxRenderer : ViewRenderer<CheckBox, Android.Widget.CheckBox>
    {
        protected override void OnElementChanged(ElementChangedEventArgs<CheckBox> e)
        {
            base.OnElementChanged(e);
            if (Control != null)
            {
                // Unhooks the previous native control before a new one replaces it, so the old box
                // no longer writes into the element.
                Control.CheckedChange -= CheckBox_CheckedChange;
            }

            Android.Widget.CheckBox checkBox = new Android.Widget.CheckBox(base.Context);
            checkBox.CheckedChange += CheckBox_CheckedChange;


            // The initial state comes from the new element; with no element the box starts
            // unchecked.
            checkBox.Checked = e.NewElement != null ? e.NewElement.IsToggled : false;


            SetNativeControl(checkBox);

        }

        private void CheckBox_CheckedChange(object sender, CompoundButton.CheckedChangeEventArgs e)
        {
            Element.IsToggled = e.IsChecked;
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);
            // The inequality check stops a loop: a native tick sets IsToggled, which raises this
            // event, and without the check it would set Checked again.
            if (e.PropertyName == "IsToggled" && Control.Checked != Element.IsToggled)
            {
                Control.Checked = Element.IsToggled;
            }
        }

    }
}
