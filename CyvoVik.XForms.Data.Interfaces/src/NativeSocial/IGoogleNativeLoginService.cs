namespace CyvoVik.XForms.Data.Interfaces.NativeSocial
{
    using Model;
    using System.Threading.Tasks;

    /// <summary>
    /// Interface for google login
    /// </summary>
    public interface IGoogleNativeLoginService
    {
        /// <summary>
        /// Initialize the service
        /// </summary>
        void Initialize();

        /// <summary>
        /// Login to Google+ with the Native Client.
        /// </summary>
        /// <returns></returns>
        Task<NativeLoginResult> Login();
        /// <summary>
        /// Callbacks that complete a pending Login; exactly one should be raised per attempt.
        /// </summary>
        void DidConnected(string accountName);
        /// <summary>
        /// Signals a connection failure to the pending Login.
        /// </summary>
        void DidFailConnecion();
    }
}
