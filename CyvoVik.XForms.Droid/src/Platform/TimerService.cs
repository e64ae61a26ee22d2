using System;
using CyvoVik.XForms.Data.Interfaces.Platform;
using Xamarin.Forms;

namespace CyvoVik.XForms.Droid.Platform
{
    /// <summary>
    /// One timer at a time on the main thread: the callback runs every interval while it returns
    /// true; StartTimer replaces the running timer and StopTimer ends it.
    /// </summary>
    public class TimerService : ITimerService
    {
        object current;

        public void StartTimer(TimeSpan timeSpan, Func<bool> callback)
        {
            var timer = current = new object();
            Device.StartTimer(timeSpan, () => timer == current && callback());
        }

        public void StopTimer()
        {
            current = null;
        }
    }
}
