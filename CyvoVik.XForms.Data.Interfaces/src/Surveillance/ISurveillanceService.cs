namespace CyvoVik.XForms.Data.Interfaces.Surveillance
{
    using System.Threading;
    using System.Threading.Tasks;

    /// <summary>
    /// Enum defining entity type of surveillance
    /// </summary>
    public enum SurveillanceTypeEnum
    {
        /// <summary>
        /// Company
        /// </summary>
        Company = 1,

        /// <summary>
        /// Administrator
        /// </summary>
        Administrator
    }

    /// <summary>
    /// Interface of the function of the API
    /// </summary>
    public interface ISurveillanceService
    {
        /// <summary>
        /// The surveillance load action
        /// </summary>
        /// <param name="type">Type of the entity (Company/Administrator)</param>
        /// <param name="ini">Define the starting position from which the server returns us the data (from position 0).</param>
        /// <param name="cancellationToken">Cancellation Token</param>
        /// <returns>Result of the API call</returns>
        Task<SurveillanceResult> LoadAsync(SurveillanceTypeEnum type, int ini = 0, CancellationToken? cancellationToken = null);

        /// <summary>
        /// Delete Company from Surveillance
        /// </summary>
        /// <param name="nif">Nif of the Administrator or company</param>
        /// <param name="type">Type of the entity (Company/Administrator)</param>
        /// <returns>Result of the API call</returns>
        Task<SurveillanceResult> DeleteAsync(string nif, SurveillanceTypeEnum type);

        /// <summary>
        /// Change settings of notifications
        /// </summary>
        /// <param name="enableNotifications">Value of Notifications settings</param>
        /// <returns>Result of the API call</returns>
        Task<bool> EditNotifications(bool enableNotifications);

        /// <summary>
        /// Add company to Surveillance
        /// </summary>
        /// <param name="nif">Cif of the Administrator or company</param>
        /// <param name="type">Type of the entity (Company/Administrator)</param>
        /// <returns>Result of the API call</returns>
        Task<SurveillanceResult> AddAsync(string nif, SurveillanceTypeEnum type);

    }

}
