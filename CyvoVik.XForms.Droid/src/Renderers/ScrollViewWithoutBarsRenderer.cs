/*
 * Turns off both scrollbars on the first child of every ScrollView's native view. It does this
 * again on each property change of the element, subscribing on first attach and unsubscribing on
 * dispose.
 */
using System.ComponentModel;
using Android.Content;
using CyvoVik.XForms.Controls;
using CyvoVik.XForms.Droid.Renderers;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(ScrollView), typeof(ScrollViewWithoutBarsRenderer))]
namespace CyvoVik.XForms.Droid.Renderers
{
    public class ScrollViewWithoutBarsRenderer : ScrollViewRenderer
    {
          protected override void OnElementChanged(VisualElementChangedEventArgs e)
          {
              base.OnElementChanged(e);

              // Subscribes only when an element is first attached, so a replaced element is not
              // subscribed twice.
              if (e.OldElement != null || Element == null)
              {
                  return;
              }

              e.NewElement.PropertyChanged += OnElementPropertyChanged;
          }

          protected override void Dispose(bool disposing)
          {
              if (disposing)
              {
                  // Removes the handler that OnElementChanged added.
                  Element.PropertyChanged -= OnElementPropertyChanged;
              }

              base.Dispose(disposing);
          }

         protected void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
         {
             // Runs only when an element exists and a child has been added.
             if (Element != null && ChildCount > 0)
             {
             	GetChildAt(0).HorizontalScrollBarEnabled = false;
             	GetChildAt(0).VerticalScrollBarEnabled = false;
             }
        }
    }
}
