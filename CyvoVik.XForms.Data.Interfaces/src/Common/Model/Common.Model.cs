/*
 * Holds the envelope shared by service responses. TBaseResult carries a typed Control block, and
 * BaseResult fixes that block to ControlData with its return code, description, Resultado and
 * Toast. The remaining classes hold paging counts and Lint redirect values.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace CyvoVik.XForms.Data.Interfaces.Common.Model
{
	public abstract class TBaseResult<TControlData> where TControlData: ControlData
    {
		public TControlData Control { get; set; }
	}


    /// <summary>
    /// Lets response classes inherit a plain ControlData Control property without naming a type
    /// argument.
    /// </summary>
    public abstract class BaseResult: TBaseResult<ControlData>
    {
    }

	public class ControlData
	{

        public int Cod_Retorno { get; set; }		
		public string Des_Retorno { get; set; }		
		public int Resultado { get; set; }		
		public string Toast { get; set; }		
	}

	public class ListData
	{
        public PaginationData Paginacion { get; set; }
	}

	public class PaginationData
	{
		public int Totales { get; set; }		
		public int Anteriores { get; set; }		
		public int Tam_Pagina { get; set; }		
		public int Actual { get; set; }		
		public int Posteriores { get; set; }
	}

    public class RedirectData
    {
        /// <summary>
        /// name defaults to "TESTNAME" when only lint and key are given.
        /// </summary>
        public RedirectData(string lint, string key, string name = "TESTNAME")
        {
            this.LINT = lint;
            this.LINT_KEY = key;
            this.LINT_NAME = name;
        }

        public string LINT_NAME {get; set; }
        public string LINT { get; set; }

        public string LINT_KEY { get; set; }
    }
}
