namespace CyvoVik.XForms.Data.Interfaces.Browser.AdministratorBrowse.Model
{
    using CyvoVik.XForms.Data.Interfaces.Advertising;
    using CyvoVik.XForms.Data.Interfaces.Common.Model;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Converters;
    using System.Collections.Generic;

    /// <summary>
    /// Represents a class containing the data of each administrator returned by the API response
    /// </summary>
    public class AdministratorListItem
    {
        #region Properties

        /// <summary>
        /// Gets or sets the administrator name
        /// </summary>
        public string Nombre { get; set; }

        #endregion
    }

    /// <summary>
    /// Represents a class that holds the data of the list including the administrators info
    /// </summary>
    public class AdministratorListData: ListData
    {
        #region Properties

        /// <summary>
        /// Gets or sets the list of administrators
        /// </summary>
        public IEnumerable<AdministratorListItem> Dirigentes { get; set; }

        #endregion
    }

    /// <summary>
    /// Represents a class containing the internal data returned by the API response
    /// </summary>
    public class InternData
    {
        #region Properties

        /// <summary>
        /// Gets or sets the type of Ad to show
        /// </summary>
        [JsonConverter(typeof(StringEnumConverter))]
        public AdType Publi { get; set; }

        #endregion
    }

    /// <summary>
    /// Represents the result of the administrator search API
    /// </summary>
    public class AdministratorBrowseResult : BaseResult
    {
        #region Properties
        /// <summary>
        /// Gets or sets the internal data of the API
        /// </summary>
        public InternData Interno { get; set; }

        /// <summary>
        /// Gets or sets the list data with the administrators info returned by the API responses
        /// </summary>
        public AdministratorListData Listado { get; set; }

        #endregion
    }
}
