namespace CyvoVik.XForms.Data.Interfaces.Analytics
{
    /// <summary>
    /// Represents an abstract implementation of the IGoogleAnalyticsNativeService interface
    /// </summary>
    public abstract class GoogleAnalyticsNativeServiceImpl : IGoogleAnalyticsNativeService
    {
        #region Constants

        // Universal Analytics Account Tracking ID
        protected const string TRACKING_ID = "UA-XXXXXXXX-X";

        // Application Name
        protected const string APP_NAME = "cyvoVik";

        // User-ID parameter
        protected const string USER_ID_VAR = "&uid";

        #endregion

        #region IGoogleAnalyticsNativeService implementation

        /// <summary>
        /// Initializes tracking session information.
        /// Requires TRACKING_ID property to be set.
        /// </summary>
        public abstract void TrackSessionStart();

        /// <summary>
        /// Sets the user ID
        /// </summary>
        /// <param name="userId">A user unique identifier. https://developers.google.com/analytics/devguides/collection/analyticsjs/user-id</param>
        public abstract void SetUserId(string userId);

        /// <summary>
        /// Logs a Google Analytics app screen view.
        /// Reuquires APP_NAME and TRACKING_ID to be set.
        /// </summary>
        /// <param name="screen">The name of the screen being tracked.</param>
        public abstract void TrackScreenView(string screen);

        /// <summary>
        /// Logs a Google Analytics event.
        /// Requires TRACKING_ID property to be set.
        /// </summary>
        /// <param name="category">The event category</param>
        /// <param name="action">The event action</param>
        /// <param name="label">The event label</param>
        public abstract void TrackEvent(string category, string action, string label = null);

        /// <summary>
        /// Logs a Google Analytics event.
        /// Requires TRACKING_ID property to be set.
        /// </summary>
        /// <param name="category">The event category</param>
        /// <param name="action">The event action</param>
        /// <param name="label">The event label</param>
        /// <param name="value">The event value</param>
        public abstract void TrackEvent(string category, string action, string label, long value);

        /// <summary>
        /// Logs the session end
        /// </summary>
        public abstract void TrackSessionEnd();

        #endregion
    }
}
