namespace CyvoVik.XForms.Data.Interfaces.Browser.LocationBrowse
{
    using Model;
    using System.Threading;
    using System.Threading.Tasks;

    /// <summary>
    /// Interface for locating companies on a map
    /// and showing the info of the found points
    /// </summary>
    public interface ILocationBrowseService
    {
        /// <summary>
        /// Get the company list ubicated in a determinated Coordenates
        /// </summary>
        /// <param name="RightTopCornerLatitude">Top Right latitude</param>
        /// <param name="RightTopCornerLongitude">Top Right longitude</param>
        /// <param name="LeftBotCornerLatitude">Bottom Left latitude</param>
        /// <param name="LeftBotCornerLongitude">Bottom Left longitude</param>
        /// <param name="Sells_Filters">Filters by sell volume, empty for no-filtering</param>
        /// <param name="Workers_Filters">Filters by Worker number, empty for no-filtering</param>
        /// <param name="CNAES_Filters">Filters by district and CNAE, empty for no-filtering</param>
        /// <param name="cancellationToken">CancellationToken</param>
        /// <returns>Company list found</returns>
        Task<LocationBrowseResult> GetCompanyPins(double RightTopCornerLatitude, double RightTopCornerLongitude, double LeftBotCornerLatitude, double LeftBotCornerLongitude, string Sells_Filters, string Workers_Filters, string CNAES_Filters, CancellationToken? cancellationToken = null);

        /// <summary>
        /// Call to the API Service to get the filter data(CNAES, Districts)
        /// </summary>
        Task<LocationFilterResult> GetFilters();
    }

}
