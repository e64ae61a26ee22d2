namespace CyvoVik.XForms.Data.Interfaces.Platform
{
    using System.Threading.Tasks;

    /// <summary>
    /// Enum containing all location request states
    /// </summary>
    public enum LocationRequestStatus
    {
        /// <summary>
        /// User cancelled the location request
        /// </summary>
        USER_CANCELLED = 0,
        /// <summary>
        /// Location service not suported on device
        /// </summary>
        UNABLE_TO_ACTIVATE_SETTINGS = 1,
        /// <summary>
        /// The location request timed out
        /// </summary>
        LOCATION_TIMED_OUT = 2,
        /// <summary>
        /// Location acquired successfully
        /// </summary>
        OK = 3
    }

    /// <summary>
    /// Interface for the location API
    /// </summary>
    public interface ILocationService
    {
        /// <summary>
        /// Gets the status of the last location request
        /// </summary>
        LocationRequestStatus RequestStatus { get; }

        /// <summary>
        /// Returns the current location async
        /// </summary>
        /// <returns>The current location async</returns>
        Task<Location> GetMyLocationAsync();

        /// <summary>
        /// Returns the location corresponding to the received name
        /// </summary>
        /// <param name="locationName">The location to check</param>
        /// <returns>The asynchronous operations result.</returns>
        Task<Location> GetFromLocationNameAsync(string locationName);
    }
}
