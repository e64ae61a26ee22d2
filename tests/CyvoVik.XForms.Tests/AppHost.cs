using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using CyvoVik.XForms.Droid;
using Microsoft.AspNetCore.Builder;
using Xamarin.Forms;
using Xunit;

namespace CyvoVik.XForms.Tests
{
    [CollectionDefinition("App", DisableParallelization = true)]
    public class AppCollection : ICollectionFixture<AppHost>
    {
    }

    /// <summary>
    /// The app as a user starts it, once for the test run: the API stand-in in-process on a free
    /// loopback port (CYVOVIK_API_URL points CyvoVik.XForms.Data at it), a fresh Android data folder, and MainActivity
    /// started through the Android stand-in's Instrumentation, which drives the main thread.
    /// </summary>
    public class AppHost : IAsyncLifetime
    {
        WebApplication server;
        readonly HttpClient http = new HttpClient();

        public string Root { get; private set; }

        public string DataFolder { get; } = Directory.CreateTempSubdirectory("cyvovik-android-").FullName;

        public string DownloadFolder => Path.Combine(DataFolder, "sdcard", "Download");

        public Instrumentation Device { get; } = new Instrumentation();

        /// <summary>The method and URL (path and query) of each request the API stand-in received.</summary>
        public System.Collections.Concurrent.ConcurrentQueue<string> Requests { get; } = new System.Collections.Concurrent.ConcurrentQueue<string>();

        /// <summary>The page the first start showed.</summary>
        public Page StartPage { get; private set; }

        public async Task InitializeAsync()
        {
            Environment.SetEnvironmentVariable("CYVOVIK_ANDROID_DATA", DataFolder);
            server = ApiServer.Program.Build(new[] { "--port", "0", "--test-endpoints" });
            server.Use((http, next) => { Requests.Enqueue($"{http.Request.Method} {http.Request.Path}{http.Request.QueryString}"); return next(); });
            await server.StartAsync();
            Root = server.Urls.First();
            Environment.SetEnvironmentVariable("CYVOVIK_API_URL", Root + "/api/app/v1/");

            Device.StartActivitySync(new Intent(Android.App.Application.Context, typeof(MainActivity)));
            Device.WaitUntil(() => (StartPage = Launcher.Screen.Shown(Xamarin.Forms.Application.Current.MainPage)) != null);
        }

        public async Task DisposeAsync()
        {
            http.Dispose();
            await server.StopAsync();
            await server.DisposeAsync();
            Directory.Delete(DataFolder, true);
        }

        /// <summary>
        /// Begins a test where a user would: no popup open, no page over the first, the given user logged in (none: a new
        /// user), and the first page the app's own start shows for that user.
        /// </summary>
        public async Task<Page> StartOver(string user = null, string password = null)
        {
            Device.RunOnMainSync(() =>
            {
                foreach (var popup in CyvoVik.XForms.Droid.Popups.PopupHost.Shown.ToList())
                    popup.Close();
            });
            // Back to the first page, as the back key takes a user there: each page popped hears it leaves.
            for (var left = true; left;)
                Device.RunOnMainSync(() =>
                {
                    var navigation = CyvoVik.XForms.App.Current.Navigation;
                    if (left = navigation?.NavigationStack.Count > 1)
                        navigation.PopAsync(false);
                });
            CyvoVik.XForms.Data.Services.SessionService.LogOut();
            if (user != null)
                await CyvoVik.XForms.Data.Services.UserService.LoginAsync(user, password);
            Device.RunOnMainSync(CyvoVik.XForms.Statics.UserInfo.NavigateOnUserType);
            Page page = null;
            Device.WaitUntil(() => (page = Launcher.Screen.Shown(Xamarin.Forms.Application.Current.MainPage)) != null);
            return page;
        }

        /// <summary>
        /// Starts the app again after it ended (its activity finished): a new MainActivity and App,
        /// as a user's next start; the ended app's session-error handler goes with it.
        /// </summary>
        public void Restart()
        {
            CyvoVik.XForms.Data.BaseService.SessionErrorEvent -= CyvoVik.XForms.App.Current.SubscribeToSessionErrors;
            Device.StartActivitySync(new Intent(Android.App.Application.Context, typeof(MainActivity)));
            Device.WaitUntil(() => (StartPage = Launcher.Screen.Shown(Xamarin.Forms.Application.Current.MainPage)) != null);
        }

        /// <summary>Test-only: the server forgets this ID_SESS, as when it expires.</summary>
        public Task Expire(string session) => TestCall($"/test/expire?s={Uri.EscapeDataString(session)}");

        /// <summary>Test-only: the billing stand-in marks this payment paid.</summary>
        public Task MarkPaid(string paymentId) => TestCall($"/test/pay?id_pago={Uri.EscapeDataString(paymentId)}");

        async Task TestCall(string path) => (await http.PostAsync(Root + path, null)).EnsureSuccessStatusCode();
    }
}
