/*
 * Models a location browse response. LocationBrowseResult holds a LocationBrowseModel, which has a
 * simple company list, a grouped list whose groups each hold their own companies, and a Contador
 * count. LocationCompany carries one company's place, activity and range values.
 * LocationFilterResult bundles three FilterResult range lists, and each FilterItem in them can
 * test whether a value is in its comma-separated Valor.
 */
using CyvoVik.XForms.Data.Interfaces.Common.Model;
using System.Collections.Generic;

namespace CyvoVik.XForms.Data.Interfaces.Browser.LocationBrowse.Model
{
    public class LocationBrowseResult : BaseResult
    {
        public LocationBrowseModel Listado_Empresas { get; set; }
    }

    public class LocationBrowseModel
    {
        public LocationSimpleCompanyList Lista_Empresas_Sencillo {get; set;}

        public LocationGroupCompanyList Lista_Empresas_Grupo {get; set;}

        public int Contador { get; set; }
    }

    public class LocationSimpleCompanyList
    {
        public List<LocationCompany> Empresa_Encontrada { get; set; }
    }

		public class LocationGroupCompany
		{
			public List<LocationCompany> Empresa_Encontrada { get; set; }
		}

	public class LocationGroupCompanyList
    {
		public List<LocationGroupCompany> Grupo_Empresa { get; set; }
	}

		public class Empresa_Extra
		{
			public int Empresa_Cliente { get; set; }
		}

		public class LocationCompany
		{
			public string Provincia { get; set; }

			public string Nombre { get; set; }

			public string Latitud { get; set; }

			public string Longitud { get; set; }

		    public Empresa_Extra Empresa_Extra { get; set; }

			public string NIF { get; set; }

			public int Row_index { get; set; }

			public string CodActividad { get; set; }

			public string Actividad { get; set; }

			public string Rng_Ventas { get; set; }

		    public string RangoVentas { get; set; }
            
			public string Rng_Empleados { get; set; }

            public string RangoEmpleados { get; set; }

            public string Logo_Partner { get; set; }
			/// <summary>
			/// True only when Logo_Partner is exactly the string "1"; null, empty or any other text
			/// gives false.
			/// </summary>
			public bool HasLogo_Partner { get{ 
					if("1" == Logo_Partner){
						return true;
					}
					return false;
				}
			}
		}

	/// <summary>
	/// Groups three filter lists; each is a FilterResult, so each range list comes with its own
	/// Control return data.
	/// </summary>
	public class LocationFilterResult
	{
		public FilterResult Sector {get; set;}

		public FilterResult Workers {get; set;}

		public FilterResult Sells {get; set;}
    }
    public class FilterSectorResult : BaseResult
    {
        public IEnumerable<FilterItem> CNAES {get;set;}
    }

    public class FilterResult : BaseResult
    {
        public IEnumerable<FilterItem> Rangos {get; set;}
    }

    public class FilterItem
    {
        public string Literal {get; set;}

        public string Valor {get; set;}

        /// <summary>
        /// Splits Valor on commas and compares each piece with value by exact string equality, with
        /// no trimming: for Valor "1,2,3", "2" matches but " 2" does not. Valor must not be null,
        /// since Split is called on it directly.
        /// </summary>
        public bool ContainsValue(string value)
        {
            foreach(var x in Valor.Split(','))
            {
                if(value == x)
                {
                    return true;
                }
            }

            return false;
        }
    }
}
