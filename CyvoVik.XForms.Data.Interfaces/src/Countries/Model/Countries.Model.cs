/*
 * Models a country catalogue response: CountryResult lists Country entries, each a Codigo code
 * with its display Literal, beside the inherited Control data.
 */
using System.Collections.Generic;
using CyvoVik.XForms.Data.Interfaces.Common.Model;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace CyvoVik.XForms.Data.Interfaces.Countries.Model
{
    public class Country
    {   
        public string Codigo { get; set; }
        public string Literal { get; set;}
    }

    public class CountryResult : BaseResult
    {
        public IList<Country> Paises { get; set; }
    }
}
