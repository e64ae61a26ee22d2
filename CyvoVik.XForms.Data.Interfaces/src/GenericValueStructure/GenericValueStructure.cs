/*
 * Provides the generic value tree that describes labels. A ValueGroup holds a title, a header and
 * a Values node. A Values node either lists nested groups through AGRUPACION_N2 or AGRUPACION_N3,
 * or holds raw Dato JSON that ParsedData turns into Value items on each read. A Value carries
 * display text, links, a Lint target and chart points, and ChartValuePoint reads its X and Y
 * strings as dates or numbers.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using CyvoVik.XForms.Data.Interfaces.Common.Model;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Linq;

namespace CyvoVik.XForms.Data.Interfaces.GenericValueStructure
{
    /// <summary>
    /// Global Data
    /// </summary>
    public class ActionData
    {
        public string Action { get; set; }

        /// <summary>
        /// Starts as an empty list, so callers can add parameters without a null check.
        /// </summary>
        public IList<ActionParam> Params { get; set; } = new List<ActionParam>();
    }

    public class ActionParam
    {
        public string CODE { get; set; } 

        public string VALOR { get; set; }
    }

    /// <summary>
    /// Visual Chart Values
    /// </summary>
    public class ChartValuePoint
    {
        public string X { get; set; }
        public string Y { get; set; }

        /// <summary>
        /// Yields a date only when X is longer than seven characters and matches yyyy-MM-dd exactly
        /// in the invariant culture. Shorter text, any other layout and a null X (which throws
        /// inside the try) all yield null.
        /// </summary>
        public DateTime? DateX
        {
            get
            {
                try
                {
                    if (this.X.Length > 7)
                    {
                        return DateTime.ParseExact(this.X, "yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                    }

                    return null;
                }
                catch
                {
                }

                return null;
            }
        }

        /// <summary>
        /// Same rule as DateX, applied to Y.
        /// </summary>
        public DateTime? DateY
        {
            get
            {
                try
                {
                    if (this.Y.Length > 7)
                    {
                        return DateTime.ParseExact(this.Y, "yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                    }

                    return null;
                }
                catch
                {
                }

                return null;
            }
        }

        /// <summary>
        /// Strips every '.' before parsing, so "1.234" reads as 1234 and "1.5" as 15, then parses
        /// with the current culture; text that still fails gives 0.1. X must not be null, since
        /// Contains is called on it directly.
        /// </summary>
        public double ParsedX
        {
            get
            {
                double parsedVal;
                var v = this.X;
                if (this.X.Contains("."))
                {
                    v = this.X.Replace(".", "");
                }

                if (double.TryParse(v, out parsedVal))
                {
                    return parsedVal;
                }

                return 0.1;
            }
        }
        
        /// <summary>
        /// Same dot stripping and 0.1 fallback as ParsedX, applied to Y.
        /// </summary>
        public double ParsedY
        {
            get
            {
                double parsedVal;
                var v = this.Y;
                if (this.Y.Contains("."))
                {
                    v = this.Y.Replace(".", "");
                }

                if (double.TryParse(v, out parsedVal))
                {
                    return parsedVal;
                }

                return 0.1;
            }
        }
    }


	public class Value
	{
		public DatoGrafico dato_grafico;
		public string Literal{ get; set; }
		public string Tipo{ get; set; } 		
		public string Url{ get; set; } 
		public string Valor{ get; set; } 
		public string Valor_2{ get; set; }

		public string Id_Icono {get;set;}
        public string Titulo_X { get; set; }
		public string Titulo_Y { get; set; }

		public IList<ChartValuePoint> Valores { get; set; }

		public string Lint_Key { get; set; }
		
		/// <summary>
		/// Json.NET reads and writes Lint by its member name rather than its number.
		/// </summary>
		[JsonConverter(typeof(StringEnumConverter))]
		public Lint Lint { get; set; }
		
		public string Toast { get; set; }

		public string Editable { get; set; }
		public string Code { get; set; }


		/// <summary>
        /// Computed Value
        /// </summary>
        public bool IsIconControl { get; set; }

		public bool IsListItemControl { get; set; }
		
		public string Valor2 { get; set; }

		public FinancialEnum FinancialType { get; set; }


		public string Parametro { get; set; }
	}

	public class DatoGrafico
	{
		public string tipo { get; set; }
		public string posicion { get; set; }
		public string valor { get; set; }
	}

	public class ValueGroup
	{
        public string Literal{ get; set; } 
		public Cabecera cabecera{ get; set; }
		public Values Valores{ get; set; }

		//Layout
		public string Distribucion{ get; set; } 
		public string Tipo{ get; set; }

        public bool HasLayout
        {
            get
            {
                return !string.IsNullOrWhiteSpace(this.Distribucion);
            }
        }

        public bool ChildrenHaveLayout
        {
            get
            {
				// True only when at least one child group exists and every child has a
				// Distribucion. With no children it is false, not the true that TrueForAll gives
				// on an empty list.
				return HasGroups && Valores.Agrupacion.TrueForAll (x => x.HasLayout);
            }
        }

        public bool HasTitle
        {
            get
            {
                return !string.IsNullOrWhiteSpace(this.Literal);
            }
        }

		public bool HasGroups
        {
            get
            {
				// A missing Valores or Agrupacion makes the comparison null > 0, which is false,
				// so only a non-empty child list counts.
				return Valores?.Agrupacion?.Count > 0;
            }
        }

		public string Introduccion {get; set; }
		public string Ayuda{get;set;}

		public WSAction Action {get; set;}


		/// <summary>
        /// Computed Value
        /// </summary>
        public bool IsIconControl { get; set; }

		public bool IsScrollIcon { get; set; }
    }

	public class Values
	{
		/// <summary>
		/// Set only through the ParsedData setter; once it is not null it takes precedence over
		/// Dato.
		/// </summary>
		private IList<Value> testData = null;

		public bool IsScrollIcon { get; set; }

        /// <summary>
        /// Rebuilds the list from Dato on every read unless a list was assigned. A null Dato gives
        /// an empty list. Text that starts with '[' after leading whitespace is read as a JSON
        /// array of Value with yyyy-MM-dd dates. Anything else is read as one Value wrapped in a
        /// one-item list. Separate reads return distinct objects, so edits persist only if the list
        /// is stored through the setter.
        /// </summary>
        public IList<Value> ParsedData
        {
            get
            {
                if (this.testData != null)
                {
                    return this.testData;
                }
                else if(Dato == null)
                {
                    return new List<Value>();
                }
                else
                {
                    var asString = Dato.ToString();
                    if(!string.IsNullOrWhiteSpace(asString) && asString.TrimStart().IndexOf('[') == 0)
                    {
						return Newtonsoft.Json.JsonConvert.DeserializeObject<IList<Value>>(Dato.ToString(), new Newtonsoft.Json.JsonConverter[] { new Newtonsoft.Json.Converters.IsoDateTimeConverter() { DateTimeFormat = "yyyy-MM-dd" } });
				    }
                    else
                    {
						var data = Newtonsoft.Json.JsonConvert.DeserializeObject<Value>(asString);
                        return new Value[] { data }.ToList();
				    }
				}
            }
            set
            {
                this.testData = value;
            }
        }

		/// <summary>
		/// ParsedData deserializes the text from Dato.ToString(), so the stored object must render
		/// as JSON, as a JToken or a JSON string does.
		/// </summary>
		public object Dato {get; set; }

        /// <summary>
        /// Prefers AGRUPACION_N2 and falls back to AGRUPACION_N3, so when both are present only the
        /// N2 list is seen; null when neither is set.
        /// </summary>
        public List<ValueGroup> Agrupacion
        {
            get
            {
                if (this.AGRUPACION_N2 != null)
                {
                    return this.AGRUPACION_N2;
                }
                else if(this.AGRUPACION_N3 != null)
                {
                    return this.AGRUPACION_N3;
                }
                else
                {
                    return null;
                }
            }
        }

        public List<ValueGroup> AGRUPACION_N2 { get; set; }
        public List<ValueGroup> AGRUPACION_N3 { get; set; }
    }

	public class Cabecera
	{
		public string literal{ get; set; }
		public Values Valores{ get; set; }
	}

    public class WSAction
    {
        public string Texto_Boton {get; set;}
		public string Tipo {get;set;}
    }
}
