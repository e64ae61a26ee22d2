/*
 * Models company responses. CompanyListData adds company rows to the paging data of ListData.
 * CompanyCardResult and CompanyReportResult both carry a CompanyTagData label, made of ValueGroup
 * groupings plus internal data: an advertising type, company details, favourite and surveillance
 * strings, and filter ids. CompanyReportPdf returns a report URL, and TwinsFilterResult reads only
 * the filter ids through its own nested classes.
 */
using CyvoVik.XForms.Data.Interfaces.Advertising;
using CyvoVik.XForms.Data.Interfaces.Common.Model;
using CyvoVik.XForms.Data.Interfaces.GenericValueStructure;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Collections.Generic;

namespace CyvoVik.XForms.Data.Interfaces.Company.Model
{
    public class CompanyListData : ListData
    {
        public IEnumerable<CompanyListItem> Empresas { get; set; }
    }

    public class CompanyCardResult : BaseResult
    {
        public CompanyTagData Etiqueta  { get; set; }
    }

    public class CompanyTagData
    {
        public IList<ValueGroup> Agrupacion { get; set; }

        public InternData Interno { get; set; }

        public class InternData
        {
            /// <summary>
            /// Json.NET reads and writes Publi by its AdType member name rather than its number.
            /// </summary>
            [JsonConverter(typeof(StringEnumConverter))]
            public AdType Publi { get; set; }

            public InfoExtra InfoExtra { get; set; }

            public string Favoritos { get; set; }

            public string Vigilancia { get; set; }

            public Filter Filtros { get; set; }
        }

        public class InfoExtra
        {
            public string NIF { get; set; }

            public string Denominacion { get; set; }

            public string Direccion { get; set; }

            public string Localidad { get; set; }

            public string CP { get; set; }

            public string Cod_Provincia { get; set; }

            public string Cod_Pais { get; set; }
        }

        public class Filter
        {
            public string IdEmpleados { get; set; }
            public string IdFacturacion { get; set; }
            public string IdActividad { get; set; }
        }
    }

    public class CompanyReportPdf : BaseResult
    {
        public string Url_Informe { get; set; }
    }

	public class CompanyReportResult : BaseResult
	{
        public CompanyTagData Etiqueta  { get; set; }
	}

    /// <summary>
    /// Mirrors the Etiqueta.Interno.Filtros path of CompanyTagData but declares only the three
    /// filter ids, so the other label fields have no property to land in when a response is
    /// deserialized into it.
    /// </summary>
    public class TwinsFilterResult : BaseResult
    {
        public EtiquetaData Etiqueta { get; set; }

        public class EtiquetaData
        {
            public InternoData Interno { get; set; }
            public class InternoData
            {
                public FiltrosData Filtros { get; set; }

                public class FiltrosData
                {
                    public string IdEmpleados { get; set; }
                    public string IdFacturacion { get; set; }
                    public string IdActividad { get; set; }
                }
            }
        }
    }
}
