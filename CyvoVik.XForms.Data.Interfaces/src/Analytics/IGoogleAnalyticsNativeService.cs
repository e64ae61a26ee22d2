namespace CyvoVik.XForms.Data.Interfaces.Analytics
{
    /// <summary>
    /// Represents methods to interact with Google Analytics native code (UWP, Android, iOS)
    /// </summary>
    public interface IGoogleAnalyticsNativeService
    {
        /// <summary>
        /// Initializes tracking session information.
        /// </summary>
        void TrackSessionStart();

        /// <summary>
        /// Sets the user ID
        /// </summary>
        /// <param name="userId">A user unique identifier.</param>
        void SetUserId(string userId);

        /// <summary>
        /// Logs a Google Analytics app screen view.
        /// </summary>
        /// <param name="screen">The name of the screen being tracked.</param>
        void TrackScreenView(string screen);

        /// <summary>
        /// Logs a Google Analytics event.
        /// </summary>
        /// <param name="category">The event category</param>
        /// <param name="action">The event action</param>
        /// <param name="label">The event label</param>
        void TrackEvent(string category, string action, string label = null);

        /// <summary>
        /// Logs a Google Analytics event.
        /// </summary>
        /// <param name="category">The event category</param>
        /// <param name="action">The event action</param>
        /// <param name="label">The event label</param>
        /// <param name="value">The event value</param>
        void TrackEvent(string category, string action, string label, long value);

        /// <summary>
        /// Logs the session end
        /// </summary>
        void TrackSessionEnd();
    }
}
