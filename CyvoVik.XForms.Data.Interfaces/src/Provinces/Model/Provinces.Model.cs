/*
 * Models a province catalogue response: ProvinceResult lists Province entries, each with a Codigo,
 * a display Literal and a Literal_Normalizado form, beside the inherited Control data.
 */
using System.Collections.Generic;
using CyvoVik.XForms.Data.Interfaces.Common.Model;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace CyvoVik.XForms.Data.Interfaces.Provinces.Model
{
    public class Province
    {   
        public string Codigo { get; set; }
        public string Literal { get; set;}
        public string Literal_Normalizado { get; set; }
    }

    public class ProvinceResult : BaseResult
    {
        public IList<Province> Provincias { get; set; }
    }
}
