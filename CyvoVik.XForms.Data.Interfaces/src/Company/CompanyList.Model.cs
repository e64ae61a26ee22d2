/*
 * Defines one entry of a company list: its name, province and province code, NIF, an integer
 * Ventas figure, a Logo_Partner string and naming fields.
 */
using CyvoVik.XForms.Data.Interfaces.Common.Model;

namespace CyvoVik.XForms.Data.Interfaces.Company
{
	public class CompanyListItem
	{
		public string Provincia { get; set; }
		public string Nombre { get; set; }
		public string Tipo_Deno { get; set; }
		public int Cod_Prov { get; set; }
		public string Deno_B { get; set; }
		public string NIF { get; set; }
		public string Cod_Vida_Deno { get; set; }
		public int Ventas { get; set; }
		public string Logo_Partner { get; set; }
	}
}
