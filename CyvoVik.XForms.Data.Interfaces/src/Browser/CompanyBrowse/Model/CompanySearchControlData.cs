/*
 * Adds a Lint value and a CIF string to ControlData; Json.NET writes Lint by its enum member name,
 * not its number.
 */
using CyvoVik.XForms.Data.Interfaces.Common.Model;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace CyvoVik.XForms.Data.Interfaces.Browser.CompanyBrowse.Model
{
    public class CompanySearchControlData: ControlData
    {
		[JsonConverter(typeof(StringEnumConverter))]
		public Lint Lint { get; set; }

		public string CIF { get; set; }
    }
}
