/*
 * Describes a version check response whose Actualizacion block holds the Actualizada and Obligado
 * flags, plus a message text, a button label and a destination URL.
 */
using CyvoVik.XForms.Data.Interfaces.Common.Model;

namespace CyvoVik.XForms.Data.Interfaces.VersionChecking.Model
{
    public class VersionCheckResult : BaseResult
    {
        public ActualizacionResult Actualizacion { get; set; }

        public class ActualizacionResult
        {
            public bool Actualizada { get; set; }

            public string Texto_Boton { get; set; }

            public string UrlDestino { get; set; }

            public string Texto { get; set; }

            public bool Obligado { get; set; }
        }
    }
}
