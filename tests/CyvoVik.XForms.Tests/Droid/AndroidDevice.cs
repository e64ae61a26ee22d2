using System;
using System.IO;
using Android.App;
using Xamarin.Forms;

namespace CyvoVik.XForms.Tests.Droid
{
    /// <summary>
    /// The Android stand-in as the tests' device: its data folder (CYVOVIK_ANDROID_DATA) is a fresh
    /// temporary folder, set before anything reads it, and Forms is initialized once on the main looper.
    /// </summary>
    public static class AndroidDevice
    {
        static readonly Lazy<Instrumentation> instrumentation = new Lazy<Instrumentation>(() =>
        {
            Environment.SetEnvironmentVariable("CYVOVIK_ANDROID_DATA", Directory.CreateTempSubdirectory("cyvovik-android-").FullName);
            var started = new Instrumentation();
            started.RunOnMainSync(() => Forms.Init(new Activity(), null));
            return started;
        });

        /// <summary>Starts the device once; the handle on its main thread.</summary>
        public static Instrumentation Start() => instrumentation.Value;
    }
}
