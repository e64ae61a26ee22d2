using System.ComponentModel;
using Android.Content;
using CyvoVik.XForms.Controls;
using CyvoVik.XForms.Droid.Renderers;
using Xamarin.Forms;
using Xamarin.Forms.Maps;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(ExtendedMap), typeof(ExtendedMapRenderer))]
namespace CyvoVik.XForms.Droid.Renderers
{
    /// <summary>
    /// The map's native side: once the map shows, and each time its camera settles on another
    /// region, the map reports the corners of what it shows (RefreshCorners raises OnMapSlide).
    /// </summary>
    public class ExtendedMapRenderer : ViewRenderer<ExtendedMap, Android.Views.View>
    {
        public ExtendedMapRenderer(Context context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<ExtendedMap> e)
        {
            base.OnElementChanged(e);
            if (e.NewElement?.VisibleRegion != null)
                e.NewElement.RefreshCorners();
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);
            if (e.PropertyName == nameof(Map.VisibleRegion))
                Element.RefreshCorners();
        }
    }
}
