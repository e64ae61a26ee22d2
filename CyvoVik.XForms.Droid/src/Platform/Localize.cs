using System.Globalization;
using CyvoVik.XForms.Data.Interfaces.Localization;

namespace CyvoVik.XForms.Droid.Platform
{
    /// <summary>
    /// The culture of the device's locale, which the app's texts are read in.
    /// </summary>
    public class Localize : ILocalize
    {
        public CultureInfo GetCurrentCultureInfo()
        {
            var locale = Java.Util.Locale.Default;
            return new CultureInfo(locale.Language + "-" + locale.Country);
        }
    }
}
