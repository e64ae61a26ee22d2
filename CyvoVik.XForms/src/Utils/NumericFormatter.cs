/*
 * Formats an amount given as invariant-culture text as euros with Spanish separators. Whole values
 * get no decimals and others get two, so "12" gives 12 € and "12.5" gives 12,50 €. Null or
 * unparsable text gives "-- €".
 */
using System;
using System.Globalization;

namespace CyvoVik.XForms.Utils
{
    public class NumericFormatter
    {
        public static string FormatEuros(string strValue)
        {
            var culture = new CultureInfo("es-ES");
            culture.NumberFormat.CurrencySymbol = "€";

            try
            {
                var value = float.Parse(strValue, CultureInfo.InvariantCulture);

                var floor = Math.Floor(value);
                // float.Epsilon is the smallest positive float, so this holds only when the
                // fractional part is exactly zero.
                var format = value - floor < float.Epsilon ? "C0" : "C2";

                return value.ToString(format, culture);
            }
            catch
            {
                return "-- €"; 
            }
        }
    }
}
