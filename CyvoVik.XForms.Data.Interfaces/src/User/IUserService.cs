namespace CyvoVik.XForms.Data.Interfaces.User
{
    using CyvoVik.XForms.Data.Interfaces.GenericValueStructure;
    using CyvoVik.XForms.Data.Interfaces.Session;
    using CyvoVik.XForms.Data.Interfaces.User.Model;
    using CyvoVik.XForms.Data.Utils;
    using System.Threading;
    using System.Threading.Tasks;

    /// <summary>
    /// Service of User API
    /// </summary>
    public interface IUserService
    {
        /// <summary>
        /// Performs the login in the API
        /// </summary>
        /// <param name="username">Username</param>
        /// <param name="password">Password</param>
        /// <param name="cancellationToken">Task cancellation</param>
        /// <returns>API result</returns>
        Task<ISessionService> LoginAsync(string username, string password, CancellationToken? cancellationToken = null);

        /// <summary>
        /// Performs the login in the API with partner code
        /// </summary>
        /// <param name="partnerCode">Partner Code</param>
        /// <param name="cancellationToken">Task cancellation</param>
        /// <returns>API result</returns>
        Task<ISessionService> LoginPartnerAsync(string partnerCode, CancellationToken? cancellationToken = null);

        /// <summary>
        /// Performs the login and registration in the API with social networks, throug our platform
        /// </summary>
        /// <param name="token">Token o userID given by the social network</param>
        /// <param name="media">Media type</param>
        /// <param name="cancellationToken">Task cancellation</param>
        /// <returns>API result</returns>
        Task<ISessionService> LoginRRSSAsync(string token, int media, CancellationToken? cancellationToken = null);

        /// <summary>
        /// Performs the logoff in the API
        /// </summary>
        /// <returns>true if the log-out is successful, false if not.</returns>
        Task<bool> LogOutAsync();

        /// <summary>
        /// Performs the edit of Email, Name, SurName and Phones in the API
        /// </summary>
        /// <param name="action">Actionevaluator with the changes</param>
        /// <param name="cancellationToken">Task cancellation</param>
        /// <returns>Enum with the changes by errors</returns>
        Task<Error> EditUserData(ActionData action, CancellationToken? cancellationToken = null);

        /// <summary>
        /// Performs the getter of User data from the API
        /// </summary>
        /// <param name="cancellationToken">Task cancellation</param>
        /// <returns>API result</returns>
        Task<UserDataResult> GetUserData(CancellationToken? cancellationToken = null);

        /// <summary>
        /// Requests the billing information for the user.
        /// </summary>
        /// <param name="billingInfo">The billing information to set.</param>
        /// <param name="cancellationToken">Task cancellation</param>
        /// <returns>API result</returns>
        Task<SetBillingInfoResult> SetBillingInfoAsync(BillingInfo billingInfo, CancellationToken? cancellationToken = null);

        /// <summary>
        /// Performs the ResetPassword in the API
        /// </summary>
        /// <param name="email">User email</param>
        /// <param name="cancellationToken">Task cancellation</param>
        /// <returns>API result</returns>
        Task<LoginResult> ResetPassword(string email, CancellationToken ?  cancellationToken = null);
    }
}
