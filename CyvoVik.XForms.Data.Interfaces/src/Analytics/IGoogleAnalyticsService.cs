namespace CyvoVik.XForms.Data.Interfaces.Analytics
{
    using System;
    using System.Threading.Tasks;

    /// <summary>
    /// Represents methods to access the Google Analytics tracker
    /// </summary>
    public interface IGoogleAnalyticsService
    {
        /// <summary>
        /// Triggers a session start
        /// </summary>
        /// <returns></returns>
        Task StartSession();

        /// <summary>
        /// Sets the user unique identifier
        /// </summary>
        /// <param name="userId">The unique user id</param>
        /// <returns></returns>
        Task SetUserId(string userId);

        /// <summary>
        /// Tracks a predefined screen type
        /// </summary>
        /// <param name="screen">The predefined screen type</param>
        /// <returns></returns>
        Task TrackScreen(EAnalyticsScreenTrack screen);

        /// <summary>
        /// Tracks a screen given by its url
        /// </summary>
        /// <param name="url">The screen url</param>
        /// <returns></returns>
        Task TrackScreen(string url);

        /// <summary>
        /// Raises an API call event
        /// </summary>
        /// <param name="url">The API URL</param>
        /// <returns></returns>
        Task RaiseApiCallEvent(string url);

        /// <summary>
        /// Raises an API call error event
        /// </summary>
        /// <param name="url">The API called</param>
        /// <param name="exception">The exception thrown</param>
        /// <returns></returns>
        Task RaiseApiCallErrorEvent(string url, Exception exception);

        /// <summary>
        /// Raises an user action event
        /// </summary>
        /// <param name="evt">The action name</param>
        /// <returns></returns>
        Task RaiseScreenEvent(AnalyticsScreenEvent evt);

        /// <summary>
        /// Triggers a session end
        /// </summary>
        /// <returns></returns>
        Task EndSession();
    }
}
