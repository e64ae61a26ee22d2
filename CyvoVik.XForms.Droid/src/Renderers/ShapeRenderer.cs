/*
 * Draws a ShapeView through a native Shape view that is built once with the screen density and
 * context. It is then handed the element to read from.
 */
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Graphics.Drawables.Shapes;
using Android.Views;
using CyvoVik.XForms.Controls;
using CyvoVik.XForms.Droid.Renderers;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;


[assembly: ExportRenderer(typeof(ShapeView),
                         typeof(ShapeRenderer))]

namespace CyvoVik.XForms.Droid.Renderers
{
    public class ShapeRenderer : ViewRenderer<ShapeView, Shape>
    {
        public ShapeRenderer()
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<ShapeView> e)
        {
            base.OnElementChanged(e);

            // Builds the native view only on first attach; later element changes keep the existing
            // one.
            if (e.OldElement != null || Element == null)
            {
                return;
            }

            // Density is the display's pixels-per-dp ratio, for example 2.0 on an xhdpi screen.
            SetNativeControl(
                new Shape(Resources.DisplayMetrics.Density, Context)
                {
                    ShapeView = Element
                }
            );
        }
    }
}
