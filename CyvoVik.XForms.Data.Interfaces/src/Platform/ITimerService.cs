namespace CyvoVik.XForms.Data.Interfaces.Platform
{
    using System;

    /// <summary>
    /// Represents an interface to control a platform-specific timer.
    /// </summary>
    public interface ITimerService
    {
        /// <summary>
        /// Starts a timer that repeates at the specified time interval while the callback
        /// returns true.
        /// </summary>
        /// <param name="timeSpan">The time interval.</param>
        /// <param name="callback">The method to call per tick.</param>
        void StartTimer(TimeSpan timeSpan, Func<bool> callback);

        /// <summary>
        /// Stops the platform-specific timer.
        /// </summary>
        void StopTimer();
    }
}
