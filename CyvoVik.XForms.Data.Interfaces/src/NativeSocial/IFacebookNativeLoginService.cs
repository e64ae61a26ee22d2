namespace CyvoVik.XForms.Data.Interfaces.NativeSocial
{
    using Model;
    using System.Threading.Tasks;

    /// <summary>
    /// Interface for facebook login
    /// </summary>
    public interface IFacebookNativeLoginService
    {
        /// <summary>
        /// Initializes the service.
        /// </summary>
        void Initialize();

        /// <summary>
        /// Asynchronously login to Facebook using their SDK.
        /// </summary>
        Task<NativeLoginResult> Login();
    }
}
