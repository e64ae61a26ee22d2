using Android.Content;
using CyvoVik.XForms.Controls;

namespace CyvoVik.XForms.Droid.Renderers
{
    /// <summary>
    /// The native view of a ShapeView: made with the screen density, it holds the element it draws.
    /// </summary>
    public class Shape : Android.Views.View
    {
        public Shape(float density, Context context) : base(context)
        {
            Density = density;
        }

        public float Density { get; }

        public ShapeView ShapeView { get; set; }
    }
}
