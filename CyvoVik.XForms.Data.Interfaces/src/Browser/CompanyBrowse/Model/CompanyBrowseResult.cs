namespace CyvoVik.XForms.Data.Interfaces.Browser.CompanyBrowse.Model
{
    using CyvoVik.XForms.Data.Interfaces.Advertising;
    using CyvoVik.XForms.Data.Interfaces.Common.Model;
    using CyvoVik.XForms.Data.Interfaces.Company.Model;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Converters;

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
    /// Represents the result of the company search API
    /// </summary>
    public class CompanyBrowseResult : TBaseResult<CompanySearchControlData>
    {
        #region Properties

        /// <summary>
        /// Gets or sets the internal data of the API
        /// </summary>
        public InternData Interno { get; set;}
        
        /// <summary>
        /// Gets or sets the list data with the companies info returned by the API responses
        /// </summary>
        public CompanyListData Listado { get; set; }

        #endregion
    }
}
