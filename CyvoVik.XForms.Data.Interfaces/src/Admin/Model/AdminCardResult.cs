using CyvoVik.XForms.Data.Interfaces.Advertising;
using CyvoVik.XForms.Data.Interfaces.Common.Model;
using CyvoVik.XForms.Data.Interfaces.GenericValueStructure;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Collections.Generic;

namespace CyvoVik.XForms.Data.Interfaces.Admin.Model
{
    /// <summary>
    /// Represents the model returned by the Administrator Card
    /// </summary>
    public class AdminCardResult : BaseResult
    {
        #region Properties

        /// <summary>
        /// Gets or sets the administrator card data
        /// </summary>
        public AdminTagData FICHA_ADMINISTRADORES { get; set; }

        /// <summary>
        /// Queries if the administrator is subscribed to the surveillance
        /// </summary>
        public bool IsSurveillance
        {
            // Null-safe on the card itself but not on Interno; a card with no internal block
            // throws here.
            get
            {
                // The flag is a string and only the exact value "1" counts as true; "true", " 1",
                // null or any other value reads as not watched.
                if (this.FICHA_ADMINISTRADORES != null && this.FICHA_ADMINISTRADORES.Interno.Vigilancia == "1")
                    return true;

                return false;
            }
        }

        /// <summary>
        /// Queries if the administrator is bookmarked
        /// </summary>
        public bool IsBookmark
        {
            // Same rule as IsSurveillance: a missing card yields false, while a card with a null
            // Interno throws.
            get
            {
                // Favoritos must be exactly "1"; the comparison is ordinal and case-sensitive, so
                // no other representation is accepted.
                if (this.FICHA_ADMINISTRADORES != null && this.FICHA_ADMINISTRADORES.Interno.Favoritos == "1")
                    return true;

                return false;
            }
        }

        #endregion
    }

    /// <summary>
    /// Represents an element that contains internal Administrators values
    /// </summary>
    public class InterData
    {
        #region Properties

        /// <summary>
        /// Gets or sets the type of Ad to show
        /// </summary>
        [JsonConverter(typeof(StringEnumConverter))]
        public AdType Publi { get; set; }

        /// <summary>
        /// Gets or sets whether the administrator is under surveillance
        /// </summary>
        public string Vigilancia { get; set; }

        /// <summary>
        /// Gets or sets whether the administrator is bookmarked
        /// </summary>
        public string Favoritos { get; set; }

        #endregion
    }

    /// <summary>
    /// Represents an element that contains a Agrupacion list
    /// </summary>
    public class AdminTagData
    {
        #region Properties

        /// <summary>
        /// Gets or sets the Agrupacion list
        /// </summary>
        public IList<ValueGroup> Agrupacion { get; set; }

        /// <summary>
        /// Gets or sets the internal data of the API
        /// </summary>
        public InterData Interno { get; set; }

        #endregion
    }
}
