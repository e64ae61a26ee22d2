using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Android.Content;
using CyvoVik.XForms.Controls;
using CyvoVik.XForms.Droid.Renderers;
using CyvoVik.XForms.Utils.Enum;
using Xamarin.Forms;
using Xamarin.Forms.Maps;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(ExtendedMap), typeof(ExtendedMapRenderer))]
namespace CyvoVik.XForms.Droid.Renderers
{
    /// <summary>
    /// The map's native side: once the map shows, and each time its camera settles on another
    /// region, the map reports the corners of what it shows (RefreshCorners raises OnMapSlide).
    /// The map's CustomPins are its markers: a tap on one selects it (IsActive) and shows its
    /// callout, of one company or of the several at its place; a tap elsewhere hides it.
    /// </summary>
    public class ExtendedMapRenderer : ViewRenderer<ExtendedMap, Android.Views.View>
    {
        private List<CustomPin> markers = new List<CustomPin>();

        public ExtendedMapRenderer(Context context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<ExtendedMap> e)
        {
            base.OnElementChanged(e);
            if (e.NewElement == null)
                return;
            e.NewElement.MapClicked += MapClicked;
            ShowMarkers();
            if (e.NewElement.VisibleRegion != null)
                e.NewElement.RefreshCorners();
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);
            if (e.PropertyName == nameof(Map.VisibleRegion))
                Element.RefreshCorners();
            else if (e.PropertyName == ExtendedMap.CustomPinsProperty.PropertyName)
                ShowMarkers();
        }

        private void ShowMarkers()
        {
            foreach (var marker in markers)
                marker.Pin.MarkerClicked -= MarkerClicked;
            markers = Element.CustomPins?.ToList() ?? new List<CustomPin>();
            foreach (var marker in markers)
                marker.Pin.MarkerClicked += MarkerClicked;
        }

        private void MarkerClicked(object sender, PinClickedEventArgs e)
        {
            var tapped = markers.First(marker => marker.Pin == sender);
            foreach (var marker in markers)
                marker.IsActive = marker == tapped;
            if (tapped.Type == TipoPinEnum.MULTIPLE)
                Element.OnShowMultipleCallout(tapped.EmpresasMultiples, tapped.NIF, tapped.Id, tapped.Nombre, tapped.Provincia);
            else
                Element.OnShowCallout(tapped.NIF, tapped.Id, tapped.Nombre, tapped.Provincia);
        }

        private void MapClicked(object sender, MapClickedEventArgs e)
        {
            var selected = markers.FirstOrDefault(marker => marker.IsActive);
            if (selected != null)
                selected.IsActive = false;
            Element.OnHideCallout(selected?.NIF, selected?.Id);
        }
    }
}
