using System.Threading;
using System.Threading.Tasks;
using CyvoVik.XForms.Data.Interfaces.MicroDB.Model;

namespace CyvoVik.XForms.Data.Interfaces.MicroDB
{
    /// <summary>
    /// Interface for MicroDB related actions
    /// </summary>
    public interface IMicroDBService
    {
        /// <summary>
        /// Returns the MicroBDId for a given Search Id
        /// </summary>
        /// <param name="id">The MicroBD search Id</param>
        /// <returns></returns>
        Task<MicroBDIdResult> GetMicroBDId(string id);

        /// <summary>
        /// Gets the MicroBD report sending the downloading request to backend
        /// </summary>
        /// <param name="id">The MicroBD Id</param>
        /// <param name="cancellationToken">Cancellation token</param>
        /// <returns>The request task</returns>
        Task DownloadMicroDB(string id, CancellationToken? cancellationToken = null);

        /// <summary>
        /// Sends an email with a MicroBD report generating the request to backend
        /// </summary>
        /// <param name="id">The MicroBD Id</param>
        /// <param name="cancellationToken">Cancellation token</param>
        /// <returns>The request task</returns>
        Task EmailMicroDB(string id, CancellationToken? cancellationToken = null);
    }
}
