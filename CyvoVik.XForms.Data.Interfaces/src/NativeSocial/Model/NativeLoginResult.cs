namespace CyvoVik.XForms.Data.Interfaces.NativeSocial.Model
{
    /// <summary>
    /// Enum of results of native login
    /// </summary>
    public enum NativeLoginResult
    {
        /// <summary>
        /// Login execution succeded
        /// </summary>
        Success,
        /// <summary>
        /// User cancelled login
        /// </summary>
        Cancelled,
        /// <summary>
        /// Failed to connect to socila network
        /// </summary>
        Failed
    }
}
