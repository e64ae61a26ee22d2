// Stand-in for the app's web API server, which can't be had here: an ASP.NET Core minimal API on the
// SDK's own Kestrel, bound to 127.0.0.1, serving the /api/app/v1/ paths CyvoVik.XForms.Data calls on its own data.
//   dotnet run --project stubs/ApiServer -- --port 5080
//   then CYVOVIK_API_URL=http://127.0.0.1:5080/api/app/v1/
// Options: --port N (0 picks a free port), --data FILE (default apiserver-data.json beside the
// server), --session-minutes N (idle time before a session expires, default 30), --test-endpoints
// (adds the test-only /test/ endpoints; only tests pass it).
using System;
using System.IO;
using System.Linq;
using System.Net;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

namespace ApiServer
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            var app = Build(args);
            app.Start();
            Console.WriteLine($"API stand-in listening: {app.Urls.First()}/api/app/v1/");
            app.WaitForShutdown();
        }

        static string Option(string[] args, string name)
        {
            var at = Array.IndexOf(args, name);
            return at >= 0 && at + 1 < args.Length ? args[at + 1] : null;
        }

        /// <summary>The server, ready to start (tests start it in-process with --port 0 and read app.Urls).</summary>
        public static WebApplication Build(string[] args)
        {
            var port = int.Parse(Option(args, "--port") ?? "5080");
            var data = Option(args, "--data") ?? Path.Combine(AppContext.BaseDirectory, "apiserver-data.json");
            var minutes = double.Parse(Option(args, "--session-minutes") ?? "30", System.Globalization.CultureInfo.InvariantCulture);
            var builder = WebApplication.CreateBuilder(new WebApplicationOptions { ContentRootPath = AppContext.BaseDirectory });
            // Request lines carry passwords in their query (usuario/login): nothing below warnings is logged.
            builder.Logging.SetMinimumLevel(LogLevel.Warning);
            builder.WebHost.UseKestrel(o => o.Listen(IPAddress.Loopback, port));
            var app = builder.Build();
            Api.Map(app, new Store(data, TimeSpan.FromMinutes(minutes)), args.Contains("--test-endpoints"));
            return app;
        }
    }
}
