/*
 * Responses carrying an IdListado identifier or a Url_MicroBase download address, beside the
 * inherited Control data.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace CyvoVik.XForms.Data.Interfaces.MicroDB.Model
{
	public class MicroBDIdResult : Common.Model.BaseResult
	{
		public string IdListado {get;set;}
	}

	public class MicroDBDownloadResult : Common.Model.BaseResult
	{
		public string Url_MicroBase {get;set;}
	}
}   
