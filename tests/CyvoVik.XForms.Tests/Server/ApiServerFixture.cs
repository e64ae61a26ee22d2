using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Xunit;

namespace CyvoVik.XForms.Tests.Server
{
    [CollectionDefinition("ApiServer")]
    public class ApiServerCollection : ICollectionFixture<ApiServerFixture>
    {
    }

    /// <summary>
    /// Starts the API stand-in (stubs/ApiServer) in-process on a free loopback port, points 002 at it
    /// through CYVOVIK_API_URL, and stops it when the collection ends.
    /// </summary>
    public class ApiServerFixture : IAsyncLifetime
    {
        WebApplication server;
        readonly HttpClient http = new HttpClient();

        public string Root { get; private set; }

        public string DownloadFolder { get; } = Directory.CreateTempSubdirectory("apiserver-tests-").FullName;

        public async Task InitializeAsync()
        {
            server = ApiServer.Program.Build(new[] { "--port", "0", "--test-endpoints" });
            await server.StartAsync();
            Root = server.Urls.First();
            Environment.SetEnvironmentVariable("CYVOVIK_API_URL", Root + "/api/app/v1/");
            ClientServices.Register(DownloadFolder);
        }

        public async Task DisposeAsync()
        {
            Environment.SetEnvironmentVariable("CYVOVIK_API_URL", null);
            http.Dispose();
            await server.StopAsync();
            await server.DisposeAsync();
            Directory.Delete(DownloadFolder, true);
        }

        /// <summary>Test-only: the server forgets this ID_SESS, as when it expires.</summary>
        public Task Expire(string session) => TestCall($"/test/expire?s={Uri.EscapeDataString(session)}");

        /// <summary>Test-only: the billing stand-in marks this payment paid.</summary>
        public Task MarkPaid(string paymentId) => TestCall($"/test/pay?id_pago={Uri.EscapeDataString(paymentId)}");

        async Task TestCall(string path) => (await http.PostAsync(Root + path, null)).EnsureSuccessStatusCode();
    }
}
