/*
 * Wraps one LocationCompany hit from a location search as a row model. The constructor copies the
 * source fields once, so later changes to the source are not seen. The partner flag becomes a
 * boolean that decides whether Image returns the shared small partner logo or nothing.
 */
using CyvoVik.XForms.Data.Interfaces.Browser.LocationBrowse.Model;
using Plugin.Geolocator.Abstractions;
using CyvoVik.XForms.Statics;

namespace CyvoVik.XForms.ViewModels.Browser
{
    public class LocationBrowserResultViewModel 
    {
        public LocationBrowserResultViewModel(LocationCompany source)
        {
            Nombre = source.Nombre;
            NIF = source.NIF;
            Provincia = source.Provincia;
            Empresa_Extra = source.Empresa_Extra;
            // Only the exact string "1" turns the partner flag on; null, empty or any other value
            // gives false.
            Logo_Partner = source?.Logo_Partner == "1";
            Latitud = source.Latitud;
            Longitud = source.Longitud;
            Rng_Empleados = source.Rng_Empleados;
            RangoEmpleados = source.RangoEmpleados;
            Rng_Ventas = source.Rng_Ventas;
            RangoVentas = source.RangoVentas;
            CodActividad = source.CodActividad;
            Actividad = source.Actividad;
            Row_Index = source.Row_index;
        }

        public string Latitud { get; set; }
        public string Longitud { get; set; }
        public string Nombre { get; private set; }
        public string Provincia { get; private set; }
        public string NIF { get; private set; }

        public string CodActividad { get; set; }
        public string Actividad { get; set; }
        public string Rng_Ventas { get; set; }
        public string RangoVentas { get; set; }
        public string Rng_Empleados { get; set; }
        public string RangoEmpleados { get; set; }
        public int Row_Index { get; private set; }
        public Empresa_Extra Empresa_Extra { get; set; }

        /// <summary>
        /// Computed on every read from Logo_Partner, which is fixed after construction, so it
        /// always gives the same answer for a given row.
        /// </summary>
        public Xamarin.Forms.ImageSource Image
        {
            get
            {
                if (Logo_Partner) 
                    return PartnerImagesProvider.SmallLogo;

                // Null means the row shows no logo.
                return null;
            }
        }
        public bool Logo_Partner { get; private set; }
    }
}
