// The launcher of the Android stand-in: it does what Android does to start the app and no more.
// Without an argument it starts the activity the app declares as its main launcher (OnCreate,
// OnStart, OnResume); given a URL, the activity whose intent filter matches it, as a tap on a link
// does. Then it waits for the screen to settle and prints it.
//
//   dotnet run --project stubs/Launcher [-- <url>]
using System;
using System.Linq;
using System.Reflection;
using System.Threading;
using Android.App;
using Android.Content;

namespace Launcher
{
    public static class Program
    {
        const string AppAssembly = "CyvoVik.XForms.Droid";

        public static int Main(string[] args)
        {
            var app = Assembly.Load(AppAssembly);
            var instrumentation = new Instrumentation();

            Intent intent;
            if (args.Length > 0)
            {
                intent = new Intent(Intent.ActionView, Android.Net.Uri.Parse(args[0]));
            }
            else
            {
                var main = app.GetTypes().First(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
                intent = new Intent(Application.Context, main);
            }

            instrumentation.StartActivitySync(intent);
            Console.WriteLine(Settle(instrumentation));
            return 0;
        }

        /// <summary>The screen once it has stayed the same for two seconds (at most 60 s).</summary>
        public static string Settle(Instrumentation instrumentation)
        {
            string screen = null;
            var changed = DateTime.UtcNow;
            var deadline = DateTime.UtcNow.AddSeconds(60);
            while (DateTime.UtcNow < deadline && DateTime.UtcNow - changed < TimeSpan.FromSeconds(2))
            {
                string now = null;
                instrumentation.RunOnMainSync(() => now = Screen.Describe());
                if (now != screen)
                {
                    screen = now;
                    changed = DateTime.UtcNow;
                }
                Thread.Sleep(100);
            }
            return screen;
        }
    }
}
