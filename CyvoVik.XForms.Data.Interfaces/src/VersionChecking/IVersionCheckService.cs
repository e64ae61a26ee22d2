namespace CyvoVik.XForms.Data.Interfaces.VersionChecking
{
    using CyvoVik.XForms.Data.Interfaces.VersionChecking.Model;
    using System.Threading.Tasks;
    /// <summary>
    /// Queries whether a newer app version exists; the result is returned asynchronously.
    /// </summary>
    public interface IVersionCheckService
    {
        /// <summary>
        /// Checks if there is a new update and sends the result back
        /// </summary>
        /// <returns>Async return object</returns>
        Task<VersionCheckResult> check();
    }
}
