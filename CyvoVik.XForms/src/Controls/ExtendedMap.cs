/*
 * Extends the Xamarin.Forms map with custom pin data, filter strings, a bindable NeedsLayout flag
 * and three callout events. Callers use OnShowCallout, OnShowMultipleCallout or OnHideCallout to
 * raise the matching event with an args object that carries the pin's identifiers. RefreshCorners
 * derives the visible rectangle from VisibleRegion, stores it in Corners and only then raises
 * OnMapSlide, so listeners read the updated corners. HideCalloutEventArgs, CalloutEventArgs,
 * MapCorners and CustomPin are plain data carriers passed through these events and properties.
 */
using System.Collections.Generic;
using CyvoVik.XForms.ViewModels.Browser;
using Xamarin.Forms;
using Xamarin.Forms.Maps;
using System;

namespace CyvoVik.XForms.Controls
{
    public class ExtendedMap : Map
    {
        /// <summary>
        /// Initial centre for every new map; the constructor shows a 2 km radius around it.
        /// </summary>
        public static readonly Position MapDefaultPosition = new Position(40.4210745, -3.7414282);

        public ExtendedMap() : base(MapSpan.FromCenterAndRadius(MapDefaultPosition, Distance.FromKilometers(2)))
        {
            // The bindable property has no default, so this keeps CustomPins non-null until a
            // caller assigns another value.
            CustomPins = new List<CustomPin>();
        }

        public MapCorners Corners { get; set; }
        public string Sells_Filters { get; set; }
        public string Workers_Filters { get; set; }
        public string CNAES_Filters { get; set; }

        /// <summary>
        /// Adding to or removing from the list in place does not go through SetValue, so only
        /// assigning a new list raises a property change.
        /// </summary>
        public static readonly BindableProperty CustomPinsProperty = BindableProperty.Create("CustomPins", typeof(List<CustomPin>), typeof(ExtendedMap));
        public List<CustomPin> CustomPins
        {
            get { return (List<CustomPin>)GetValue(CustomPinsProperty); }
            set { SetValue(CustomPinsProperty, value); }
        }


        /// <summary>
        /// Defaults to false.
        /// </summary>
        public static readonly BindableProperty NeedsLayoutProperty = BindableProperty.Create("NeedsLayout", typeof(bool), typeof(ExtendedMap), false);
        public bool NeedsLayout
        {
            get { return (bool)GetValue(NeedsLayoutProperty); }
            set { SetValue(NeedsLayoutProperty, value); }
        }

        public event CalloutEventHandler ShowCallout;
        public event HideCalloutEventHandler HideCallout;



        public event CalloutEventHandler ShowMultipleCallout;

        public delegate void CalloutEventHandler(object sender, CalloutEventArgs e);
        public delegate void HideCalloutEventHandler(object sender, HideCalloutEventArgs e);

        /// <summary>
        /// Passes the full list of companies for the pin; single callouts pass null instead, which
        /// lets handlers tell the two cases apart.
        /// </summary>
        public void OnShowMultipleCallout(List<CallOutViewModel> empresas, string nif, string id, string nombre, string provincia)
        {

            // The event is invoked without a null check, so a handler must be subscribed before
            // this is called.
            ShowMultipleCallout(this, new CalloutEventArgs(empresas, nif, id, nombre, provincia));
        }

        public void OnShowCallout(string nif, string id, string nombre, string provincia)
        {
            // Raises ShowCallout rather than ShowMultipleCallout, with Empresas set to null.
            ShowCallout(this, new CalloutEventArgs(null, nif, id, nombre, provincia));
        }

        public void OnHideCallout(string nif, string id)
        {
            
            // Only NIF and Id are sent, which is enough for the handler to find the callout to
            // close.
            HideCallout(this, new HideCalloutEventArgs(nif, id));
        }

        /// <summary>
        /// Example: centre (40.00, -3.00) with LatitudeDegrees 0.02 and LongitudeDegrees 0.04 gives
        /// half spans of 0.01 and 0.02, so the top corner is (40.01, -2.98) and the bottom corner
        /// is (39.99, -3.02).
        /// </summary>
        public void RefreshCorners()
        {
            var center = VisibleRegion.Center;
            var centerLatitude = center.Latitude;
            var centerLongitude = center.Longitude;

            // The region's spans are halved because the corners are offset from the centre in both
            // directions.
            var latitudeDegrees = VisibleRegion.LatitudeDegrees / 2;
            var longitudeDegrees = VisibleRegion.LongitudeDegrees / 2;

            var radius = VisibleRegion.Radius;

            // Adding both half spans gives the north-east corner, and subtracting them gives the
            // south-west one.
            Position topCorner = new Position(centerLatitude + latitudeDegrees, centerLongitude + longitudeDegrees);
            Position botCorner = new Position(centerLatitude - latitudeDegrees, centerLongitude - longitudeDegrees);

            Corners = new MapCorners(topCorner, botCorner, radius);


            // Raised after Corners is replaced, so handlers of OnMapSlide see the new bounds.
            OnMapSlide?.Invoke(this, new EventArgs());
        }


        public event EventHandler OnMapSlide;
    }

    public class HideCalloutEventArgs : EventArgs
    {
        public HideCalloutEventArgs(string nif, string id)
        {
            NIF = nif;
            Id = id;
        }
        public string Id { get; set; }
        public string NIF { get; set; }
    }

    /// <summary>
    /// Empresas is null for a single-pin callout and holds the companies for a multiple one.
    /// </summary>
    public class CalloutEventArgs : EventArgs
    {
        public CalloutEventArgs(List<CallOutViewModel> empresas, string nif, string id, string nombre, string provincia)
        {
            NIF = nif;
            Id = id;
            Nombre = nombre;
            Provincia = provincia;
            Empresas = empresas;
        }

        public List<CallOutViewModel> Empresas { get; set; }
        public string Id { get; set; }
        public string NIF { get; set; }
        public string Nombre { get; set; }
        public string Provincia { get; set; }
    }

    /// <summary>
    /// The two-argument constructor leaves Radius at its default Distance value.
    /// </summary>
    public class MapCorners
    {
        public MapCorners(Position topCorner, Position botCorner)
        {
            RightTopCorner = topCorner;
            LeftBotCorner = botCorner;
        }

        public MapCorners(Position topCorner, Position botCorner, Distance radius)
        {
            RightTopCorner = topCorner;
            LeftBotCorner = botCorner;
            Radius = radius;
        }

        public Position RightTopCorner { get; set; }
        public Position LeftBotCorner { get; set; }
        public Distance Radius { get; set; }
    }

    public class CustomPin
    {
        /// <summary>
        /// EmpresasMultiples starts as an empty list so pins without grouped companies never hold
        /// null.
        /// </summary>
        public CustomPin()
        {
            EmpresasMultiples = new List<CallOutViewModel>();
        }
        public Pin Pin { get; set; }

        public string Id { get; set; }
        public string NIF { get; set; }
        public string Nombre { get; set; }
        public string Provincia { get; set; }
        public bool IsActive { get; set; }
        public Utils.Enum.TipoPinEnum Type { get; set; }
        public String Url { get; set; }
        public CyvoVik.XForms.Data.Interfaces.Company.CompanyListItem CompanyItem { get; set; }
        public List<CallOutViewModel> EmpresasMultiples { get; set; }
        public string Sector { get; set; }
        public string Workers { get; set; }
        public string Sales { get; set; }
        public bool IsPartner { get; set; }
    }


}
