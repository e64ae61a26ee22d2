namespace CyvoVik.XForms.Data.Interfaces.Register
{
    using User.Model;
    using System.Threading;
    using System.Threading.Tasks;

    /// <summary>
    /// Manage the API registration function
    /// </summary>
    public interface IRegisterService
    {
        /// <summary>
        /// Sign in the user
        /// </summary>
        /// <param name="model">User info</param>
        /// <param name="cancellationToken">Task cancellation</param>
        /// <returns>True/False result.</returns>
        Task<bool> SignInAsync(RegisterModel model, CancellationToken ? cancellationToken = null);
    }
}
