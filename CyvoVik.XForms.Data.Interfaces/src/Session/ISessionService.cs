namespace CyvoVik.XForms.Data.Interfaces.Session
{
    using CyvoVik.XForms.Data.Interfaces.Register.Model;
    using CyvoVik.XForms.Data.Interfaces.User.Model;
    using System;
    using System.Threading.Tasks;

    /// <summary>
    /// Sevice of session variable
    /// </summary>
    public interface ISessionService
    {
        /// <summary>
        /// Gets the device identifier async.
        /// </summary>
        /// <returns>The device identifier async.</returns>
        Task<string> GetDeviceUid();

        /// <summary>
        /// Gets the session ID
        /// </summary>
        string Session { get; }

        /// <summary>
        /// Gets the session data model.
        /// </summary>
        /// <value>The session data.</value>
        SessionDataModel SessionData { get; }

        /// <summary>
        /// Gets the partner data.
        /// </summary>
        /// <value>The partner data.</value>
        PartnerDataModel PartnerData { get; }

        /// <summary>
        /// Called to resume the session
        /// </summary>
        Task<ISessionService> LoginSessionAsync();

        /// <summary>
        /// Relogin into session
        /// </summary>
        Task<bool> Relog_Session();

        /// <summary>
        /// Uses the user info to changes value in the session "variable".
        /// </summary>
        /// <param name="session">User model info</param>
        void Update(LoginPartnerResult session);

        /// <summary>
        /// Updates the specified session.
        /// </summary>
        /// <param name="session">The login session.</param>
        void Update(LoginResult session);

        /// <summary>
        /// Updates the specified session.
        /// </summary>
        /// <param name="session">The register session.</param>
        void Update(RegisterResult session);

        /// <summary>
        /// Erase user info to sign off.
        /// </summary>
        void LogOut();

        /// <summary>
        /// Event sent then data from session has changed
        /// </summary>
        event EventHandler OnDataChanged;
    }
}
